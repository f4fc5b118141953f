/*
 * Main options menu: it pauses the game and lists buttons for top scores, leaderboard,
 * achievements, music and sound volume, auto-scrolling speed, language, credits and close. The
 * buttons are built in languageWasChanged, so the text can be rebuilt in a new language. Each
 * sub-dialog button marks the dialog to start and end dimmed and records its Choice. processChoice
 * then opens the matching dialog through mMyGame.Dialogs. Closing itself unpauses only on level
 * select.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using GameLib.UI;
using GameLib.Input;
using Microsoft.Xna.Framework.Graphics;
using GameLib.SafeAsset;

namespace talvidor.UI
{
    public class OptionsDialog : LiceGameDialog
    {
        /// <summary>
        /// choiceSelected takes these as ints, so member order is the numbering that processChoice
        /// casts back.
        /// </summary>
        private enum Choice
        {
            CLOSE, TOPSCORES, LEADERBOARD, ACHIEVEMENTS, MUSIC_VOLUME,
            SOUND_FX_VOLUME, AUTO_SCROLLING_SPEED, LANGUAGE, CREDITS
        };

        private KeyControl mEscKey = KeyControl.getControl(Keys.Escape);

        public OptionsDialog(LiceGame myGame)
            : base(15, true, myGame, null)
        {
            // During play or doodle creation the dialog starts in the dimmed state.
            mStartInDimState = mMyGame.Phase == Phase.PLAY ||
                mMyGame.Phase == Phase.CREATE;

            // Content is built by the same method a language change calls, before the game is
            // paused.
            languageWasChanged();

            mMyGame.pauseGame();
        }

        public override void update(KeyboardState keyboard, MouseState mouse, float elapsedSeconds)
        {
            base.update(keyboard, mouse, elapsedSeconds);

            if (mShowAnimation.isRunning() || mHideAnimation.isRunning()) { return; }

            // Esc closes only when no show or hide animation is running.
            if (mEscKey != null && mEscKey.isTriggered(keyboard, elapsedSeconds))
            {
                closeDialog();
            }
        }

        public override void languageWasChanged()
        {
            // Both lists are emptied first, so a rebuild after a language change replaces the old
            // text and buttons instead of adding to them.
            mLines.clearLines();
            mClickableElems.clearElems();

            mLines.setTextAttributes(mMyGame.StandardFont, LiceGame.EMPHASIS_COLOR);

            mLines.addHorzPadding(30);
            // Title row: the louse image, the title and a mirrored copy of the image, with 30
            // padding around each.
            mLines.addElem(new ImageElem(
                SafeTexture2D.get("Images/Pen Without Ink Window", mMyGame.Content),
                Doodle.LARGE_LOUSE_SOURCE_RECT, Color.White));

            mLines.addHorzPadding(30);
            mLines.addText(Properties.Resources.optionsDialog_title);
            mLines.addHorzPadding(30);
            ImageElem flippedImageElem = new ImageElem(
                SafeTexture2D.get("Images/Pen Without Ink Window", mMyGame.Content),
                Doodle.LARGE_LOUSE_SOURCE_RECT, Color.White);
            flippedImageElem.SpriteEffects = SpriteEffects.FlipHorizontally;
            mLines.addElem(flippedImageElem);
            mLines.addHorzPadding(30);

            mLines.addVertPadding(20);

            // One width, taken from the eight option labels at 0.75 scale, is passed to every
            // button, Close included, so they line up.
            int maxNumWidth = getMaxWidth(0.75f,
                Properties.Resources.optionsDialog_msg_top10,
                Properties.Resources.optionsDialog_msg_leaderboardSteam,
                Properties.Resources.optionsDialog_msg_achievementsSteam,
                Properties.Resources.optionsDialog_msg_musicVolume,
                Properties.Resources.optionsDialog_msg_soundFXVolume,
                Properties.Resources.optionsDialog_msg_autoScrolling,
                Properties.Resources.optionsDialog_msg_credits,
                Properties.Resources.optionsDialog_msg_language);

            addButton(Properties.Resources.optionsDialog_msg_top10, 0.75f, BUTTON_COLOR_1,
                maxNumWidth, showTopScores);

            mLines.addVertPadding(5);

            addButton(Properties.Resources.optionsDialog_msg_leaderboardSteam, 0.75f, BUTTON_COLOR_2,
                maxNumWidth, showLeaderboard);

            mLines.addVertPadding(5);

            addButton(Properties.Resources.optionsDialog_msg_achievementsSteam, 0.75f, BUTTON_COLOR_3,
                maxNumWidth, showAchievements);

            mLines.addVertPadding(20);

            addButton(Properties.Resources.optionsDialog_msg_musicVolume, 0.75f, BUTTON_COLOR_1,
                maxNumWidth, setMusicVolume);

            mLines.addVertPadding(5);

            addButton(Properties.Resources.optionsDialog_msg_soundFXVolume, 0.75f, BUTTON_COLOR_2,
                maxNumWidth, setSoundFXVolume);

            mLines.addVertPadding(5);

            addButton(Properties.Resources.optionsDialog_msg_autoScrolling, 0.75f, BUTTON_COLOR_3,
                maxNumWidth, autoScrollingSpeed);

            mLines.addVertPadding(5);

            addButton(Properties.Resources.optionsDialog_msg_language, 0.75f, BUTTON_COLOR_4,
                maxNumWidth, setLanguage);

            mLines.addVertPadding(20);

            addButton(Properties.Resources.optionsDialog_msg_credits, 0.75f, BUTTON_COLOR_6,
                maxNumWidth, showCredits);

            mLines.addVertPadding(20);

            addButton(Properties.Resources.msg_close, 0.75f, CLOSE_BUTTON_COLOR,
                maxNumWidth, closeDialog);

            mLines.addVertPadding(20);

            calcBoundsAndPositions();
        }

        /// <summary>
        /// The Close button and Esc both come through here.
        /// </summary>
        public void closeDialog()
        {
            // Ends dimmed only when returning to play or creation, matching how the dialog starts
            // in those phases.
            mEndInDimState = mMyGame.Phase == Phase.PLAY ||
                mMyGame.Phase == Phase.CREATE;

            choiceSelected((int)Choice.CLOSE);
        }

        public void showTopScores()
        {
            // Sub-dialog choices keep the screen dimmed across the switch and pass false as
            // choiceSelected's second argument, which closeDialog does not pass.
            mStartInDimState = true;
            mEndInDimState = true;
            choiceSelected((int)Choice.TOPSCORES, false);
        }

        public void showLeaderboard()
        {
            mStartInDimState = true;
            mEndInDimState = true;
            choiceSelected((int)Choice.LEADERBOARD, false);
        }

        public void showAchievements()
        {
            mStartInDimState = true;
            mEndInDimState = true;
            choiceSelected((int)Choice.ACHIEVEMENTS, false);
        }

        public void setMusicVolume()
        {
            mStartInDimState = true;
            mEndInDimState = true;
            choiceSelected((int)Choice.MUSIC_VOLUME, false);
        }

        public void setSoundFXVolume()
        {
            mStartInDimState = true;
            mEndInDimState = true;
            choiceSelected((int)Choice.SOUND_FX_VOLUME, false);
        }

        public void autoScrollingSpeed()
        {
            mStartInDimState = true;
            mEndInDimState = true;
            choiceSelected((int)Choice.AUTO_SCROLLING_SPEED, false);
        }

        public void setLanguage()
        {
            mStartInDimState = true;
            mEndInDimState = true;
            choiceSelected((int)Choice.LANGUAGE, false);
        }

        public void showCredits()
        {
            mStartInDimState = true;
            mEndInDimState = true;
            choiceSelected((int)Choice.CREDITS, false);
        }

        protected override void processChoice()
        {
            switch ((Choice)mChoice)
            {
                case Choice.CLOSE:
                    // Only on level select does closing reset the cursor and unpause; other phases
                    // do neither here.
                    if (mMyGame.Phase == Phase.LEVEL_SELECT)
                    {
                        mMyGame.LevelSelect.initCursorPos();
                        mMyGame.unpauseGame();
                    }
                    break;
                case Choice.TOPSCORES:
                    // Each sub-dialog is a new instance shown through the dialog manager.
                    mMyGame.Dialogs.showDialog(new TopScoresDialog(mMyGame));
                    break;
                case Choice.LEADERBOARD:
                    mMyGame.Dialogs.showDialog(new LeaderboardDialog(mMyGame));
                    break;
                case Choice.ACHIEVEMENTS:
                    mMyGame.Dialogs.showDialog(new AchievementsDialog(mMyGame));
                    break;
                case Choice.MUSIC_VOLUME:
                    mMyGame.Dialogs.showDialog(new VolumeDialog.Music(mMyGame));
                    break;
                case Choice.SOUND_FX_VOLUME:
                    mMyGame.Dialogs.showDialog(new VolumeDialog.SoundFX(mMyGame));
                    break;
                case Choice.AUTO_SCROLLING_SPEED:
                    mMyGame.Dialogs.showDialog(new AutoScrollingSpeedDialog(mMyGame));
                    break;
                case Choice.LANGUAGE:
                    // false marks this as not the start-up case, so the language dialog keeps its
                    // animations; null leaves it without a choice processor.
                    mMyGame.Dialogs.showDialog(new LanguageDialog(mMyGame, false, null));
                    break;
                case Choice.CREDITS:
                    mMyGame.Dialogs.showDialog(new CreditsDialog(mMyGame));
                    break;
            }
        }
    }
}
