/*
 * Lets the player pick English or German. Both buttons change the game language at once and, like
 * Esc, close with choice 0, leaving the caller's choiceProcessor to react. When opened at game
 * start, the dialog skips its animations and appears at full opacity.
 */
using Microsoft.Xna.Framework.Input;
using GameLib.Input;
using Microsoft.Xna.Framework;
using GameLib.UI;

namespace talvidor.UI
{
    public class LanguageDialog : LiceGameDialog
    {
        private bool mIsGameStart;
        private KeyControl mEscKey = KeyControl.getControl(Keys.Escape);

        public LanguageDialog(LiceGame myGame, bool isGameStart, ChoiceProcessorDelegate choiceProcessor)
            : base(25, true, myGame, choiceProcessor)
        {
            mEndInDimState = true;

            mIsGameStart = isGameStart;
            if (mIsGameStart)
            {
                // Start-up case: animations are cleared here, and the fade-in is skipped in
                // showDialog.
                clearAnimations();
            }

            mLines.setTextAttributes(mMyGame.StandardFont, LiceGame.EMPHASIS_COLOR);
            mLines.addText(Properties.Resources.languageDialog_title);

            mLines.addVertPadding(20);

            int maxNumWidth = getMaxWidth(
                0.75f,
                Properties.Resources.languageDialog_msg_english,
                Properties.Resources.languageDialog_msg_german);

            addButton(
                Properties.Resources.languageDialog_msg_english,
                0.75f,
                MAIN_BUTTON_COLOR,
                maxNumWidth,
                english);

            // Horizontal padding puts the two buttons side by side rather than stacked.
            mLines.addHorzPadding(10);

            addButton(
                Properties.Resources.languageDialog_msg_german,
                0.75f,
                MAIN_BUTTON_COLOR,
                maxNumWidth,
                german);

            calcBoundsAndPositions();
        }

        public override void update(KeyboardState keyboard, MouseState mouse, float elapsedSeconds)
        {
            base.update(keyboard, mouse, elapsedSeconds);

            // Esc is checked on every update, including while animations run.
            if (mEscKey.isTriggered(keyboard, elapsedSeconds))
            {
                closeDialog();
            }
        }

        public override void showDialog()
        {
            base.showDialog();

            if (mIsGameStart)
            {
                Alpha = 1.0f; //Skip the fade-in
            }
        }

        public void closeDialog()
        {
            choiceSelected(0);
        }

        public void english()
        {
            // The language changes before the choice is reported, so the caller sees the new
            // language already set.
            mMyGame.changeLanguage(Language.ENGLISH);
            choiceSelected(0);
        }

        public void german()
        {
            mMyGame.changeLanguage(Language.GERMAN);
            choiceSelected(0);
        }
    }
}
