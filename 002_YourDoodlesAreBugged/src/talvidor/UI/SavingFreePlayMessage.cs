/*
 * Shows a saving notice that stays up until the game's save worker stops saving, then selects
 * choice 0 on its own. The constructor removes the message's last line, recomputes the layout and
 * makes the new last text pulse in a loop.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameLib.Input;
using GameLib.Animation.Predef;

namespace talvidor.UI
{
    public class SavingFreePlayMessage : Message
    {
        private bool mWaitForSaveComplete;

        public SavingFreePlayMessage(bool endInDimState, bool fadeOutDoodle, bool saveForGameExit, LiceGame myGame, ChoiceProcessorDelegate choiceProcessor) :
            base(talvidor.Properties.Resources.savingFreePlay_msg, true, myGame, choiceProcessor)
        {
            mWaitForSaveComplete = true;
            mEndInDimState = endInDimState;
            mFadeOutDoodle = fadeOutDoodle;

            // The line is deleted before the layout is recomputed, so the bounds fit the remaining
            // lines and the blink targets the text that is now last.
            mLines.deleteLastLine();
            calcBoundsAndPositions();
            UniformScaleLoop blink = new UniformScaleLoop(mLines.getLastLine().getLastText(), 1, 0.9f, 1, 0.75f);
            blink.Loop = true;
            addAnimation(blink, true);

            if (saveForGameExit)
            {
                mSelectSoundName = null;
            } 
        }
        public override void update(KeyboardState keyboard, MouseState mouse, float elapsedSeconds)
        {
            base.update(keyboard, mouse, elapsedSeconds);
            // The save worker is polled only while neither the show nor the hide animation is
            // running.
            if (!mShowAnimation.isRunning() && !mHideAnimation.isRunning())
            {
                if (mWaitForSaveComplete && !mMyGame.SaveWorker.isSavingActive())
                {
                    // The flag is cleared first, so the choice is selected only once even though
                    // update keeps being called.
                    mWaitForSaveComplete = false;
                    choiceSelected(0, true);
                }
            }
        }
    }
}
