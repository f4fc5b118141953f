/*
 * Asks the player who is leaving the studio whether to save the doodle and exit, exit without
 * saving, or stay. Each button records a Choice through choiceSelected, and processChoice later
 * acts on mChoice. Saving shows a SavingDoodleMessage whose callback unpauses, resets the studio
 * cursor and fades out into cb, which switches to level select and checks an achievement. Plain
 * exit fades straight to level select, and staying only unpauses and resets the cursor. The Esc
 * key counts as staying.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using GameLib.Input;
using GameLib.UI;
using talvidor.UI;

namespace talvidor.Studio
{
    public class ExitStudioDialog : LiceGameDialog
    {
        /// <summary>
        /// Values are cast to int for choiceSelected and cast back in processChoice, so their order
        /// is the numbering.
        /// </summary>
        public enum Choice { SAVE_AND_EXIT, EXIT_ONLY, DONT_EXIT };

        private KeyControl mEscKey = KeyControl.getControl(Keys.Escape);

        private UserDoodle mDoodle;

        public ExitStudioDialog(UserDoodle doodle, LiceGame myGame)
            : base(25, false, myGame, null)
        {
            mDoodle = doodle;

            mLines.setTextAttributes(myGame.StandardFont, LiceGame.EMPHASIS_COLOR);
            mLines.addText(Properties.Resources.exitStudioDialog_title);
            mLines.addBreak();

            mLines.setTextAttributes(myGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR);
            mLines.addText(Properties.Resources.exitStudioDialog_msg);

            mLines.addVertPadding(30);

            // Both exit labels are measured at full font size, then scaled by 0.75 to match the
            // button text scale.
            float col1Width = Math.Max(
                mMyGame.StandardFont.Asset.MeasureString(Properties.Resources.exitStudioDialog_msg_saveAndExit).X,
                mMyGame.StandardFont.Asset.MeasureString(Properties.Resources.exitStudioDialog_msg_exitWithoutSaving).X
                ) * 0.75f;

            // The widest of the three scaled labels, truncated to int, is given to every button,
            // so all three share one width.
            int maxNumWidth = Math.Max((int)col1Width,
                (int)(mMyGame.StandardFont.Asset.MeasureString(Properties.Resources.exitStudioDialog_msg_returnToStudio).X * 0.75f));

            addButton(Properties.Resources.exitStudioDialog_msg_saveAndExit,
                0.75f, BUTTON_COLOR_1, maxNumWidth, yesSelected);

            mLines.addVertPadding(5);

            addButton(Properties.Resources.exitStudioDialog_msg_exitWithoutSaving,
                0.75f, BUTTON_COLOR_2, maxNumWidth, noSelected);

            mLines.addVertPadding(20);

            addButton(Properties.Resources.exitStudioDialog_msg_returnToStudio,
                0.75f, CLOSE_BUTTON_COLOR, maxNumWidth, returnToStudio);

            calcBoundsAndPositions();
        }

        public override void update(KeyboardState keyboard, MouseState mouse, float elapsedSeconds)
        {
            base.update(keyboard, mouse, elapsedSeconds);

            // Esc is ignored while the show or hide animation is running.
            if (mShowAnimation.isRunning() || mHideAnimation.isRunning()) { return; }

            if (mEscKey.isTriggered(keyboard, elapsedSeconds))
            {
                returnToStudio();
            }
        }

        protected override void processChoice()
        {
            switch ((Choice)mChoice)
            {
                case Choice.SAVE_AND_EXIT:
                    // The save path waits for the saving message to finish. Its callback does the
                    // same unpause and cursor reset as the plain exit, then fades out into cb.
                    mMyGame.Dialogs.showDialog(new SavingDoodleMessage(String.Format(Properties.Resources.savingUserDoodle_msg, mDoodle.DoodleName), mDoodle, true, true, mMyGame, (int choice) =>
                    {
                        mMyGame.unpauseGame();

                        mMyGame.Studio.initCursorPos();

                        mMyGame.Studio.startFadeOut(cb);
                    }));
                    break;
                case Choice.EXIT_ONLY:
                    mMyGame.unpauseGame();

                    mMyGame.Studio.initCursorPos();

                    mMyGame.Studio.startFadeOut(() =>
                        {
                            mMyGame.LevelSelect.initCursorPos();
                            mMyGame.switchPhase(Phase.LEVEL_SELECT);
                        });
                    break;
                case Choice.DONT_EXIT:
                    mMyGame.unpauseGame();
                    mMyGame.Studio.initCursorPos();
                    break;
            }
        }

        private void yesSelected()
        {
            // Ends dimmed, since the saving message is shown right after this dialog.
            mEndInDimState = true;

            // Stamps the player's guid as creator before the save choice is made, so the doodle
            // handed to the saving message carries it.
            mDoodle.CreatorGuid = mMyGame.SaveGame.PlayerGuid;

            choiceSelected((int)Choice.SAVE_AND_EXIT);
        }

        private void noSelected()
        {
            mEndInDimState = false;

            choiceSelected((int)Choice.EXIT_ONLY);
        }

        private void returnToStudio()
        {
            mEndInDimState = false;

            choiceSelected((int)Choice.DONT_EXIT);
        }


        private void cb()
        {
            mMyGame.LevelSelect.initCursorPos();
            mMyGame.switchPhase(Phase.LEVEL_SELECT);

            //Check whether all elems have been used
            bool[] indicesUsed = new bool[24];
            // DoodleIndex values 1 to 24 mark slots 0 to 23; for example, index 24 sets
            // indicesUsed[23]. Larger indices are skipped, and elements that are not DoodleElem
            // are ignored.
            foreach (DoodleElemBase elem in mDoodle.getElems())
            {
                if (elem is DoodleElem)
                {
                    int myIndex = ((DoodleElem)elem).DoodleIndex;
                    if (myIndex <= 24)
                    {
                        indicesUsed[myIndex - 1] = true;
                    }
                }
            }
            // isAllUsed stays true only if every one of the 24 slots was marked.
            bool isAllUsed = true;
            for (int i = 0; i < indicesUsed.Length; ++i)
            {
                if (!indicesUsed[i])
                {
                    isAllUsed = false;
                    break;
                }
            }

            // The save game is queued for writing only when the achievement call returns true.
            if (isAllUsed && mMyGame.SaveGame.achievementUnlocked(Achievement.CREATE_WITH_ALL_ELEMENTS, 1))
            {
                mMyGame.SaveWorker.addSaveClient(mMyGame.SaveGame);
            }
        }
    }
}
