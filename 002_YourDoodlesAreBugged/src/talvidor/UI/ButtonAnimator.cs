using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameLib;
using GameLib.Animation;
using GameLib.Input;
using GameLib.UI;

namespace talvidor.UI
{
    /// <summary>
    /// Drives one mouse-over target, which pulses in scale and fades to the emphasis color, and one
    /// mouse-out target, which fades back to its button color.
    /// </summary>
    public class ButtonAnimator
    {
        private const float BUTTON_COLOR_FADE_SPEED = 0.25f;

        // animations for currently expanded and recolored buttons
        protected UniformScaleAnimation mMouseOverAnimation; 
        protected UniformScaleAnimationTarget mMouseOverAnimationTarget;

        protected ColorAnimation mMouseOverColorAnimation;
        protected ColorAnimationTarget mMouseOverColorAnimationTarget;

        protected ColorAnimation mMouseOutColorAnimation;
        protected ColorAnimationTarget mMouseOutColorAnimationTarget;

        //-----------------------------------------------------------------
        public ButtonAnimator()
        {
            mMouseOverAnimation = new UniformScaleAnimation();
            mMouseOverColorAnimation = new ColorAnimation();
            mMouseOutColorAnimation = new ColorAnimation();
        }

        //-----------------------------------------------------------------
        public void update(float elapsedSeconds)
        {
            // update separate because background and text scale may differ
            mMouseOutColorAnimation.update(elapsedSeconds);
            mMouseOverColorAnimation.update(elapsedSeconds);
            mMouseOverAnimation.update(elapsedSeconds);
        }

        //-----------------------------------------------------------------
        public void setMouseOverAnimationTarget(LiceGameClickableTextElem target)
        {
            // reset all elements to their original size and position
            if (mMouseOverAnimationTarget != null)
            {
                mMouseOverAnimationTarget.Scale = 1;
                mMouseOverAnimation.stop();
            }

            mMouseOverAnimationTarget = target;
            
            // fit selected elements inside their background while growing
            if (mMouseOverAnimationTarget != null)
            {
                TextElem te = target;
                float textWidth = te.Font.Asset.MeasureString(te.Text).X * te.FontScale;
                // Widens the text by 15 units. Example: text 100 wide gives scaleX 1.15. Loop
                // keeps it pulsing between 1 and this scale.
                float scaleX = (textWidth + 15) / textWidth;
                float scaleY = 1; // don't intentionally expand vertically
                mMouseOverAnimation.scale(target, 0.5f, 1, 1, scaleX, scaleY);
                mMouseOverAnimation.Loop = true;
            }
        }

        //-----------------------------------------------------------------
        /// <summary>
        /// Makes the mouse over button (even during a mouse out transition) fade to the emphasized color.
        /// </summary>
        public void setMouseOverColorAnimationTarget(LiceGameClickableTextElem elem)
        {
            // something already fading out? If that is the same element that is being mouse-overed, just abort
            // the fadeout, so it immediately switches over to fadein
            if (mMouseOutColorAnimation.isRunning() && mMouseOutColorAnimationTarget == elem.Background)
            {
                // Restores the button color before stopping, so the element is not left at a
                // half-faded color. Backgrounds must be ButtonBackground, or the cast throws.
                mMouseOutColorAnimationTarget.Color = ((ButtonBackground)mMouseOutColorAnimationTarget).ButtonColor;
                mMouseOutColorAnimation.stop();
            }

            // cancel color for the previous target, so the transition immediately switches to the new element's target
            if (mMouseOverColorAnimation.isRunning())
            {
                mMouseOverColorAnimationTarget.Color = ((ButtonBackground)mMouseOverColorAnimationTarget).ButtonColor;
                mMouseOverColorAnimation.stop();
            }

            mMouseOverColorAnimationTarget = elem.Background;

            if (mMouseOverColorAnimationTarget != null)
            {
                // Starts from the current color, which may be mid-fade, whereas the mouse-out fade
                // always starts from the emphasis color.
                mMouseOverColorAnimation.changeColor(mMouseOverColorAnimationTarget, BUTTON_COLOR_FADE_SPEED, 1,
                    elem.Background.Color, LiceGame.EMPHASIS_COLOR);
            }
        }

        //-----------------------------------------------------------------
        public void setMouseOutColorAnimationTarget(LiceGameClickableTextElem elem)
        {
            // something already fading in? If that is the same element that is being mouse-outed, just abort
            // the fadein, so it immediately switches to fadeout without opacity flicker
            if (mMouseOverColorAnimation.isRunning() && mMouseOverColorAnimationTarget == elem.Background) 
            {
                mMouseOverColorAnimationTarget.Color = ((ButtonBackground)mMouseOverColorAnimationTarget).ButtonColor;
                mMouseOverColorAnimation.stop();
            }

            // cancel ongoing fadout, e.g. for the previous target, so the transition immediately switches 
            // to the new element's target
            if (mMouseOutColorAnimation.isRunning())
            {
                mMouseOutColorAnimationTarget.Color = ((ButtonBackground)mMouseOutColorAnimationTarget).ButtonColor;
                mMouseOutColorAnimation.stop();
            }

            mMouseOutColorAnimationTarget = elem.Background;

            if (mMouseOutColorAnimationTarget != null)
            {
                mMouseOutColorAnimation.changeColor(mMouseOutColorAnimationTarget, BUTTON_COLOR_FADE_SPEED, 1, 
                    LiceGame.EMPHASIS_COLOR, ((ButtonBackground)mMouseOutColorAnimationTarget).ButtonColor);
            }
        }

        //-----------------------------------------------------------------
        public void stopMouseOutColorAnimation()
        {
            mMouseOutColorAnimation.stop();
        }
    }
}
