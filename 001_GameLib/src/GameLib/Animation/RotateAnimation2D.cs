// GameLib.Animation: rotates a 2D target by relative steps (RotateAnimation3D without the axis).
using System;
using System.Collections.Generic;

namespace GameLib.Animation {
    public class RotateAnimation2D : AnimationBase {
        protected RotateAnimationTarget2D mTarget;
        /// <summary>
        /// Absolute end rotations, one per key frame, built by addRotateBy from relative steps.
        /// </summary>
        private List<float> mRotations;
        private float mInitialRotation;
        private float mBeginRotation;
        private float mEndRotation;

        public RotateAnimation2D() {
            this.mRotations = new List<float>();
        }

        public void rotateBy(RotateAnimationTarget2D target, float duration, float animFactor, float initialRotation, params float[] rotations) {
            init(target, initialRotation);
            addRotateBy(duration, animFactor, rotations);
            start();
        }

        /// <summary>
        /// Clears both the rotations and the key frames so they stay paired; call it before
        /// addRotateBy, which reads mInitialRotation for its first step.
        /// </summary>
        public void init(RotateAnimationTarget2D target, float initialRotation) {
            this.mRotations.Clear();
            this.mTarget = target;
            this.mInitialRotation = initialRotation;
            this.resetKeyFrames();
        }

        public override void start() {
            base.start();
            mBeginRotation = mInitialRotation;
            // The target is set to the initial rotation right away, before any update.
            mTarget.Rotation = mInitialRotation;
            mEndRotation = mRotations[mCurrentFrame];
        }

        protected override void nextFrame() {
            base.nextFrame();
            // The rotation reached becomes the next frame's start; after the last key frame the
            // end rotation stays, leaving the target at the final angle.
            mBeginRotation = mEndRotation;
            if (mCurrentFrame < mRotations.Count) {
                mEndRotation = mRotations[mCurrentFrame];
            }
        }

        protected override void updateAnimation(float totalProgress, float frameProgress) {
            mTarget.Rotation = mBeginRotation + (mEndRotation - mBeginRotation) * frameProgress;
        }

        public void addRotateBy(float duration, float animFactor, params float[] rotations) {
            foreach (float rot in rotations) {
                this.addKeyFrame(duration, animFactor);
                // Each step adds to the previous end rotation, not to the initial one: initial 0
                // and steps 90, 90 store 90 and 180.
                float begin = (this.mRotations.Count == 0 ? this.mInitialRotation : this.mRotations[this.mRotations.Count - 1]);
                this.mRotations.Add(begin + rot);
            }
        }
    }
}
