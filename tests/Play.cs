using System;
using System.IO;
using System.Linq;
using Host;
using PELTAVAN;
using UnityEngine;
using Xunit;

// The engine stand-in is one world: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LapersAdventure.Tests
{
    // One run of the game through the start's own scenes and command loop, and what it printed.
    public sealed class Play
    {
        private readonly StringWriter _Screen = new StringWriter();
        private readonly StringWriter _Errors = new StringWriter();
        private int _Read;

        // On the save that the last run left; with plays, on a new save that holds that play count (0: no save).
        public Play(int plays = -1)
        {
            // Any count of zero or more starts from a deleted save.
            if (plays >= 0)
                File.Delete(Engine.PrefsFile);
            // A count of 0 writes no Plays key at all.
            if (plays > 0)
                PlayerPrefs.SetInt("Plays", plays);
            // Output is captured before Game.Start, so the start's own lines reach Do.
            Console.SetOut(_Screen);
            Console.SetError(_Errors);
            Game.Start();
        }

        public string Errors => _Errors.ToString();

        // Runs the commands; returns what was printed since the last call.
        public string Do(params string[] commands)
        {
            foreach (string command in commands)
                Game.Do(command);
            string screen = _Screen.ToString();
            string seen = screen.Substring(_Read);
            // _Read marks how much was returned, so each call gives only new output.
            _Read = screen.Length;
            return seen;
        }

        public string Clicks(int count) => Do(Enumerable.Repeat("click", count).ToArray());

        // Starts the game and skips both intro stories (Skip shows on a save with more than one play).
        public string SkipIntro() => Do("press Start", "wait 1", "press Skip", "wait 6", "press Skip");

        // Clicks on the NPC, so that the hero walks up to it and its story starts.
        public string ClickOn(InkTags npc)
        {
            Vector3 place = LevelManager.Instance.GetNPC(npc).transform.position;
            // Invariant formatting keeps a decimal point whatever the culture.
            return Do(FormattableString.Invariant($"click {place.x} {place.y}"), "wait 3");
        }

        /// <summary>
        /// First throws when no object has the component.
        /// </summary>
        public static T Find<T>() => Engine.Objects.Select(go => go.GetComponent<T>()).First(c => c != null);

        public static void InOrder(string screen, params string[] lines)
        {
            int at = 0;
            foreach (string line in lines)
            {
                int found = screen.IndexOf(line, at, StringComparison.Ordinal);
                Assert.True(found >= 0, "Missing, or out of order: " + line + "\n" + screen);
                // Matching resumes past the found line, so a repeated line must be printed again.
                at = found + line.Length;
            }
        }
    }
}
