/*
 * Builds one of two Facebook dialogs, chosen by Type. The enable layout has proceed and cancel
 * buttons. The disable layout shows the saved user name and offers stop, switch account or keep
 * using. Buttons report a number through choiceSelected for the choiceProcessor given to the base
 * constructor: 0 cancels, 1 enables or disables, and 2 changes account. Esc maps to 0.
 */
using Microsoft.Xna.Framework.Input;
using GameLib.Input;
using Microsoft.Xna.Framework;
using GameLib.UI;

namespace talvidor.UI
{
    public class FacebookEnableDialog : LiceGameDialog
    {
        public enum Type
        {
            ENABLE,
            DISABLE
        }

        private KeyControl mEscKey = KeyControl.getControl(Keys.Escape);

        public FacebookEnableDialog(Type type, LiceGame myGame, ChoiceProcessorDelegate choiceProcessor)
            : base(25, true, myGame, choiceProcessor)
        {
            mEndInDimState = true;

            mLines.setTextAttributes(myGame.StandardFont, LiceGame.EMPHASIS_COLOR);

            if (type == Type.ENABLE)
            {
                mLines.addText(Properties.Resources.facebookEnableDialog_title_enable);

                mLines.addVertPadding(20);

                mLines.setTextAttributes(myGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR, Align.LEFT);
                // The message wraps as a left-aligned paragraph 800 wide.
                mLines.addParagraph(800, Properties.Resources.facebookEnableDialog_msg_enable);

                mLines.addVertPadding(30);

                // One width, taken from both labels at 0.75 scale, goes to each button, so they
                // line up.
                int maxNumWidth = getMaxWidth(0.75f,
                    Properties.Resources.facebookEnableDialog_msg_proceedToFacebook,
                    Properties.Resources.msg_cancel);

                // Drops the LEFT alignment set for the paragraph before the buttons are added.
                mLines.setTextAttributes(myGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR);

                addButton(Properties.Resources.facebookEnableDialog_msg_proceedToFacebook, 0.75f,
                    MAIN_BUTTON_COLOR, maxNumWidth, enableDisableSelected);

                mLines.addVertPadding(5);

                addButton(Properties.Resources.msg_cancel, 0.75f, MAIN_BUTTON_COLOR, maxNumWidth,
                    cancelSelected);
            }
            else
            {
                mLines.addText(Properties.Resources.facebookEnableDialog_title_disable);

                mLines.addVertPadding(20);

                mLines.setTextAttributes(myGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR, Align.LEFT);
                mLines.addParagraph(800, Properties.Resources.facebookEnableDialog_msg_currentFacebookAccount);

                mLines.addBreak();
                // The stored user name is shown on its own line in the emphasis colour.
                mLines.setTextAttributes(myGame.StandardFont, 0.75f, LiceGame.EMPHASIS_COLOR);
                mLines.addText(mMyGame.SaveGame.FacebookUserName);

                mLines.addVertPadding(30);

                int maxNumWidth = getMaxWidth(0.75f,
                    Properties.Resources.facebookEnableDialog_msg_stopUsingFacebook,
                    Properties.Resources.facebookEnableDialog_msg_useDifferentFacebookAccount,
                    Properties.Resources.facebookEnableDialog_msg_continueUsingFacebook);

                addButton(Properties.Resources.facebookEnableDialog_msg_stopUsingFacebook, 0.75f,
                    MAIN_BUTTON_COLOR, maxNumWidth, enableDisableSelected);

                mLines.addVertPadding(5);

                addButton(Properties.Resources.facebookEnableDialog_msg_useDifferentFacebookAccount,
                    0.75f, MAIN_BUTTON_COLOR, maxNumWidth, changeAccountSelected);

                mLines.addVertPadding(5);

                addButton(Properties.Resources.facebookEnableDialog_msg_continueUsingFacebook, 0.75f,
                    MAIN_BUTTON_COLOR, maxNumWidth, cancelSelected);

            }

            calcBoundsAndPositions();
        }

        public override void update(KeyboardState keyboard, MouseState mouse, float elapsedSeconds)
        {
            base.update(keyboard, mouse, elapsedSeconds);

            // Esc is ignored while the show or hide animation is running; otherwise it acts like
            // the cancel or continue button.
            if (mShowAnimation.isRunning() || mHideAnimation.isRunning()) { return; }

            if (mEscKey.isTriggered(keyboard, elapsedSeconds))
            {
                cancelSelected();
            }
        }

        /// <summary>
        /// Shared by the enable and stop-using buttons; the caller's Type tells which one choice 1
        /// means.
        /// </summary>
        private void enableDisableSelected()
        {
            choiceSelected(1);
        }

        /// <summary>
        /// Only the disable layout has a button for this.
        /// </summary>
        private void changeAccountSelected()
        {
            choiceSelected(2);
        }

        private void cancelSelected()
        {
            choiceSelected(0);
        }
    }
}
