/*
 * Builds a two-button dialog: the title in emphasis color, an optional paragraph wrapped at 600
 * units, then Yes and No buttons of equal width. Once the show and hide animations are idle,
 * Escape acts as No. Choosing Yes first copies the per-yes dim and doodle-fade flags into the base
 * state, then reports the choice; No reports without touching them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using GameLib.Input;
using GameLib.UI;

namespace talvidor.UI
{
    public class LiceGameYesNoDialog : LiceGameDialog
    {
        public enum Choice {YES, NO };
        
        public LiceGameYesNoDialog(string title, string additionalText, string yesChoice, string noChoice,
            bool endInDimStateOnYes, bool fadeDoodleOnYes,
            LiceGame myGame, ChoiceProcessorDelegate choiceDelegate) 
            : base(25, true, myGame, choiceDelegate)
        {
            mEndInDimStateOnYes = endInDimStateOnYes;
            mFadeDoodleOnYes = fadeDoodleOnYes;

            mLines.setTextAttributes(myGame.StandardFont, LiceGame.EMPHASIS_COLOR);
            mLines.addText(title);

            if (additionalText != null)
            {
                mLines.addBreak();
                mLines.setTextAttributes(myGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR);
                mLines.addParagraph(600f, additionalText);
            }

            // buttons
            mLines.addVertPadding(30f);
            // Both buttons use the wider label's width so they come out the same size.
            int maxTextWidth = getMaxWidth(0.75f, new string[] { yesChoice, noChoice });

            addButton(yesChoice, 0.75f, MAIN_BUTTON_COLOR, maxTextWidth, yesSelected);
            mLines.addVertPadding(5f);
            addButton(noChoice, 0.75f, MAIN_BUTTON_COLOR, maxTextWidth, noSelected);

            // The short constructor overwrites this, and yesSelected may replace it with
            // mEndInDimStateOnYes.
            mEndInDimState = true;

            base.calcBoundsAndPositions();

        }
        public LiceGameYesNoDialog(string title, string additionalText, string yesChoice, string noChoice,
            LiceGame myGame, ChoiceProcessorDelegate choiceDelegate)
            : this(title, additionalText, yesChoice, noChoice, false, false, myGame, choiceDelegate)
        {
            // Runs after the chained constructor, overriding the true set there, so this form
            // never dims at start or end.
            mStartInDimState = mEndInDimState = false;
        }

        public override void update(KeyboardState keyboard, MouseState mouse, float elapsedSeconds)
        {
            // animations have some time to go first
            base.update(keyboard, mouse, elapsedSeconds);
            // Input is skipped during either animation, so Escape pressed while the dialog appears
            // or closes does not count as No.
            if (mShowAnimation.isRunning() || mHideAnimation.isRunning())
            {
                return;
            }

            if (mEscKey.isTriggered(keyboard, elapsedSeconds))
            {
                noSelected();
            }
        }

        private void yesSelected()
        {
            mEndInDimState = mEndInDimStateOnYes;
            mFadeOutDoodle = mFadeDoodleOnYes;
            choiceSelected((int)Choice.YES, true);
        }
        private void noSelected()
        {
            // No keeps whatever mEndInDimState was set at construction.
            choiceSelected((int)Choice.NO, true);
        }

        private bool mEndInDimStateOnYes;
        private KeyControl mEscKey = KeyControl.getControl(Keys.Escape);
        private bool mFadeDoodleOnYes;
    }
}
