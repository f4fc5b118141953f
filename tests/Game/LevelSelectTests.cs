// Tests of the start screen, the start-up language choice, the level-select map and the exit from it, each driving a real LiceGame.
using System.IO;
using System.Reflection;
using GameLib.UI;
using Microsoft.Xna.Framework.Input;
using talvidor;
using talvidor.Properties;
using talvidor.Studio;
using talvidor.UI;
using Xunit;

namespace Tests.Game
{
    /// <summary>
    /// Every test runs a real game in its own temporary home through GameDriver; a second driver on
    /// the same home restarts the game on the files the first one saved.
    /// </summary>
    public class LevelSelectTests
    {
        /// <summary>
        /// The field is private to the XNA Game class, so it is read by reflection; if it were
        /// absent, GetField would give null and every exitCalled would throw.
        /// </summary>
        private static readonly FieldInfo sExit = typeof(Microsoft.Xna.Framework.Game).GetField("mExit", BindingFlags.NonPublic | BindingFlags.Instance);

        private static bool exitCalled(GameDriver game)
        {
            return (bool)sExit.GetValue(game.mGame);
        }

        // A saved game made by the game itself: a first run that marks doodles 1..count complete and saves.
        private static GameDriver openMap(int doodlesComplete)
        {
            // homeWithDoodlesComplete runs and disposes a first game; this driver is a restart on
            // its saved files.
            GameDriver game = new GameDriver(GameDriver.homeWithDoodlesComplete(doodlesComplete));
            game.toLevelSelect();
            return game;
        }

        // Hovers the icon until the map answers (it ignores the mouse while it fades in) and clicks it.
        private static void clickIcon(GameDriver game, int x, int y, int index)
        {
            // Each moveMouse steps one frame, so the hover is retried for up to 300 frames until
            // the map reports the icon's index.
            game.waitFor(() => { game.moveMouse(x, y); return game.mGame.LevelSelect.CurrentDoodleIndex == index; }, 5, "hover on icon " + index);
            game.click(x, y);
        }

        // Through the story and intro dialogs of the doodle the map started, into play.
        private static void play(GameDriver game)
        {
            // Enter is pressed over and over until both the phase and the doodle's own state are
            // PLAY.
            game.waitFor(() => { game.press(Keys.Enter); return game.mGame.Phase == Phase.PLAY && game.mGame.Doodle.CurrentState == Doodle.State.PLAY; }, 60, "the doodle in play");
        }

        [Fact]
        public void escOnTheStartScreenEndsTheGameAfterTheQueuedSaves()
        {
            using (GameDriver game = new GameDriver())
            {
                // The save is queued only once DoodleTOC is loaded, then Escape is repeated until
                // the game asks to end.
                game.waitFor(() => game.mGame.DoodleTOC != null, 60, "loading");
                game.mGame.SaveWorker.addSaveClient(game.mGame.LocalSaveData);
                game.waitFor(() => { game.press(Keys.Escape); return exitCalled(game); }, 60, "exit");
                // Exit waits for the queued save: nothing is still saving, local.sav exists, and
                // the phase never left START.
                Assert.False(game.mGame.SaveWorker.isSavingActive());
                Assert.True(File.Exists(Path.Combine(game.SaveFolder, "local.sav")));
                Assert.Equal(Phase.START, game.mGame.Phase);
            }
        }

        [Fact]
        public void languageChosenAtTheFirstStartIsSavedAndAppliedAfterARestart()
        {
            try
            {
                string home;
                using (GameDriver game = new GameDriver())
                {
                    home = game.mHome;
                    // A right click, press and release, is repeated until the start screen shows
                    // the language dialog.
                    game.waitFor(() => { game.setButtons(ButtonState.Released, ButtonState.Pressed); game.setButtons(ButtonState.Released, ButtonState.Released); return game.startLanguageDialog() != null; }, 60, "the language dialog");
                    game.clickButton(game.startLanguageDialog(), Resources.languageDialog_msg_german);
                    game.waitFor(() => game.mGame.Phase == Phase.PLAY, 5, "doodle 1");
                    Assert.Equal(Language.GERMAN, game.mGame.Language);
                    game.waitFor(() => File.Exists(Path.Combine(game.SaveFolder, "lang.sav")), 5, "lang.sav");
                }
                // Culture is already German right after this driver's constructor, so lang.sav is
                // applied at start-up, and no language dialog appears.
                using (GameDriver game = new GameDriver(home))
                {
                    Assert.Equal("de", Resources.Culture.TwoLetterISOLanguageName);
                    game.startFirstDoodle();
                    Assert.Null(game.startLanguageDialog());
                }
            }
            finally
            {
                // Resources.Culture is static, so it is cleared for the tests that follow whatever
                // happens above.
                Resources.Culture = null;
            }
        }

        [Fact]
        public void clickOnDoodleThreeOfTheMapStartsDoodleThree()
        {
            using (GameDriver game = openMap(3))
            {
                // Five frames over the locked doodle 5 leave the hovered index at 0.
                game.moveMouse(775, 179);   // doodle 5 is locked: no answer
                game.step(5);
                Assert.Equal(0, game.mGame.LevelSelect.CurrentDoodleIndex);
                clickIcon(game, 527, 230, 3);
                play(game);
                Assert.Equal(3, game.mGame.Doodle.Index);
            }
        }

        [Fact]
        public void lockedStudioAndFreePlaySayWhyUntilFourAndTwentyFourDoodles()
        {
            using (GameDriver game = openMap(3))
            {
                // The icon at 852, 617 has index 27: with 3 doodles complete it gives a confirm
                // dialog, with 24 the doodle browser.
                clickIcon(game, 852, 617, 27);
                game.step(2);
                Assert.IsType<LiceGameConfirmDialog>(game.mGame.Dialogs.getCurrent());
            }
            using (GameDriver game = openMap(24))
            {
                clickIcon(game, 852, 617, 27);
                game.waitFor(() => game.mGame.Dialogs.getCurrent() is DoodleBrowser, 5, "the doodle browser");
                // Thirty frames let the browser finish showing before Escape closes it; waiting on
                // isPaused then tells the map has control again.
                game.step(30);
                game.press(Keys.Escape);
                game.waitFor(() => !game.mGame.isPaused(), 5, "the map again");
                clickIcon(game, 1030, 622, 26);
                play(game);
                Assert.Equal(26, game.mGame.Doodle.Index);
            }
        }

        // The map's blue louse walks on the blue ink of the solved secrets: only with all 24 does it reach the honey.
        [Fact]
        public void theBlueLouseOfTheMapUnlocksTheBonusDoodleOnlyWithEverySecretSolved()
        {
            // With missing 12 one secret stays unsolved; with 0 every secret from 1 to 24 is
            // solved, as i never equals 0.
            foreach (int missing in new int[] { 12, 0 })
            {
                using (GameDriver game = new GameDriver(GameDriver.homeWithDoodlesComplete(24)))
                {
                    game.waitFor(() => game.mGame.SaveGame != null, 30, "the saved game");
                    for (int i = 1; i <= 24; i++)
                    {
                        if (i != missing)
                        {
                            game.mGame.SaveGame.setSecretSolved(i);
                        }
                    }
                    game.toLevelSelect();
                    // The key state is static, so it is released after the loop to keep it from
                    // the tests that follow.
                    Keyboard.setKey(Keys.Right, true);                  // held, the blue louse runs four times as fast
                    // Up to 9000 frames, 150 game seconds, stopping as soon as the bonus doodle is
                    // enabled.
                    for (int i = 0; i < 9000 && !game.mGame.SaveGame.BonusLevelEnabled; i++)
                    {
                        game.step(1);
                    }
                    Keyboard.setKey(Keys.Right, false);
                    // Enabled must follow only the full set: true for missing 0, false for missing
                    // 12 even after all 9000 frames.
                    Assert.Equal(missing == 0, game.mGame.SaveGame.BonusLevelEnabled);
                }
            }
        }

        [Fact]
        public void spaceOnTheMapOpensTheOptionsAndEscReturns()
        {
            using (GameDriver game = openMap(1))
            {
                // Space is pressed repeatedly, as the map may not take it at once, until the
                // options dialog is on top.
                game.waitFor(() => { game.press(Keys.Space); return game.mGame.Dialogs.getCurrent() is OptionsDialog; }, 5, "the options");
                game.step(30);
                game.press(Keys.Escape);
                game.waitFor(() => !game.mGame.Dialogs.isCurrentlyShowingAny() && !game.mGame.isPaused(), 5, "the map again");
            }
        }

        [Fact]
        public void exitFromTheMapWritesTheQueuedSavesThenEnds()
        {
            string home;
            using (GameDriver game = openMap(3))
            {
                home = game.mHome;
                game.waitFor(() => { game.press(Keys.Escape); return game.mGame.Dialogs.getCurrent() is ExitGameYesNoDialog; }, 5, "the exit dialog");
                game.step(30);
                // Doodle 4 is marked complete and its save queued while the exit dialog is open,
                // so the restart below proves a save queued before Yes is written before the game
                // ends.
                game.mGame.SaveGame.setLevelComplete(4);
                game.mGame.SaveWorker.addSaveClient(game.mGame.SaveGame);
                game.clickButton((Dialog2DBase)game.mGame.Dialogs.getCurrent(), Resources.reallyQuitDialog_msg_yes);
                game.waitFor(() => exitCalled(game), 5, "exit");
                Assert.False(game.mGame.SaveWorker.isSavingActive());
            }
            using (GameDriver game = new GameDriver(home))
            {
                game.waitFor(() => game.mGame.DoodleTOC != null, 60, "loading");
                Assert.Equal(4, game.mGame.SaveGame.LastCompleteLevel);
            }
        }
    }
}
