// GameLib.Animation: animates a float from key value to key value and hands each step to a delegate.
using System;
using System.Collections.Generic;

namespace GameLib.Animation {
    public delegate void SetValueDelegate(float currentValue);

    public class GenericAnimation : AnimationBase {
        /// <summary>
        /// Receives every interpolated value; start calls it at once with the initial value, so
        /// init or change must set it before start.
        /// </summary>
        protected SetValueDelegate mTarget = null;
        protected float mInitialValue;
        private List<float> mValues;
        private float mBeginValue;
        private float mEndValue;

        public GenericAnimation() {
            mValues = new List<float>();
        }

        /// <summary>
        /// Replaces any earlier key values and key frames, adds the given ones and starts at once,
        /// so the target jumps to initialValue and then moves through the values in order.
        /// </summary>
        public void change(SetValueDelegate target, float duration, float animFactor,
                           float initialValue, params float[] values) {
            init(target, initialValue);

            add(duration, animFactor, values);

            start();
        }

        public void init(SetValueDelegate target, float initialValue) {
            mValues.Clear();
            mTarget = target;
            mInitialValue = initialValue;

            resetKeyFrames();
        }

        public override void start() {
            base.start();

            // Each run starts from mInitialValue, not from wherever the target was left; mValues
            // is indexed here, so at least one value must have been added first.
            this.mBeginValue = this.mInitialValue;
            this.mTarget(this.mBeginValue);
            this.mEndValue = mValues[this.mCurrentFrame];
        }

        protected override void nextFrame() {
            base.nextFrame();

            // The value just reached becomes the next frame's start; past the last key value
            // mEndValue is left as it is, so the target stays at the last value.
            this.mBeginValue = this.mEndValue;

            if (mCurrentFrame < mValues.Count) {
                this.mEndValue = mValues[this.mCurrentFrame];
            }
        }

        protected override void updateAnimation(float totalProgress, float frameProgress) {
            // Linear step within the current frame, e.g. from 2 to 10 at frameProgress 0.25 gives
            // 2 + 8 * 0.25 = 4.
            this.mTarget(this.mBeginValue + (this.mEndValue - this.mBeginValue) * frameProgress);
        }

        public void add(float duration, float animFactor, params float[] values) {
            // Values are absolute, one key frame each with the same duration and animFactor:
            // add(0.5f, 1f, 0f, 1f) makes two frames of 0.5, the first to 0, the second to 1.
            foreach (float value in values) {
                this.addKeyFrame(duration, animFactor);
                mValues.Add(value);
            }
        }
    }
}
