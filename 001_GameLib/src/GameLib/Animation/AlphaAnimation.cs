/*
 * Animates a target's Alpha through a list of key alpha values, one per keyframe registered with
 * AnimationBase. init clears the values and the keyframes, addAlphas or addChangeAlphaBy append
 * frames, and start writes the initial alpha to the target. On each base update, updateAnimation
 * blends linearly between the previous and the current key value, and nextFrame shifts that pair
 * forward. changeAlpha runs init, add and start in that order.
 */
using System;
using System.Collections.Generic;

namespace GameLib.Animation {
    public class AlphaAnimation : AnimationBase {
        /// <summary>
        /// Passing this as an alpha repeats the previous key value, so the frame holds the alpha
        /// steady for its duration.
        /// </summary>
        public const float NO_ALPHA_CHANGE = float.PositiveInfinity;

        protected AlphaAnimationTarget mTarget = null;
        protected float mInitialAlpha;
        private List<float> mAlphas;
        private float mBeginAlpha;
        private float mEndAlpha;
        
        public AlphaAnimation() {
            mAlphas = new List<float>();
        }

        /// <summary>Starts a new movement of the object each time the animation is over</summary>
        public void changeAlpha(AlphaAnimationTarget target, float duration, float animFactor,
                                float initialAlpha, params float[] alphas) {
            init(target, initialAlpha);

            addAlphas(duration, animFactor, alphas);

            start();
        }

        public void init(AlphaAnimationTarget target, float initialAlpha) {
            mAlphas.Clear();
            mTarget = target;
            mInitialAlpha = initialAlpha;

            resetKeyFrames();
        }

        public override void start() {
            base.start();

            this.mBeginAlpha = this.mInitialAlpha;
            this.mTarget.Alpha = this.mBeginAlpha;
            // start reads the first key value, so at least one alpha must have been added before
            // it runs.
            this.mEndAlpha = mAlphas[this.mCurrentFrame];
        }

        protected override void nextFrame() {
            base.nextFrame();

            this.mBeginAlpha = this.mEndAlpha;

            // After the last frame mCurrentFrame equals the value count, so the end alpha is left
            // unchanged.
            if (mCurrentFrame < mAlphas.Count) {
                this.mEndAlpha = mAlphas[this.mCurrentFrame];
            }
        }

        protected override void updateAnimation(float totalProgress, float frameProgress) {
            this.mTarget.Alpha = this.mBeginAlpha + (this.mEndAlpha - this.mBeginAlpha) * frameProgress;
        }

        public void addAlphas(float duration, float animFactor, params float[] alphas) {
            foreach (float alpha in alphas) {
                this.addKeyFrame(duration, animFactor);
                if (alpha == NO_ALPHA_CHANGE) {
                    mAlphas.Add(mAlphas.Count == 0 ? mInitialAlpha : mAlphas[mAlphas.Count - 1]);
                } else {
                    mAlphas.Add(alpha);
                }
            }
        }

        public void addChangeAlphaBy(float duration, float animFactor, params float[] alphas) {
            foreach (float alpha in alphas) {
                this.addKeyFrame(duration, animFactor);
                // Relative change: with initial alpha 0.2, adding 0.3 and then 0.3 stores 0.5 and
                // 0.8.
                float previousValue = (mAlphas.Count == 0 ? mInitialAlpha : mAlphas[mAlphas.Count - 1]);
                mAlphas.Add(previousValue + alpha);
            }
        }
    }
}
