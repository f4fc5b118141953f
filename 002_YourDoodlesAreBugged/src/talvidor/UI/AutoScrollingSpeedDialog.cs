/*
 * Lets the player step an auto-scroll speed index through 0 to MAX_SPEED_INDEX and applies it when
 * the dialog closes. The index is read from local save data and changed only inside the dialog by
 * speedDown and speedUp. Each change swaps the shown label for the resource string keyed by the
 * index. OK, Enter and Escape all close through choiceSelected(0, true). processChoice then pushes
 * the index to Doodle and Studio and queues the save data, but only if the index differs from the
 * saved one.
 */
using System;
using GameLib;
using GameLib.Input;
using GameLib.IO;
using GameLib.UI;
using talvidor.Properties;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace talvidor.UI
{
    public class AutoScrollingSpeedDialog : LiceGameDialog
    {
        public const int MAX_SPEED_INDEX = 3;

        #region Member Variables

        /// <summary>
        /// Working copy of the speed index; the save data is untouched until processChoice. The
        /// saved value is taken without a range check, and the step methods only stop it at 0 and
        /// MAX_SPEED_INDEX as they move it.
        /// </summary>
        private int mAutoScrollSpeed;

        private KeyControl mEnterKey = KeyControl.getControl(Keys.Enter);
        private KeyControl mEscKey = KeyControl.getControl(Keys.Escape);

        private TextElem mSpeedElem;

        #endregion

        #region Construction

        public AutoScrollingSpeedDialog(LiceGame myGame)
            : base(25, true, myGame, null)
        {
            mEndInDimState = true;

            //add main text
            mLines.setTextAttributes(mMyGame.StandardFont, LiceGame.EMPHASIS_COLOR);
            mLines.addText(Resources.autoScrollingSpeedDialog_title);

            mLines.addVertPadding(20);

            mAutoScrollSpeed = mMyGame.LocalSaveData.AutoScrollSpeed;
            mLines.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR);
            mLines.addText(Resources.autoScrollingSpeedDialog_msg_speed + ": ");
            // The label is looked up by key name, so index 2 reads the resource
            // "autoScrollingSpeedDialog_msg_speed2". ResourceManager.GetString returns null for a
            // key that does not exist.
            mSpeedElem = mLines.addText(
                Resources.ResourceManager.GetString("autoScrollingSpeedDialog_msg_speed" + mAutoScrollSpeed, Resources.Culture));

            mLines.addVertPadding(20);

            // All three buttons share the width of the wider of the down and up labels, measured
            // at the font's unscaled size.
            int buttonWidth = (int)Math.Max(
                mMyGame.StandardFont.Asset.MeasureString(Resources.autoScrollingSpeedDialog_msg_down).X,
                mMyGame.StandardFont.Asset.MeasureString(Resources.autoScrollingSpeedDialog_msg_up).X);

            addButton(Resources.autoScrollingSpeedDialog_msg_down, 0.75f, MAIN_BUTTON_COLOR, buttonWidth, speedDown);
            mLines.addHorzPadding(5);
            addButton(Resources.autoScrollingSpeedDialog_msg_up, 0.75f, MAIN_BUTTON_COLOR, buttonWidth, speedUp);
            mLines.addHorzPadding(40);
            addButton(Resources.msg_ok, 0.75f, CLOSE_BUTTON_COLOR, buttonWidth, closeDialog);

            base.calcBoundsAndPositions();
        }

        #endregion

        #region Updating

        public override void update(KeyboardState keyboard, MouseState mouse, float elapsedSeconds)
        {
            base.update(keyboard, mouse, elapsedSeconds);

            //don't allow selection while showing or hiding
            if (mShowAnimation.isRunning() || mHideAnimation.isRunning())
                return;

            // Enter and Escape close through the same path as OK, so keyboard closing also applies
            // a changed speed.
            if (mEscKey.isTriggered(keyboard, elapsedSeconds) || mEnterKey.isTriggered(keyboard, elapsedSeconds))
            {
                closeDialog();
            }
        }

        public void closeDialog()
        {
            choiceSelected(0, true);
        }

        public void speedDown()
        {
            if (mAutoScrollSpeed > 0)
            {
                mAutoScrollSpeed--;
                mSpeedElem.Text =
                    Resources.ResourceManager.GetString("autoScrollingSpeedDialog_msg_speed" + mAutoScrollSpeed, Resources.Culture);
            }
            // Turns AllowClicks back on so the dialog keeps taking clicks after this button,
            // whether or not the index moved.
            mClickableElems.AllowClicks = true;
        }

        public void speedUp()
        {
            if (mAutoScrollSpeed < MAX_SPEED_INDEX)
            {
                mAutoScrollSpeed++;
                mSpeedElem.Text =
                    Resources.ResourceManager.GetString("autoScrollingSpeedDialog_msg_speed" + mAutoScrollSpeed, Resources.Culture);
            }
            mClickableElems.AllowClicks = true;
        }

        protected override void processChoice()
        {
            LocalSaveData saveData = mMyGame.LocalSaveData;
            // Only a changed index is applied and saved. For example, saved 1, then down and up
            // again ends at 1 and queues no save.
            if (mAutoScrollSpeed != saveData.AutoScrollSpeed)
            {
                mMyGame.Doodle.setAutoScrollSpeed(mAutoScrollSpeed);
                mMyGame.Studio.setAutoScrollSpeed(mAutoScrollSpeed);
                saveData.AutoScrollSpeed = mAutoScrollSpeed;
                mMyGame.SaveWorker.addSaveClient(saveData);
            }
        }
        #endregion
    }
}
