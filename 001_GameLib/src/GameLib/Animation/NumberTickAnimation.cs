/*
 * Animates a whole-number value on a target through key values, one keyframe each, using the same
 * init, add and start order as the alpha animation. Instead of blending smoothly, updateAnimation
 * moves the number in discrete ticks of mStepDuration seconds. The shown value therefore jumps
 * step by step and lands exactly on each key value when its frame completes. Every frame uses anim
 * factor 1, so timing is linear.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace GameLib.Animation {
    public class NumberTickAnimation : AnimationBase {
        /// <summary>
        /// As a value, this repeats the previous key, so the number holds for that frame.
        /// </summary>
        public const long NO_NUMBER_CHANGE = long.MaxValue;
        public const float DEFAULT_STEP_DURATION = 0.1f; // In seconds

        private NumberTickAnimationTarget mTarget = null;
        private List<long> mNumberValues;
        private long mInitialValue;
        private long mBeginValue;
        private long mEndValue;
        private float mStepDuration;

        public NumberTickAnimation() : this(DEFAULT_STEP_DURATION) {
        }

        public NumberTickAnimation(float stepDuration) {
            mStepDuration = stepDuration;
            mNumberValues = new List<long>();
        }

        /// <summary>Starts a new movement of the object each time the animation is over</summary>
        public void changeValue(NumberTickAnimationTarget target, float duration,
                                    long initialValue, params long[] values) {
            init(target, initialValue);

            addValues(duration, values);

            start();
        }

        public void init(NumberTickAnimationTarget target, long initialValue) {
            mNumberValues.Clear();
            mTarget = target;
            mInitialValue = initialValue;

            resetKeyFrames();
        }

        public override void start() {
            base.start();

            this.mBeginValue = this.mInitialValue;
            this.mTarget.NumberValue = this.mBeginValue;
            // At least one value must be added before start, because the first key is read here.
            this.mEndValue = mNumberValues[this.mCurrentFrame];
        }

        protected override void nextFrame() {
            base.nextFrame();

            this.mBeginValue = this.mEndValue;

            if (mCurrentFrame < mNumberValues.Count) {
                this.mEndValue = mNumberValues[this.mCurrentFrame];
            }
        }

        protected override void updateAnimation(float totalProgress, float frameProgress) {
            // At a frame's end, including the base's final updateAnimation(1, 1), the exact key
            // value is written without a keyframe lookup.
            if (frameProgress == 1) {
                this.mTarget.NumberValue = this.mEndValue;
            } else {
                float duration = mKeyFrames[this.mCurrentFrame].mDuration;
                // Progress is floored to whole steps: a 1 s frame with 0.1 s steps at progress
                // 0.37 gives 3 steps, so 0.3. Going from 0 to 100, the target then shows 30.
                float progress = (float)((int)(frameProgress * duration / mStepDuration)) * mStepDuration / duration;

                this.mTarget.NumberValue = this.mBeginValue + (long)((this.mEndValue - this.mBeginValue) * progress);
            }
        }

        public void addValues(float duration, params long[] values) {
            foreach (long value in values) {
                this.addKeyFrame(duration, 1);
                if (value == NO_NUMBER_CHANGE) {
                    mNumberValues.Add(mNumberValues.Count == 0 ? mInitialValue : mNumberValues[mNumberValues.Count - 1]);
                } else {
                    mNumberValues.Add(value);
                }
            }
        }

        public void addChangeValueBy(float duration, params long[] values) {
            foreach (long value in values) {
                this.addKeyFrame(duration, 1);
                long previousValue = (mNumberValues.Count == 0 ? mInitialValue : mNumberValues[mNumberValues.Count - 1]);
                // Relative change: initial 10 with changes 5 and −3 stores 15 and 12.
                mNumberValues.Add(previousValue + value);
            }
        }
    }
}
