/*
 * Checks the rules that play relies on by calling the scripts directly: slot filling, inserting,
 * moving up and removal across the three sides; tag lookup by name; ink stories reading and
 * writing the shared game data; and a cinematic asked for a story it lacks. The slot test builds
 * its own bare "Test" scene, while the others start the full game through Play with two plays and
 * skip the intro.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ink.Runtime;
using PELTAVAN;
using UnityEngine;
using Xunit;

namespace LapersAdventure.Tests
{
    // The rules that play rests on, through the scripts themselves.
    public class RuleTests
    {
        [Fact]
        public void SlotsFillInsertMoveUpAndLeaveTheOtherSides()
        {
            LevelManager level = null;
            GameObject a = null, b = null, c = null;
            Engine.Reset();
            // Reset clears the world, and Build runs the builder as scene "Test", filling the
            // captured locals.
            Engine.Build("Test", () =>
            {
                level = new GameObject("Level", typeof(LevelManager)).GetComponent<LevelManager>();
                (level._GoodPositions, level._EvilPositions, level._NeutralPositions) = (Slots("Good"), Slots("Evil"), Slots("Neutral"));
                (a, b, c) = (new GameObject("A"), new GameObject("B"), new GameObject("C"));
            });
            // Takes a snapshot of the evil occupants in slot order.
            GameObject[] Evil() => level._EvilPositions.Select(s => s.slotOccupant).ToArray();

            level.SlotEvilCharacter(a);
            level.SlotEvilCharacter(b);
            // Without an index each character takes the first free slot.
            Assert.Equal(new[] { a, b, null }, Evil());

            // Inserting at index 0 pushes a and b down one slot, and b moves to the last slot's
            // position.
            level.SlotEvilCharacter(c, 0);
            Assert.Equal(new[] { c, a, b }, Evil());
            Assert.Equal(level._EvilPositions[2].gameSlot.transform.position, b.transform.position);

            // Slotting b again moves it up one place, swapping with a.
            level.SlotEvilCharacter(b);
            Assert.Equal(new[] { c, b, a }, Evil());
            Assert.Equal(level._EvilPositions[1].gameSlot.transform.position, b.transform.position);

            // Slotting c as good empties its evil slot and hides that slot's colour mark.
            level.SlotGoodCharacter(c);
            Assert.Equal(new[] { null, b, a }, Evil());
            Assert.False(level._EvilPositions[0].SlotColorSprite.gameObject.activeSelf);
            Assert.Equal(c, level._GoodPositions[0].slotOccupant);

            // Slotted again, the first in line stays where it is, in one slot.
            level.SlotGoodCharacter(c);
            Assert.Equal(new[] { c, null, null }, level._GoodPositions.Select(s => s.slotOccupant).ToArray());

            // Removing b leaves its slot empty; a stays where it is without shifting.
            level.RemoveFromSlots(b);
            Assert.Equal(new[] { null, null, a }, Evil());
        }

        /// <summary>
        /// Three slots per side, placed at x equal to the index and y equal to the side name's
        /// length, so Evil slot 2 sits at (2, 4).
        /// </summary>
        private static List<LevelManager.PositionSlot> Slots(string side) => Enumerable.Range(0, 3).Select(i =>
        {
            var place = new GameObject(side + " " + i);
            place.transform.position = new Vector3(i, side.Length);
            return new LevelManager.PositionSlot { gameSlot = place, SlotColorSprite = new GameObject("Mark", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>() };
        }).ToList();

        [Fact]
        public void GetTagKnowsOnlyTheTagsNames()
        {
            var errors = new StringWriter();
            Console.SetError(errors);
            // Only exact tag names match; any other name gives None and logs it.
            Assert.Equal(InkTags.WashingMachine, "WashingMachine".GetTag());
            Assert.Equal(InkTags.None, "Washie".GetTag());
            Assert.Contains("No tag found for: Washie", errors.ToString());
        }

        [Fact]
        public void StoriesTakeTheGameDataAndHandTheirChangesBack()
        {
            var play = new Play(2);
            play.SkipIntro();
            // Each pass loads a fresh story from Jimmy.json and fills it from the game data, and
            // the count that talk produces is written back, so the second pass reads 2.
            for (int talk = 1; talk <= 2; talk++)
            {
                var story = new Story(File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "Ink", "Jimmy.json")));
                story.SetGlobalNPCVaraibles();
                Assert.Equal("Hi! I'm Jimmy.", story.Continue().Trim());
                Assert.Equal($"You have talked to me {talk} times.", story.Continue().Trim());
                Assert.Equal(talk, LevelManager.Instance.Data.Jimmy);
            }
        }

        [Fact]
        public void ACinematicWithoutThatStoryLogsAndGoesOn()
        {
            var play = new Play(2);
            play.SkipIntro();
            bool complete = false;
            // There is no story 5; the error is logged and the callback still runs.
            Play.Find<CinematicProcessor>().PlayStory(5, () => complete = true);
            Assert.True(complete);
            Assert.Contains("Out of range: 5", play.Errors);
        }
    }
}
