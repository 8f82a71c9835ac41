/*
 * Drives the game through Play, which starts it and feeds typed commands such as "press Start",
 * "click 2 -4" or "wait 6", returning only the text printed since its previous call. Each test
 * then looks for state lines like "Skip: shown" in that text, usually in sequence through
 * Play.InOrder, and afterwards reads live state off singletons such as LevelManager.Instance,
 * GameUI.Instance and EndCardManager.Instance. Every test shares one engine world and one
 * preferences file, so each builds a fresh Play whose play-count argument first deletes the save
 * and seeds "Plays". Most tests use Play(2) because SkipIntro needs Skip to appear.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using PELTAVAN;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace LapersAdventure.Tests
{
    // One test for each thing a player does, through the start's scenes and typed commands.
    public class JobTests
    {
        [Fact]
        public void StartReadsTheSaveOrMakesANewOne()
        {
            // Play(0) deletes the save without seeding a count, so the start itself must write
            // both keys and show zero.
            Assert.Contains("Times Played: \"Times Played: 0\"", new Play(0).Do());
            Assert.True(PlayerPrefs.HasKey("Plays") && PlayerPrefs.HasKey("Endings"));

            // A fresh save seeded with 5 plays is shown as stored, with no change on start.
            Assert.Contains("Times Played: \"Times Played: 5\"", new Play(5).Do());
        }

        [Fact]
        public void MainMenuCreditsCloseOnAKeyASecondLater()
        {
            var play = new Play(0);
            Assert.Contains("Credits Panel: shown", play.Do("press Credits"));
            // A key pressed straight after the panel opens must not close it; only the later input
            // does.
            Assert.DoesNotContain("Credits Panel: hidden", play.Do("key Space"));
            Assert.Contains("Credits Panel: hidden", play.Do("click"));
        }

        [Fact]
        public void ResetSaveZeroesThePlaysForThisRunAndTheNext()
        {
            var play = new Play(4);
            // Reset Save must both redraw the counter and write Plays 0 and an empty Endings
            // string.
            Assert.Contains("Times Played: \"Times Played: 0\"", play.Do("press Reset Save"));
            Assert.Equal((0, ""), (PlayerPrefs.GetInt("Plays"), PlayerPrefs.GetString("Endings")));

            // With no argument Play keeps the save the previous run left, so this proves the reset
            // was written, not just displayed.
            Assert.Contains("Times Played: \"Times Played: 0\"", new Play().Do());
        }

        [Fact]
        public void StartLoadsGameplayBesideMain()
        {
            var play = new Play(0);
            // The menu is hidden rather than unloaded, so Main stays loaded while Gameplay becomes
            // the active scene.
            Play.InOrder(play.Do("press Start"), "Click: plays", "Scene is loaded: Gameplay", "Main Menu: hidden");
            Assert.Equal("Gameplay", SceneManager.GetActiveScene().name);
            Assert.True(SceneManager.GetSceneByName("Main").isLoaded);
        }

        [Fact]
        public void IntroPlaysItsLinesActionsAndOpeningSequence()
        {
            var play = new Play(0);
            // Forty clicks are enough to step through every line of both intro stories, and
            // joining the outputs lets InOrder check across them.
            string intro = play.Do("press Start") + play.Clicks(40);
            Play.InOrder(intro,
                "System Message Text: \"Long ago, in a dark dungeon...\"", "System Message: hidden",
                "Hero Chat Text: \"Where am I?\"", "Villain Chat Text: \"In my dungeon, hero!\"",
                "LackeyTwo Chat Text: \"Yes, boss!\"", "Prisoner Chat Text: \"Help me, please.\"",
                "LackeyThree: hidden", "LackeyThree: shown", "MVP Picture: picture Villain", "MVP Quote: \"Most menacing\"",
                "Adventure Music: off", "Blackout: shown", "CutHero: shown", "Darkness Music: on",
                "Hero Chat Text: \"Who are all of you?\"", "SecondPlayer Chat Text: \"Player two has joined!\"",
                "System Message Text: \"Talk to them. Find a way out.\"", "Inventory: shown");
            // On a save with zero plays the Skip button never appears.
            Assert.DoesNotContain("Skip: shown", intro);

            LevelManager level = LevelManager.Instance;
            // The intro leaves the evil slots holding LackeyTwo, Villain, LackeyOne in that order,
            // compared by each occupant's NPC ID.
            Assert.Equal(new[] { InkTags.LackeyTwo, InkTags.Villain, InkTags.LackeyOne },
                level._EvilPositions.ConvertAll(s => s.slotOccupant.GetComponent<NPC>().ID));
            Assert.Equal(level.GetNPC(InkTags.Prisoner).gameObject, level._NeutralPositions[0].slotOccupant);
            Assert.Equal(level.GetNPC(InkTags.SecondPlayer).gameObject, level._GoodPositions[0].slotOccupant);
            Assert.Equal(level.GetNPC(InkTags.CutHero).transform, level.GetNPC(InkTags.Jimmy).transform.parent);
            Assert.True(level.CurrentPlayer.ControlsActive);

            // An action on a character missing from the level leaves the hero alone.
            level.RemoveNPC(level.GetNPC(InkTags.Jimmy));
            // Replaying story 0 after Jimmy is removed makes its action log an error to the
            // captured error stream, and the hero is not parented to anything.
            Play.Find<CinematicProcessor>().PlayStory(0);
            play.Clicks(20);
            Assert.Contains("Null character for tag: Jimmy", play.Errors);
            Assert.Null(level.CurrentPlayer.transform.parent);
        }

        [Fact]
        public void SkipEndsTheCinematicOnceThePlayerHasPlayedTwice()
        {
            var play = new Play(2);
            // With two plays, Skip shows within one second of starting.
            Assert.Contains("Skip: shown", play.Do("press Start", "wait 1"));
            // The first press ends the first story; six seconds let the blackout and the second
            // story begin so Skip shows again, and the second press ends that one.
            string skipped = play.Do("press Skip", "wait 6", "press Skip");
            Assert.DoesNotContain("In my dungeon", skipped);
            Play.InOrder(skipped, "Skip: hidden", "Blackout: shown", "Skip: shown", "Skip: hidden");
            Assert.True(LevelManager.Instance.CurrentPlayer.ControlsActive);
        }

        [Fact]
        public void ClickOnTheGroundWalksTheHeroThere()
        {
            var play = new Play(2);
            play.SkipIntro();
            // A ground click at world point (2, -4) walks the hero there, ending within 0.2 units
            // after one second.
            Play.InOrder(play.Do("click 2 -4", "wait 1"), "Hero: IsWalking on", "Hero: IsWalking off");
            Assert.True(Vector3.Distance(new Vector3(2, -4), LevelManager.Instance.CurrentPlayer.transform.position) <= 0.2f);
            // A click at (30, 30) hits nothing and logs the point with two decimals.
            Assert.Contains("No hit: (30.00, 30.00, 0.00)", play.Do("click 30 30"));
        }

        [Fact]
        public void TalkingToAnNPCRunsItsStoryAndBringsItsChangesBack()
        {
            var play = new Play(2);
            play.SkipIntro();
            // ClickOn clicks the NPC's position and waits three seconds so the hero arrives and
            // the story opens; Choice 1 is Trade, and the clicks finish the talk.
            string talk = play.ClickOn(InkTags.SecondPlayer) + play.Do("click", "press Choice 1", "click", "click");
            Play.InOrder(talk, "SecondPlayer Highlight: shown", "Inventory: hidden", "Dialogue Text: \"Player two has joined!\"",
                "NPC Picture: picture SecondPlayer", "Dialogue NPC Name: \"Sam\"", "Choice Label: \"Trade\"", "Choice Label: \"Leave\"",
                "Dialogue Text: \"Swap items?\"", "Hero Gradient: shown", "Item Name: \"Energy Drink\"",
                "Swap Item 1: picture EvilslayerUltima", "Swap Item 2: picture EnergyDrink", "Swap: shown",
                "Dialogue Text: \"Enjoy the drink!\"", "Dialogue: hidden", "Inventory: shown");

            GlobalVariables data = LevelManager.Instance.Data;
            // The trade swaps items: the hero's second slot gets the Energy Drink and the
            // SecondPlayer gets the EvilslayerUltima.
            Assert.Equal((InkTags.EnergyDrink, InkTags.EvilslayerUltima), (data.HeroInv2, data.SecondPlayerInv));
            Assert.True(data.ContactSecondPlayer && data.SPonL3);
            Assert.True(LevelManager.Instance.CurrentPlayer.ControlsActive);
            // The swap panel stays up after the talk until Swap Done is pressed.
            Assert.Contains("Swap: hidden", play.Do("press Swap Done"));

            // A click while a line types reads it out at once.
            bool read = false;
            // Three hundred characters cannot finish typing in one frame, so the callback stays
            // pending.
            GameUI.Instance.OpenBox(new string('a', 300), new List<string> { "Hero" }, () => read = true);
            Engine.Frame();
            Assert.False(read);
            // The action sets Click for that frame only; the click shows the whole line and runs
            // the callback within the same frame.
            Engine.Frame(() => Engine.Click = true);
            Assert.True(read);
        }

        [Fact]
        public void HoveringAnItemShowsItAndHoldsTheHeroStill()
        {
            var play = new Play(2);
            play.SkipIntro();
            Play.InOrder(play.Do("hover Item 2"), "Item Description: shown", "Item Highlight: shown", "Use: shown");
            // While an item is hovered, a ground click does not start walking.
            Assert.DoesNotContain("IsWalking on", play.Do("click 2 -4"));
            Play.InOrder(play.Do("leave Item 2"), "Item Description: hidden", "Item Highlight: hidden", "Use: hidden");
            Assert.Contains("Hero: IsWalking on", play.Do("click 2 -4"));
        }

        [Fact]
        public void UsingAnItemRunsItsLinesAndChangesSomeItems()
        {
            var play = new Play(2);
            play.SkipIntro();
            GlobalVariables data = LevelManager.Instance.Data;
            (data.HeroInv2, data.HeroInv3) = (InkTags.EnergyDrink, InkTags.AbandonedPants);
            // The items are written straight into the data, so the inventory must be redrawn
            // before it is hovered.
            GameUI.Instance.UpdateInventoryList();

            string use = play.Do("hover Item 2", "press Use");
            Play.InOrder(use, "Click: plays", "Use: hidden", "Hero Chat Text: \"I drink it all. Uh oh.\"", "Hero Name: \"Tommy\"");
            // The hero's controls stay off while the item's lines play.
            Assert.False(LevelManager.Instance.CurrentPlayer.ControlsActive);
            // Closing the chat restores the hero's name and turns the drink into a Soiled Shirt.
            Play.InOrder(play.Do("click", "wait 1"), "Hero Chat: Close", "Hero Name: \"Manley DuGood\"", "Item Name: \"Soiled Shirt\"");
            Assert.Equal(InkTags.SoiledShirt, data.HeroInv2);
            Assert.True(LevelManager.Instance.CurrentPlayer.ControlsActive);

            // The same path on item 3 turns the Abandoned Pants into a Mysterious Note.
            play.Do("leave Item 2", "hover Item 3", "press Use", "click", "wait 1");
            Assert.Equal(InkTags.MysteriousNote, data.HeroInv3);
        }

        [Fact]
        public void EndGameRunsTheOutroAndBringsTheEndCardDataBack()
        {
            var play = new Play(2);
            play.SkipIntro();
            LevelManager level = LevelManager.Instance;
            // The flag is set straight on the data before talking to the Villain; Choice 1 in that
            // talk is then expected to lead into the outro.
            level.Data.EndButton = true;
            string outro = play.ClickOn(InkTags.Villain) + play.Do("click", "click", "press Choice 1", "click", "click", "wait 8");
            Play.InOrder(outro, "Dialogue Text: \"Your reign ends now!\"", "Outro Cinematic: shown", "Darkness Music: off",
                "Blackout: hidden", "Adventure Music: on", "Outro Cinematic: hidden", "Hero Chat Text: \"It ends here!\"");
            Assert.True(level.Data.EndGame);
            // The outro puts the hero back at the starting position.
            Assert.Equal(level.CurrentPlayer.StartingPosition, level.CurrentPlayer.transform.position);

            // Four clicks finish the outro lines; sixteen seconds cover the credits roll and the
            // end card screen.
            outro = play.Clicks(4) + play.Do("wait 16");
            Play.InOrder(outro, "Villain Chat Text: \"No! My dungeon!\"", "MVP Quote: \"Saved the day\"", "Credits Roll: shown",
                "Credits Roll: hidden", "End Card Screen: shown");
            Assert.Equal("Victory", level.EndCardData.ScenarioType);
            Assert.True(level.EndCardData.GoodWin && level.EndCardData.HeroWin && !level.EndCardData.PrisonerWithHero);
        }

        [Fact]
        public void EndCardsShowEachCharacterThenTheReviewThenTheEndMenu()
        {
            var play = new Play(2);
            play.SkipIntro();
            EndCardManager.Instance.PlayEndCards();
            // One second opens the cards, and fourteen clicks step through every character card,
            // both review lines and out to the end menu.
            string cards = play.Do("wait 1") + play.Clicks(14);
            Play.InOrder(cards, "Card Name: \"Manley DuGood\"", "Card Text: \"Fell in the dungeon.\"", "Card Item 1 Name: \"Crown of Agency\"",
                "Card Item 3 Name: \"Scales of Justice\"", "Card Name: \"The Villain\"", "Card Item 1: hidden",
                "Card Name: \"Jimmy\"", "Card Item 2 Name: \"Mystery\"", "Review Title: \"Game Review\"",
                "Review Text: \"none ending.\"", "Review Text: \"Two stars.\"", "End Card Screen: hidden", "Unlock Text:");

            // A character without an item shows none, though the one before had one.
            LevelManager.Instance.Data.PrisonerInv = InkTags.None;
            // After the Villain's card, the next click reaches the Prisoner, whose item is now
            // None.
            EndCardManager.Instance.PlayEndCards();
            Assert.Contains("Card Name: \"The Villain\"", play.Do("wait 1", "click"));
            string prisoner = play.Do("click");
            Play.InOrder(prisoner, "Card Name: \"The Prisoner\"", "Card Item 2: hidden");
            // The Prisoner's empty slot stays hidden; no item slot carries over from the Villain's
            // card.
            Assert.DoesNotContain("Card Item 2: shown", prisoner);
            // The cards are clicked through to the end before they are played again.
            play.Clicks(14);

            // Without the Crown of Agency the hero's card shows no items.
            LevelManager.Instance.Data.HeroInv1 = InkTags.JokeBook;
            EndCardManager.Instance.PlayEndCards();
            // With a Joke Book in place of the Crown of Agency, the hero's card hides its items.
            Play.InOrder(play.Do("wait 1"), "Card Name: \"Manley DuGood\"", "Card Item 2: hidden");
        }

        [Theory]
        [InlineData(0, "QUICK SWAP UNLOCKED")]
        [InlineData(1, "INTRO SKIP UNLOCKED")]
        [InlineData(3, null)]
        public void EndMenuUnlocksByPlayCountAndSavesThePlay(int plays, string unlock)
        {
            // Zero plays unlock Quick Swap, one play unlocks Intro Skip, and three plays unlock
            // nothing.
            var play = new Play(plays);
            PELTAVAN.UISystem.Instance.OpenEndMenu();
            string menu = play.Do("wait 1");
            if (unlock == null)
                Assert.DoesNotContain("Unlock Text", menu);
            else
                Play.InOrder(menu, unlock, "Unlock Text: shown");
            // Opening the end menu saves the play, so 0 stored plays become 1 and 3 become 4.
            Assert.Equal(plays + 1, PlayerPrefs.GetInt("Plays"));
        }

        [Fact]
        public void EndMenuCreditsAndRetryGoBackToTheMainMenu()
        {
            var play = new Play(2);
            play.SkipIntro();
            PELTAVAN.UISystem.Instance.OpenEndMenu();
            // With two plays the end menu unlocks the hints.
            Assert.Contains("Unlock Text: \"<w>WASHIE'S GAME HINTS UNLOCKED!!!\"", play.Do("wait 1"));
            Assert.Contains("Credits Panel: shown", play.Do("press Credits", "key Space"));
            Assert.Contains("Credits Panel: hidden", play.Do("key Space"));
            // Retry unloads Gameplay and shows three plays, because the end menu already raised
            // the stored 2 to 3.
            Play.InOrder(play.Do("press Retry"), "Click: plays", "Old scene Gameplay", "End Menu: hidden", "Times Played: \"Times Played: 3\"");
            Assert.False(SceneManager.GetSceneByName("Gameplay").isLoaded);
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void PauseMenuHidesReloadsQuitsAndMutes()
        {
            var play = new Play(0);
            // Play(0) never presses Start, so the pause menu is opened from the main menu.
            Assert.Contains("Pause Menu: shown", play.Do("press Pause"));
            Play.InOrder(play.Do("press No"), "Click: plays", "Pause Menu: hidden");
            // Each Mute press switches between the muted and default snapshots.
            Assert.Contains("Muted Snapshot: transition", play.Do("press Mute"));
            Assert.Contains("Default Snapshot: transition", play.Do("press Mute"));
            // Yes reloads the start, which redraws the play count.
            Assert.Contains("Times Played: \"Times Played: 0\"", play.Do("press Pause", "press Yes"));
            play.Do("press Pause", "press Exit");
            // Exit only sets the engine's quitting flag, which the test reads.
            Assert.True(Engine.Quitting);
        }

        [Fact]
        public void TextTyperTypesSkipsCallsBackAndClears()
        {
            var play = new Play(0);
            string typed = play.Do("press Credits");
            // The credits text starts empty and is typed out one part at a time, with the typer
            // sound playing between parts.
            Play.InOrder(typed, "Credits Text: \"\"", "Credits Text: \"Lap", "Typer: plays", "Credits Text: \"Laper's Adventure, by PELTAVAN\"");
            // Splitting on the sound line and subtracting one counts how often it played.
            Assert.InRange(typed.Split("Typer: plays").Length - 1, 2, 11);

            var typer = Play.Find<UITextTyper>();
            var text = typer.GetComponent<TextMeshProUGUI>();
            bool done = false;
            typer.SetText("A longer line to type out");
            typer.StartTyping(() => done = true);
            Engine.Frame();
            // "A longer line to type out" has 25 characters; after one frame only part of it, 1 to
            // 24, is visible.
            Assert.InRange(text.maxVisibleCharacters, 1, 24);
            typer.SkipText = true;
            Engine.Frame();
            // Skipping shows all 25 characters on the next frame, yet the callback has not run.
            Assert.Equal(25, text.maxVisibleCharacters);
            Assert.False(done);
            // The callback runs within the next 0.2 seconds.
            Engine.Run(0.2f);
            Assert.True(done);
            typer.Clear();
            Assert.Equal("", text.text);
        }

        [Fact]
        public void DebugAidsStartThingsAndLog()
        {
            var play = new Play(0);
            // Keeps the scene's own builder and wraps it, so SkipIntro is set on the new
            // LevelManager straight after the scene is built.
            Action build = Engine.Scenes["Gameplay"];
            Engine.Scenes["Gameplay"] = () =>
            {
                build();
                Play.Find<LevelManager>().SkipIntro = true;
            };
            string start = play.Do("press Start");
            Assert.Contains("Blackout: shown", start);
            Assert.DoesNotContain("Long ago", start);
            Assert.True(LevelManager.Instance.CurrentPlayer.ControlsActive);

            // Each number key prints its digit on its own line.
            Play.InOrder(play.Do("key Alpha1", "key Alpha2", "key Alpha3", "key Alpha4"), "1\n", "2\n", "3\n", "4\n");

            // The field is private, so reflection sets it to make the end cards print their
            // current tags.
            typeof(EndCardManager).GetField("DEBUG_ShowTags", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(EndCardManager.Instance, true);
            EndCardManager.Instance.LaunchEnding = true;
            Play.InOrder(play.Do("wait 1"), "End Card Screen: shown", "Current Tags: , Hero");

            // Setting the flag starts the outro within one second, hiding the inventory first.
            LevelManager.Instance.Debug_StartOutro = true;
            Play.InOrder(play.Do("wait 1"), "Inventory: hidden", "Outro Cinematic: shown");
        }
    }
}
