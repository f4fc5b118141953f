/*
 * Drives a timeline of keyframes for subclasses that apply a value to some target. Each keyframe
 * holds its duration and an easing exponent, and addKeyFrame appends one and rescales every
 * frame's share of the total duration. start resets all frames and rewinds to the first. update
 * feeds elapsed time to the current frame, reports overall and per-frame progress to the subclass
 * through updateAnimation, and carries leftover time into the following frames. At the end the
 * animation either stops or restarts when looping, and the end delegate is called.
 */
using System;
using System.Collections.Generic;

namespace GameLib.Animation {
    public abstract class AnimationBase : IAnimation {
        protected class KeyFrame {
            public float mProgress;
            public float mFractionOfTotalDuration;
            public float mDuration;
            private float mAnimFactor;
            private float mRemainingTime;

            public KeyFrame(float duration, float animFactor) {
                this.mDuration = duration;
                this.mAnimFactor = animFactor;
            }

            /// Updates the keyframe information and returns the remaining elapsed seconds.
            public float update(float elapsedSeconds) {
                mRemainingTime -= elapsedSeconds;
                // Overshoot: with 0.1 s remaining and 0.3 s elapsed, progress is clamped to 1 and
                // 0.2 s is returned for the next frame.
                if (mRemainingTime <= 0) {
                    mProgress = 1;
                    return -mRemainingTime;
                }

                // Linear fraction, then eased: a 2 s frame with 1.5 s remaining gives 0.25, and an
                // anim factor of 2 turns that into 0.0625. Factors above 1 start slow, and factors
                // below 1 start fast.
                mProgress = (mDuration - mRemainingTime) / mDuration;

                if (mAnimFactor != 1) {
                    mProgress = (float)Math.Pow(mProgress, mAnimFactor);
                }

                return 0;
            }

            public void reset() {
                mProgress = 0;
                mRemainingTime = mDuration;
            }
        }


        protected bool mRunning = false;
        protected int mCurrentFrame = 0;
        protected List<KeyFrame> mKeyFrames;

        /// <summary>
        /// Sum of the duration fractions of all frames already finished in this run.
        /// </summary>
        private float mProgressForPreviousFrames;
        private float mDuration = 0;
        private bool mLoop = false;
        private AnimationEndDelegate mAnimationEndDelegate;


        public float Duration {
            get { return this.mDuration; }
        }

        public bool Loop {
            set { this.mLoop = value; }
        }

        // A delegate that will be called as soon as the animation ended
        // or it will be called with progress = 1 in case of a loop animation
        // and the animation was stopped
        public AnimationEndDelegate EndDelegate {
            get { return this.mAnimationEndDelegate; }
            set { this.mAnimationEndDelegate = value; }
        }

        public AnimationBase() {
            this.mKeyFrames = new List<KeyFrame>();
        }

        public virtual void update(float elapsedSeconds) {
            if (!mRunning) {
                return;
            }

            KeyFrame keyframe = mKeyFrames[mCurrentFrame];

            float remainingTime = keyframe.update(elapsedSeconds);

            // Example: frames of 1 s and 3 s have fractions 0.25 and 0.75, so halfway through the
            // second frame the total is 0.25 + 0.5 × 0.75 = 0.625.
            float totalProgress = mProgressForPreviousFrames + keyframe.mProgress * keyframe.mFractionOfTotalDuration;
            
            updateAnimation(totalProgress, keyframe.mProgress);

            // A frame advances only when time passes its end; landing exactly on the end returns
            // 0, so the frame advances on the next update.
            if (remainingTime > 0) {
                mProgressForPreviousFrames += keyframe.mFractionOfTotalDuration;
                nextFrame();
                if (mCurrentFrame == mKeyFrames.Count) {
                    if (!mLoop) {
                        mRunning = false;
                    }

                    // If not all KeyFrames were run until the end,
                    // the missing KeyFrames will be updated now
                    if (totalProgress < 1) {
                        updateAnimation(1, 1);
                    }

                    if (mLoop) {
                        // Restarting resets every frame, and the leftover time of this update is
                        // not applied to the new run.
                        start();
                    } else if (mAnimationEndDelegate != null) {
                        mAnimationEndDelegate(1);
                    }
                } else {
                    // Leftover time is applied to the next frame within the same call, so one
                    // large step can pass through several short frames.
                    update(remainingTime);
                }
            }
        }
        
        /// <summary>Returns the total progress</summary>
        public float getTotalProgress() {
            // After the last frame mCurrentFrame equals the frame count, so only the sum of
            // finished frames is returned.
            if (mCurrentFrame >= mKeyFrames.Count) {
                return mProgressForPreviousFrames;
            }
            KeyFrame keyframe = mKeyFrames[mCurrentFrame];
            return mProgressForPreviousFrames + keyframe.mProgress * keyframe.mFractionOfTotalDuration;
        }

        protected abstract void updateAnimation(float totalProgress, float frameProgress);

        protected virtual void nextFrame() {
            mCurrentFrame++;
        }

        protected void addKeyFrame(float duration, float animFactor) {
            mKeyFrames.Add(new KeyFrame(duration, animFactor));

            mDuration += duration;

            // Every fraction is recomputed because the total changed: adding 1 s and then 3 s
            // gives 1.0, then 0.25 and 0.75.
            foreach (KeyFrame keyframe in mKeyFrames) {
                keyframe.mFractionOfTotalDuration = keyframe.mDuration / mDuration;
            }
        }

        protected void resetKeyFrames() {
            mKeyFrames.Clear();
            // mCurrentFrame is not touched here; start rewinds it.
            mDuration = 0;
        }

        public virtual void start() {
            this.mRunning = true;
            this.mProgressForPreviousFrames = 0;

            foreach (KeyFrame keyframe in this.mKeyFrames) {
                keyframe.reset();
            }

            this.mCurrentFrame = 0;
        }

        /// <summary>
        /// Stops the animation. Call this method if you want to stop a loop animation too.
        /// </summary>
        /// <remarks>
        /// This will call the EndDelegate with the correct progress if it is not null.
        /// </remarks>
        public virtual void stop() {
            if (mRunning) {
                mRunning = false;

                if (mAnimationEndDelegate != null) {
                    KeyFrame keyframe = mKeyFrames[mCurrentFrame];
                    mAnimationEndDelegate(mProgressForPreviousFrames
                                          + keyframe.mProgress * keyframe.mFractionOfTotalDuration);
                }
            }
        }
        
        public bool isRunning() {
            return mRunning;
        }
    }
}
