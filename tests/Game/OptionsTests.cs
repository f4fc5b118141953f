// Tests of the options dialog and its jobs (jobs 17-24 of the reference notes), each driving a real LiceGame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using GameLib.UI;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using talvidor;
using talvidor.TopScore;
using talvidor.UI;
using Xunit;
using R = talvidor.Properties.Resources;

namespace Tests.Game
{
    /// <summary>
    /// Each test runs a real game in its own home through GameDriver and reads private state by
    /// reflection through field&lt;T&gt;, so a renamed field fails with MissingFieldException.
    /// </summary>
    public class OptionsTests
    {
        private const BindingFlags PRIVATE = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// Walks up from the object's own type through its base types because Type.GetField never
        /// returns a private field declared on a base class; the first match wins, and the cast
        /// throws if the field holds another type.
        /// </summary>
        private static T field<T>(object owner, string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(name, PRIVATE | BindingFlags.Public);
                if (info != null)
                {
                    return (T)info.GetValue(owner);
                }
            }
            throw new MissingFieldException(name);
        }

        // The dialog on top once its show animation has ended (its buttons take clicks only then).
        private static T shown<T>(GameDriver game) where T : Dialog2DBase
        {
            // The is test also accepts subclasses, so VolumeDialog.Music and similar derived
            // dialogs match their own type.
            game.waitFor(() => game.mGame.Dialogs.getCurrent() is T, 10, typeof(T).Name);
            game.step(30);
            return (T)game.mGame.Dialogs.getCurrent();
        }

        // Esc in play opens the pause menu; its Options button the options.
        private static OptionsDialog optionsFromPause(GameDriver game)
        {
            game.press(Keys.Escape);
            game.clickButton(shown<PauseDialog>(game), R.pauseDialog_msg_options);
            return shown<OptionsDialog>(game);
        }

        private static List<string> buttonTexts(Dialog2DBase dialog)
        {
            List<string> texts = new List<string>();
            // Every clickable element is cast to ClickableTextElem, so a dialog holding any other
            // kind makes this throw.
            for (IEnumerator<IClickableElem> e = field<ClickableElemManager>(dialog, "mClickableElems").getElems(); e.MoveNext(); )
            {
                texts.Add(((ClickableTextElem)e.Current).Text);
            }
            return texts;
        }

        // The texts of one column (mRankColumn, mTimeColumn...) of the page a list dialog shows.
        private static List<TextElem> column(Dialog2DBase dialog, string name)
        {
            // mCurrentContent is read as a plain object since only its column field is needed;
            // lines without text are skipped, so indexes in the result count text rows only.
            LineContainer lines = field<LineContainer>(field<object>(dialog, "mCurrentContent"), name);
            List<TextElem> texts = new List<TextElem>();
            for (int i = 0; i < lines.Count; i++)
            {
                if (lines.getLine(i).getLastText() != null)
                {
                    texts.Add(lines.getLine(i).getLastText());
                }
            }
            return texts;
        }

        private static TextElem row(Dialog2DBase dialog, string name, string text)
        {
            // Find gives null when no row shows the text, which the Assert.Null checks rely on for
            // rows that must be gone.
            return column(dialog, name).Find(t => t.Text == text);
        }

        private static float categoryVolume(GameDriver game, string name)
        {
            AudioCategory category = game.mGame.AudioEngine.GetCategory(name);
            // The volume comes from the category's private state, so the tests check what the
            // audio engine was given, not what the dialog shows.
            return ((AudioEngine.CategoryState)typeof(AudioCategory).GetField("mState", PRIVATE).GetValue(category)).mVolume;
        }

        // Lets doodle 1 be won (fast forward) and presses its finish button.
        private static void winDoodle(GameDriver game)
        {
            game.press(Keys.Right);
            // The win may take up to 60 game seconds; 30 frames then pass before the click at
            // 1152, 200.
            game.waitFor(() => game.mGame.Doodle.CurrentState == Doodle.State.COMPLETE, 60, "doodle 1 complete");
            game.step(30);
            game.click(1152, 200);
            shown<DoodleCompleteMessage>(game);
        }

        [Fact]
        public void optionsOpenFromThePauseMenuAndCloseBackToIt()
        {
            using (GameDriver game = new GameDriver())
            {
                game.startFirstDoodle();
                game.clickButton(optionsFromPause(game), R.msg_close);
                shown<PauseDialog>(game);
                Assert.True(game.mGame.isPaused());
            }
        }

        [Fact]
        public void volumesChosenInTheDialogsAreAppliedAndKeptInLocalSavAfterARestart()
        {
            string home;
            using (GameDriver game = new GameDriver())
            {
                home = game.mHome;
                game.startFirstDoodle();
                game.clickButton(optionsFromPause(game), R.optionsDialog_msg_musicVolume);
                VolumeDialog music = shown<VolumeDialog.Music>(game);
                for (int i = 0; i < 3; i++)
                {
                    game.clickButton(music, R.volumeDialog_msg_down);
                }
                // Three clicks on down leave the Music category at 0.5; Enter then leaves the
                // music dialog for the options.
                Assert.Equal(0.5f, categoryVolume(game, "Music"));
                game.press(Keys.Enter);
                game.clickButton(shown<OptionsDialog>(game), R.optionsDialog_msg_soundFXVolume);
                VolumeDialog soundFX = shown<VolumeDialog.SoundFX>(game);
                game.clickButton(soundFX, R.volumeDialog_msg_up);
                game.clickButton(soundFX, R.volumeDialog_msg_up);
                // Two clicks on up take the Default category, which the sound effects dialog sets,
                // to 3.
                Assert.Equal(3f, categoryVolume(game, "Default"));
                game.clickButton(soundFX, R.msg_ok);
                shown<OptionsDialog>(game);
            }
            // Disposing the first driver has written local.sav before the restart reads it.
            Assert.True(File.Exists(Path.Combine(home, "Saved Games", "Your Doodles Are Bugged", "local.sav")));
            using (GameDriver game = new GameDriver(home))
            {
                // Music is compared only once SoundManager is disabled, giving it time to fade in
                // to its saved volume.
                game.waitFor(() => game.mGame.SaveGame != null && !game.mGame.SoundManager.Enabled && categoryVolume(game, "Music") == 0.5f, 30, "the music faded in to its saved volume");
                Assert.Equal(0.5f, game.mGame.LocalSaveData.MusicVolume);
                Assert.Equal(3f, categoryVolume(game, "Default"));
            }
        }

        [Fact]
        public void autoScrollingSpeedChosenScrollsFasterInPlayAndIsKept()
        {
            string home;
            using (GameDriver game = new GameDriver())
            {
                home = game.mHome;
                game.startFirstDoodle();
                game.clickButton(optionsFromPause(game), R.optionsDialog_msg_autoScrolling);
                AutoScrollingSpeedDialog speed = shown<AutoScrollingSpeedDialog>(game);
                game.clickButton(speed, R.autoScrollingSpeedDialog_msg_up);
                game.clickButton(speed, R.msg_ok);
                game.clickButton(shown<OptionsDialog>(game), R.msg_close);
                game.clickButton(shown<PauseDialog>(game), R.pauseDialog_msg_backToDoodle);
                game.waitFor(() => !game.mGame.isPaused(), 5, "play again");

                game.moveMouse(640, 360);
                game.press(Keys.Up);
                game.step(60);
                // The view position is taken after 60 frames with the cursor centred, as the base
                // for the scroll measured next.
                float viewX = field<Microsoft.Xna.Framework.Vector3>(game.mGame.Doodle, "mViewPos").X;
                // moveMouse steps one frame and step(9) nine more, so the cursor at the left edge
                // scrolls for 10 frames at 14 pixels: X grows by 140.
                game.moveMouse(2, 360);
                game.step(9);
                // speed 3 at zoom 2: (int)(((3 - 1) / 1.4 + 1) * 6) = 14 pixels a frame (speed 2 gave 10)
                Assert.Equal(viewX + 10 * 14, field<Microsoft.Xna.Framework.Vector3>(game.mGame.Doodle, "mViewPos").X);
            }
            using (GameDriver game = new GameDriver(home))
            {
                game.startFirstDoodle();
                Assert.Equal(3, game.mGame.LocalSaveData.AutoScrollSpeed);
                // The restored speed 3 gives (3 - 1) / 1.4 + 1, about 2.43, as the doodle's scroll
                // factor.
                Assert.Equal((3 - 1) / 1.4f + 1, field<float>(game.mGame.Doodle, "mAutoScrollSpeed"));
            }
        }

        [Fact]
        public void germanChosenChangesTheOpenScreensAndIsKeptInLangSav()
        {
            // Expected texts are looked up with this culture named, so they are German whatever
            // culture is current.
            CultureInfo german = new CultureInfo("de-DE");
            string home;
            try
            {
                using (GameDriver game = new GameDriver())
                {
                    home = game.mHome;
                    game.startFirstDoodle();
                    OptionsDialog options = optionsFromPause(game);
                    game.clickButton(options, R.optionsDialog_msg_language);
                    game.clickButton(shown<LanguageDialog>(game), R.languageDialog_msg_german);
                    // The same options dialog comes back, and it, the map title and the pause menu
                    // show German text at once, without a restart.
                    Assert.Same(options, shown<OptionsDialog>(game));
                    Assert.Contains(R.ResourceManager.GetString("optionsDialog_msg_top10", german), buttonTexts(options));
                    Assert.Equal(R.ResourceManager.GetString("levelSelect_msg_selectADoodle", german),
                        field<LineContainer>(game.mGame.LevelSelect, "mTitle").getLastLine().getLastText().Text);
                    game.clickButton(options, R.msg_close);
                    Assert.Contains(R.ResourceManager.GetString("pauseDialog_msg_backToDoodle", german), buttonTexts(shown<PauseDialog>(game)));
                }
                // Culture is cleared before the restart, so German after it must come from
                // lang.sav; finally clears it again since the static culture would carry into
                // later tests.
                R.Culture = null;
                using (GameDriver game = new GameDriver(home))
                {
                    game.waitFor(() => game.mGame.SaveGame != null, 30, "the loaded game");
                    Assert.Equal(Language.GERMAN, game.mGame.Language);
                    Assert.Equal("de", R.Culture.TwoLetterISOLanguageName);
                }
            }
            finally
            {
                R.Culture = null;
            }
        }

        [Fact]
        public void aTimeInTheTopTenShowsOnItsPageAndItsRowOffersSharing()
        {
            using (GameDriver game = new GameDriver())
            {
                game.startFirstDoodle();
                // An 83-second time shows as 01:23 in the time column, next to the entry's name.
                game.mGame.TopScores.addTopscoreEntry("Anna", TimeSpan.FromSeconds(83));
                game.mGame.SaveGame.setLevelComplete(1);
                game.clickButton(optionsFromPause(game), R.optionsDialog_msg_top10);
                TopScoresDialog tops = shown<TopScoresDialog>(game);
                Assert.NotNull(row(tops, "mGamertagColumn", "Anna"));
                Assert.NotNull(row(tops, "mTimeColumn", "01:23"));

                // Right turns to another page without the row; Left, with 30-frame pauses, returns
                // to it before the row at 640, 250 is clicked.
                game.press(Keys.Right);
                Assert.Null(row(tops, "mTimeColumn", "01:23"));
                game.step(30);
                game.press(Keys.Left);
                game.step(30);
                game.click(640, 250);
                ShareTopScoreDialog share = shown<ShareTopScoreDialog>(game);
                Assert.Equal("01:23", field<string>(share, "mTime"));
                string path = Environment.GetEnvironmentVariable("PATH");
                Environment.SetEnvironmentVariable("PATH", "");     // no program takes the mailto: link: Process.Start fails, the game goes on
                try
                {
                    game.clickButton(share, R.shareTopScoreDialog_msg_email);
                    // After the failed start the same top scores dialog is on top again; PATH is
                    // restored in finally for the tests that follow.
                    Assert.Same(tops, shown<TopScoresDialog>(game));
                }
                finally
                {
                    Environment.SetEnvironmentVariable("PATH", path);
                }
            }
        }

        [Fact]
        public void leaderboardShowsTheSteamBoardPagedAndFriendsWithThePlayersRowMarked()
        {
            using (GameDriver game = new GameDriver())
            {
                game.startFirstDoodle();
                // Fourteen tab-separated rival rows, 65000 to 130000 in steps of 5000, go to
                // doodle 1's leaderboard file in the home's steam folder; with the player's upload
                // the list reports 15 entries.
                string rivals = "";
                for (int i = 1; i <= 14; i++)
                {
                    rivals += "rival" + i + "\t" + (60000 + i * 5000) + "\n";
                }
                File.WriteAllText(Path.Combine(game.mHome, "steam", "Doodle 1.txt"), rivals);
                SteamLeaderboardData.uploadScore(1, TimeSpan.FromSeconds(102));
                string me = SteamLeaderboardData.getPlayerName();

                game.clickButton(optionsFromPause(game), R.optionsDialog_msg_leaderboardSteam);
                LeaderboardDialog board = shown<LeaderboardDialog>(game);
                game.waitFor(() => row(board, "mPlayerNameColumn", me) != null, 5, "the global page");
                Assert.Equal(15, field<int>(board, "mCurrentListSize"));
                Assert.NotNull(row(board, "mRankColumn", "9"));
                // Masking with 0xFFFFFF drops the alpha byte, so fading text still compares by its
                // colour channels: emphasis for the player's row, text colour for a rival's.
                Assert.Equal(LiceGame.EMPHASIS_COLOR.PackedValue & 0xFFFFFF, row(board, "mPlayerNameColumn", me).Color.PackedValue & 0xFFFFFF);
                Assert.Equal(LiceGame.TEXT_COLOR.PackedValue & 0xFFFFFF, row(board, "mPlayerNameColumn", "rival1").Color.PackedValue & 0xFFFFFF);

                game.step(30);
                game.clickButton(board, R.leaderboardDialog_msg_pageDown);
                game.waitFor(() => row(board, "mRankColumn", "15") != null, 5, "the second page");
                // On the second page rank 15 shows and the player's row does not; the friends list
                // then holds the player alone.
                Assert.Null(row(board, "mPlayerNameColumn", me));

                game.step(30);
                game.clickButton(board, R.leaderboardDialog_msg_showFriends);
                game.waitFor(() => field<LeaderboardDialog.Type>(board, "mListType") == LeaderboardDialog.Type.FRIENDS
                    && row(board, "mPlayerNameColumn", me) != null, 5, "the friends page");
                Assert.Equal(1, field<int>(board, "mCurrentListSize"));
            }
        }

        [Fact]
        public void atStartAchievementsUnlockedOnOneSideAreSyncedToTheOther()
        {
            string home = GameDriver.newHome();
            string steam = Path.Combine(home, "steam", "achievements.txt");
            // The home is made before the game starts so achievement 5 exists only on the Steam
            // side at the first start.
            Directory.CreateDirectory(Path.GetDirectoryName(steam));
            File.WriteAllText(steam, "5\n");
            using (GameDriver game = new GameDriver(home))
            {
                game.waitFor(() => game.mGame.SaveGame != null && game.mGame.SaveGame.isAchievementUnlocked(5), 30, "the Steam achievement in the saved game");
            }
            // With the file deleted only the saved game still has achievement 5, and the restarted
            // game must write it back.
            File.Delete(steam);
            using (GameDriver game = new GameDriver(home))
            {
                game.waitFor(() => File.Exists(steam), 30, "the saved game's achievement on Steam");
                Assert.Equal("5", File.ReadAllText(steam).Trim());
            }
        }

        [Fact]
        public void anAchievementUnlockedInPlayReachesSteamAndShowsUnlockedOnItsPage()
        {
            using (GameDriver game = new GameDriver())
            {
                string steam = Path.Combine(game.mHome, "steam", "achievements.txt");
                game.startFirstDoodle();
                // The rescue count is set just under 10000 so the lice rescued in doodle 1 push it
                // over, and RESCUE_10000 must then be the only achievement in the file.
                game.mGame.SaveGame.CountOfRescuedBugs = 9995;
                winDoodle(game);
                game.waitFor(() => File.Exists(steam), 5, "the unlock on Steam");
                Assert.Equal(((int)Achievement.RESCUE_10000).ToString(), File.ReadAllText(steam).Trim());
                Assert.False(game.mGame.AchievementNotifier.Enabled);

                game.waitFor(() => { game.press(Keys.Enter); return game.mGame.Doodle.Index == 2 && game.mGame.Doodle.CurrentState == Doodle.State.PLAY; }, 60, "doodle 2 in play");
                game.clickButton(optionsFromPause(game), R.optionsDialog_msg_achievementsSteam);
                AchievementsDialog achievements = shown<AchievementsDialog>(game);
                // Left shows a page whose first description row is the Steam secret title; three
                // Rights then reach the page of achievements 6, 7 and 8.
                game.press(Keys.Left);
                game.step(30);
                Assert.Equal(R.achievementsDialog_msg_secretTitleSteam, column(achievements, "mDescriptionColumn")[0].Text);
                game.press(Keys.Right);
                game.step(30);
                game.press(Keys.Right);
                game.step(30);
                game.press(Keys.Right);
                game.step(30);
                List<TextElem> page = column(achievements, "mDescriptionColumn");     // 6, 7, 8: title and text each
                // page[2] is the title of 7: its emphasis colour marks it unlocked, while the gray
                // title of 6 at page[0] marks that one locked.
                Assert.Equal(R.ResourceManager.GetString("achievement_title_7", R.Culture), page[2].Text);
                Assert.Equal(LiceGame.EMPHASIS_COLOR.PackedValue & 0xFFFFFF, page[2].Color.PackedValue & 0xFFFFFF);
                Assert.Equal(Microsoft.Xna.Framework.Graphics.Color.Gray.PackedValue & 0xFFFFFF, page[0].Color.PackedValue & 0xFFFFFF);
            }
        }

        [Fact]
        public void creditsTurnTheirPagesByThemselvesAndOnClick()
        {
            using (GameDriver game = new GameDriver())
            {
                game.startFirstDoodle();
                game.clickButton(optionsFromPause(game), R.optionsDialog_msg_credits);
                CreditsDialog credits = shown<CreditsDialog>(game);
                // The first page must still show six seconds after the dialog is shown and turn
                // within the next second; the More click then turns a page at once.
                game.step(6 * 60);
                Assert.Equal(0, field<int>(credits, "mPageIndex"));
                game.step(60);
                Assert.Equal(1, field<int>(credits, "mPageIndex"));
                game.clickButton(credits, R.creditsDialog_msg_more);
                Assert.Equal(2, field<int>(credits, "mPageIndex"));
                // Escape leaves the credits for the options dialog.
                game.press(Keys.Escape);
                shown<OptionsDialog>(game);
            }
        }
    }
}
