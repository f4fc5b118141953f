/*
 * Animates one rotation axis of a 3D target through a chain of keyframes. init clears old
 * keyframes and sets the starting angle, addRotateBy appends keyframes, and start begins playback;
 * rotateBy runs all three in that order. The base class moves mCurrentFrame forward, and each
 * frame interpolates linearly from the previous keyframe's angle to the current one.
 */
using System;
using System.Collections.Generic;

namespace GameLib.Animation {
    public class RotateAnimation3D : AnimationBase {
        public enum Axis {
            X = 0,
            Y = 1,
            Z = 2
        }
        protected RotateAnimationTarget3D mTarget;
        private Axis mAxis;
        private List<float> mRotations;
        private float mInitialRotation;
        private float mBeginRotation;
        private float mEndRotation;

        public RotateAnimation3D(Axis axis) {
            this.mAxis = axis;
            this.mRotations = new List<float>();
        }

        public void rotateBy(RotateAnimationTarget3D target, float duration, float animFactor, float initialRotation, params float[] rotations) {
            init(target, initialRotation);
            addRotateBy(duration, animFactor, rotations);
            start();
        }

        public void init(RotateAnimationTarget3D target, float initialRotation) {
            this.mRotations.Clear();
            this.mTarget = target;
            this.mInitialRotation = initialRotation;
            this.resetKeyFrames();
        }

        public override void start() {
            base.start();
            mBeginRotation = mInitialRotation;
            mTarget.setRotation(mAxis, mInitialRotation);
            // Reads the keyframe at mCurrentFrame, so at least one rotation must have been added
            // before start is called.
            mEndRotation = mRotations[mCurrentFrame];
        }

        protected override void nextFrame() {
            base.nextFrame();
            mBeginRotation = mEndRotation;
            // After the last keyframe, mEndRotation keeps its value, so begin and end are equal
            // and the target holds its final angle.
            if (mCurrentFrame < mRotations.Count) {
                mEndRotation = mRotations[mCurrentFrame];
            }
        }

        protected override void updateAnimation(float totalProgress, float frameProgress) {
            mTarget.setRotation(mAxis, mBeginRotation + (mEndRotation - mBeginRotation) * frameProgress);
        }

        public void addRotateBy(float duration, float animFactor, params float[] rotations) {
            foreach (float rot in rotations) {
                this.addKeyFrame(duration, animFactor);
                // Rotations are relative and add up: with initial rotation 0 and rotations 90, 90,
                // the stored keyframe angles are 90 and 180.
                float begin = (this.mRotations.Count == 0 ? this.mInitialRotation : this.mRotations[this.mRotations.Count - 1]);
                this.mRotations.Add(begin + rot);
            }
        }
    }
}
