// Tests of playing a doodle (jobs 5-16 of the reference notes): ink, winning, losing, the pause menu, free play.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GameLib.Input;
using GameLib.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using talvidor;
using talvidor.TopScore;
using talvidor.UI;
using Xunit;
using R = talvidor.Properties.Resources;

namespace Tests.Game
{
    public class PlayTests
    {
        /// <summary>
        /// Reflection flags for the private instance members these tests reach into: Doodle.mLice,
        /// DialogContainer.mDialogStack and KeyboardFilter.onKeyPress. A renamed member is only
        /// caught when the test runs.
        /// </summary>
        private const BindingFlags PRIVATE = BindingFlags.NonPublic | BindingFlags.Instance;

        // A game whose saved game has doodles 1..levels complete, started up to the level select.
        private static GameDriver atLevelSelect(int levels)
        {
            // The home is built with the saved game already in place before the driver starts;
            // toLevelSelect then moves it on. For example, atLevelSelect(2) lets a click at (527,
            // 230) open doodle 3, which play then asserts.
            return toLevelSelect(new GameDriver(GameDriver.homeWithDoodlesComplete(levels)));
        }

        /// <summary>
        /// Asks the driver for the level select and runs 60 more frames before returning. It
        /// returns the same driver, so it can wrap a constructor call on a reused home.
        /// </summary>
        private static GameDriver toLevelSelect(GameDriver game)
        {
            game.toLevelSelect();
            game.step(60);
            return game;
        }

        // From the story (or intro) of a doodle to its play.
        private static void play(GameDriver game, int index)
        {
            // ready latches: once isReadyForPlay has read true on any polled frame it stays
            // counted, even if it reads false later. The wait ends only when that has happened and
            // the state is PLAY.
            bool ready = false;
            game.waitFor(() =>
            {
                // Enter is pressed on every poll, which moves the doodle through its story and
                // intro; 30 is the limit handed to waitFor.
                game.press(Keys.Enter);
                ready |= game.mGame.Doodle.isReadyForPlay();
                return ready && game.mGame.Doodle.CurrentState == Doodle.State.PLAY;
            }, 30, "doodle " + index + " in play");
            // Checks that the map click made before play opened the doodle the caller expected.
            Assert.Equal(index, game.mGame.Doodle.Index);
            // Parks the cursor at (640, 650), the point drag and clickButton also return to, so
            // later steps start from a known position.
            game.moveMouse(640, 650);
        }

        /// <summary>
        /// right sets the right button and the left button gets the opposite state, so Released
        /// draws with the left button. The stroke passes through the integer midpoint: (425, 470)
        /// to (425, 558) goes by (425, 514). Both buttons are then released and the cursor parked.
        /// </summary>
        private static void drag(GameDriver game, int fromX, int fromY, int toX, int toY, ButtonState right)
        {
            game.moveMouse(fromX, fromY);
            game.setButtons(right == ButtonState.Pressed ? ButtonState.Released : ButtonState.Pressed, right);
            game.moveMouse((fromX + toX) / 2, (fromY + toY) / 2);
            game.moveMouse(toX, toY);
            game.setButtons(ButtonState.Released, ButtonState.Released);
            game.moveMouse(640, 650);
        }

        private static List<Louse> lice(GameDriver game)
        {
            // The cast requires mLice to be a List<Louse>. The result is the doodle's own list
            // object, so positions read from it change as frames run.
            return (List<Louse>)typeof(Doodle).GetField("mLice", PRIVATE).GetValue(game.mGame.Doodle);
        }

        private static int liceLeftOf(GameDriver game, int x)
        {
            // The comparison is strict: liceLeftOf(game, 430) counts a louse at X 429.9 but not
            // one at 430.
            return lice(game).FindAll(l => l.Pos.X < x).Count;
        }

        // Clicks the button with this text on the top dialog once it takes clicks.
        private static void clickButton(GameDriver game, string text)
        {
            // The driver clicks the button and this wrapper then parks the cursor, as play does.
            game.clickButton(text);
            game.moveMouse(640, 650);
        }

        private static void waitForDialog<T>(GameDriver game)
        {
            // Waits with a limit of 10 until the top dialog is a T; the type's name is the text
            // waitFor is given for that wait.
            game.waitFor(() => game.mGame.Dialogs.getCurrent() is T, 10, typeof(T).Name);
        }

        [Fact]
        public void inkDrawnWithTheMouseBlocksTheLiceAndIsUndoneWithTheKeys()
        {
            using (GameDriver game = new GameDriver())
            {
                game.startFirstDoodle();
                drag(game, 425, 470, 425, 558, ButtonState.Released);   // a wall between the lice and the honey pit
                // The ink amount of the wall is kept so the redo below can be checked against it.
                int ink = game.mGame.Doodle.Canvas.InkOnScreen;
                // (425, 500) lies inside the stroke, which runs from y 470 to y 558.
                Assert.Equal(Obstacle.INK, game.mGame.Doodle.getObstacle(425, 500));
                game.press(Keys.Right);
                // nearest starts at the playfield width and only goes down; it ends as the
                // smallest X any louse reached over 300 single frames.
                float nearest = PlayfieldBase.WIDTH;
                for (int i = 0; i < 300; i++)
                {
                    game.step(1);
                    lice(game).ForEach(l => nearest = Math.Min(nearest, l.Pos.X));
                }
                // The lice came no closer than 427 and got within 430, so they stopped just to the
                // right of the stroke at x 425.
                Assert.InRange(nearest, 427f, 430f);

                // Left undoes the stroke: the ink count and the obstacle at (425, 500) both clear.
                game.press(Keys.Left);
                Assert.Equal(0, game.mGame.Doodle.Canvas.InkOnScreen);
                Assert.Equal(Obstacle.NONE, game.mGame.Doodle.getObstacle(425, 500));
                // A redoes it, and the ink count must equal the value recorded before.
                game.press(Keys.A);
                Assert.Equal(ink, game.mGame.Doodle.Canvas.InkOnScreen);
            }
        }

        [Fact]
        public void aStrokeOverSeveralLiceWarnsOnce()
        {
            using (GameDriver game = new GameDriver())
            {
                game.startFirstDoodle();
                // A horizontal stroke at y 559 from x 425 to x 900.
                drag(game, 425, 559, 900, 559, ButtonState.Released);
                waitForDialog<LiceGameConfirmDialog>(game);
                // The private dialog stack holds exactly one dialog, although the stroke crossed
                // several lice.
                Assert.Equal(1, ((ICollection)typeof(DialogContainer).GetField("mDialogStack", PRIVATE).GetValue(game.mGame.Dialogs)).Count);
                // 30 frames run before Enter is sent to the warning.
                game.step(30);
                game.press(Keys.Enter);
                // Both the dialog and the pause must be gone before the saved flag is checked.
                game.waitFor(() => !game.mGame.Dialogs.isCurrentlyShowingAny() && !game.mGame.isPaused(), 5, "the warning closed");
                Assert.True(game.mGame.SaveGame.StuckInInkWarningShown);
            }
        }

        [Fact]
        public void rescuingEveryLouseOfTheBonusDoodleIsAccepted()
        {
            using (GameDriver game = new GameDriver())
            {
                game.startFirstDoodle();
                SaveGame save = game.mGame.SaveGame;
                // Doodle 25 is set first. The loop then checks before each set, so it shows that
                // 25 alone, and 25 with 1 to 23, are not enough. The flag reads true only once 1
                // to 25 are all set.
                save.setAllBugsRescued(25);
                for (int i = 1; i <= 24; i++)
                {
                    Assert.False(save.isAllBugsRescuedInAllDoodles());
                    save.setAllBugsRescued(i);
                }
                Assert.True(save.isAllBugsRescuedInAllDoodles());
            }
        }

        [Fact]
        public void aLouseLostInEachOfTheSixNamedDoodlesUnlocksTheBugKiller()
        {
            using (GameDriver game = new GameDriver())
            {
                // No doodle is started here, so the test only waits for the saved game to load.
                game.waitFor(() => game.mGame.SaveGame != null, 30, "the saved game");
                SaveGame save = game.mGame.SaveGame;
                // Five of the six doodles (10, 11, 12, 13 and 17) are marked, and the flag stays
                // false until 18 is added.
                foreach (int doodle in new int[] { 10, 11, 12, 13, 17 })
                {
                    save.setBugKilledInLevel(doodle);
                }
                Assert.False(save.isBugKilledInAllLevels());
                save.setBugKilledInLevel(18);
                Assert.True(save.isBugKilledInAllLevels());
            }
        }

        [Fact]
        public void aDoodleWonByLiceInHoneyRecordsItsTimeAndCompletion()
        {
            // One home is shared by both drivers, so the second game reads what the first one
            // saved.
            string home = GameDriver.newHome();
            using (GameDriver game = new GameDriver(home))
            {
                game.startFirstDoodle();
                game.press(Keys.Right);
                // Waits up to 60 for the doodle to reach COMPLETE, then 30 more frames before the
                // click that brings up DoodleCompleteMessage.
                game.waitFor(() => game.mGame.Doodle.CurrentState == Doodle.State.COMPLETE, 60, "doodle 1 complete");
                game.step(30);
                game.click(1152, 200);
                waitForDialog<DoodleCompleteMessage>(game);
                game.step(30);
                // Each character goes to the private onKeyPress as a KeyPressEventArgs with a null
                // sender. The six backspaces come before the name, and the assertions below expect
                // the stored name to be exactly Anna.
                foreach (char c in "\b\b\b\b\b\bAnna")
                {
                    typeof(KeyboardFilter).GetMethod("onKeyPress", PRIVATE).Invoke(game.mGame.KeyboardFilter,
                            new object[] { null, new System.Windows.Forms.KeyPressEventArgs(c) });
                }
                game.step(2);
                game.press(Keys.Enter);
                // Enter accepts the name, and the wait ends once the next doodle, index 2, is
                // loaded.
                game.waitFor(() => game.mGame.Doodle.Index == 2, 10, "doodle 2 loading behind its story");
            }
            using (GameDriver game = new GameDriver(home))
            {
                // The new driver reads the same home and waits until the loaded saved game shows
                // doodle 1 as the last complete level.
                game.waitFor(() => game.mGame.SaveGame != null && game.mGame.SaveGame.LastCompleteLevel == 1, 30, "the saved game");
                Assert.Equal("Anna", game.mGame.SaveGame.PlayerName);
                // The best entry at index 0 must carry the typed name and a time over 10 seconds.
                LiceGameTopScoreEntry best = (LiceGameTopScoreEntry)game.mGame.TopScores.getBestEntry(0);
                Assert.Equal("Anna", best.PlayerName);
                Assert.True(best.Time > TimeSpan.FromSeconds(10));
                // The file under home/steam is tab-separated, and field 1 holds the time in whole
                // milliseconds. The cast truncates, so a best time of 12345.6 ms must appear as
                // 12345.
                string[] board = File.ReadAllText(Path.Combine(home, "steam", "Doodle 1.txt")).Trim().Split('\t');
                Assert.Equal((int)best.Time.TotalMilliseconds, int.Parse(board[1]));
            }
        }

        [Fact]
        public void inkLeadingTheBlueLouseIntoTheSecretSolvesIt()
        {
            string home;
            using (GameDriver game = atLevelSelect(2))
            {
                // The home is kept so that a second driver can reload the saved game from disk.
                home = game.mHome;
                game.click(527, 230);
                play(game, 3);
                drag(game, 476, 560, 421, 505, ButtonState.Released);   // a ramp up to the secret on the ledge
                game.press(Keys.Right);
                // Waits up to 120 for the saved game to report secret 3 as solved.
                game.waitFor(() => game.mGame.SaveGame.isSecretSolved(3), 120, "the secret solved");
                Assert.True(game.mGame.SaveGame.isAchievementUnlocked((int)Achievement.BLUE_BUG_SECRET));
                // Only doodle 3's secret is marked; doodle 2's stays unsolved.
                Assert.False(game.mGame.SaveGame.isSecretSolved(2));
            }
            // A fresh driver on the same home proves the solved secret was written and is read
            // back.
            using (GameDriver game = toLevelSelect(new GameDriver(home)))
            {
                Assert.True(game.mGame.SaveGame.isSecretSolved(3));
                Assert.Equal(Obstacle.INK, game.mGame.LevelSelect.getObstacle(449, 200));   // the map shows the blue ink of secret 3
            }
        }

        [Fact]
        public void aDoodleLostOffersTheRestart()
        {
            using (GameDriver game = atLevelSelect(10))
            {
                game.click(950, 334);                                   // doodle 11: lava on the left border
                play(game, 11);
                drag(game, 395, 561, 9, 561, ButtonState.Released);     // an ink lid over the honey pit
                game.press(Keys.Right);
                game.waitFor(() => game.mGame.Dialogs.getCurrent() is DoodleLostMessage, 60, "the lost message");
                // The lost message came because fewer lice remain than the doodle needs to win.
                Assert.True(game.mGame.Doodle.RemainingLiceCount < game.mGame.Doodle.WinningLiceCount);

                // 30 frames run before Enter picks the message's restart.
                game.step(30);
                game.press(Keys.Enter);
                // The restarted doodle has the same index, no ink, and more lice than the winning
                // count again.
                game.waitFor(() => game.mGame.Doodle.isReadyForPlay(), 10, "the restarted doodle");
                Assert.Equal(11, game.mGame.Doodle.Index);
                Assert.Equal(0, game.mGame.Doodle.Canvas.InkOnScreen);
                Assert.True(game.mGame.Doodle.RemainingLiceCount > game.mGame.Doodle.WinningLiceCount);
            }
        }

        [Fact]
        public void thePauseMenuRestartsTheDoodleAndGoesToTheLevelSelect()
        {
            using (GameDriver game = atLevelSelect(2))
            {
                // Opens doodle 2; play asserts the index.
                game.click(413, 225);
                play(game, 2);
                // The stroke is drawn so the restart has ink to clear; 120 frames then let the
                // lice move.
                drag(game, 600, 300, 700, 300, ButtonState.Released);
                game.step(120);
                // Escape opens the pause menu. Its buttons are found by their resource text, and
                // each choice is confirmed by a second dialog.
                game.press(Keys.Escape);
                clickButton(game, R.pauseDialog_msg_restartDoodle);
                clickButton(game, R.reallyRestart_msg_yes);
                // After a restart the doodle goes through its intro again, so play is needed a
                // second time.
                play(game, 2);
                Assert.Equal(0, game.mGame.Doodle.Canvas.InkOnScreen);
                // Right after the restart, no louse has X below 430.
                Assert.Equal(0, liceLeftOf(game, 430));

                game.press(Keys.Escape);
                clickButton(game, R.pauseDialog_msg_selectDoodle);
                clickButton(game, R.selectNewDoodle_msg_yes);
                // The wait needs both the LEVEL_SELECT phase and no dialog on screen before the
                // map is clicked.
                game.waitFor(() => game.mGame.Phase == Phase.LEVEL_SELECT && !game.mGame.Dialogs.isCurrentlyShowingAny(), 10, "the level select");
                game.step(60);
                // The same point as in inkLeadingTheBlueLouseIntoTheSecretSolvesIt opens doodle 3.
                game.click(527, 230);
                play(game, 3);
            }
        }

        [Fact]
        public void freePlayKeepsItsInkAndLiceForTheNextVisit()
        {
            string home;
            Vector2[] saved;
            using (GameDriver game = atLevelSelect(24))
            {
                home = game.mHome;
                // Opens the doodle with index 26, as play asserts.
                game.click(1030, 622);
                play(game, 26);
                drag(game, 300, 400, 900, 400, ButtonState.Released);
                game.step(60);
                game.press(Keys.Escape);
                // The positions are captured while the pause menu is open; the second visit must
                // restore exactly these.
                saved = lice(game).ConvertAll(l => l.Pos).ToArray();
                clickButton(game, R.pauseDialog_msg_selectDoodle);
                clickButton(game, R.selectNewDoodle_msg_yes);
                game.waitFor(() => game.mGame.Phase == Phase.LEVEL_SELECT && !game.mGame.Dialogs.isCurrentlyShowingAny(), 10, "the level select");
                // Leaving free play writes freeplay.sav in the save folder.
                Assert.True(File.Exists(Path.Combine(game.SaveFolder, "freeplay.sav")));
            }
            using (GameDriver game = toLevelSelect(new GameDriver(home)))
            {
                game.click(1030, 622);
                // Unlike play, no Enter is pressed here; the wait is only for isReadyForPlay.
                game.waitFor(() => game.mGame.Doodle.isReadyForPlay(), 20, "free play loaded");
                // (600, 400) lies on the first visit's stroke from x 300 to x 900 at y 400.
                Assert.Equal(Obstacle.INK, game.mGame.Doodle.getObstacle(600, 400));
                // The arrays are compared element by element, so both the order and each position
                // must match.
                Assert.Equal(saved, lice(game).ConvertAll(l => l.Pos).ToArray());
            }
        }
    }
}
