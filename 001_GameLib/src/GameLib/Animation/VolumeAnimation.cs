/*
 * Linearly interpolates an audio category's volume through a chain of key frames. Each key frame
 * runs from the previous end volume to its own target volume. After init, volumes are added as
 * absolute values with addVolumes or as offsets with addChangeVolumeBy, and then start runs the
 * chain from mInitialVolume.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;

namespace GameLib.Animation
{
    /// <summary>
    /// Provids smooth interpolation of volumes over time. To get properly timed
    /// changes, multiple volumes and different durations may be configured which
    /// will run in a sequence.
    /// </summary>
    public class VolumeAnimation : AnimationBase
    {
        /// <summary>
        /// Passing this value to addVolumes repeats the previous target volume, which holds the
        /// volume steady for that key frame.
        /// </summary>
        public const float NO_VOLUME_CHANGE = float.PositiveInfinity;

        protected AudioCategory mTarget;
        private List<float> mVolumes;

        protected float mInitialVolume;
        private float mBeginVolume;
        private float mEndVolume;
        protected float mCurrentVolume;

        public float CurrentVolume
        {
            get { return mCurrentVolume; }
        }

        public VolumeAnimation()
        {
            mVolumes = new List<float>();
        }

        public void changeVolume(AudioCategory target, float duration, float animFactor, float initialVolume, params float[] volumes)
        {
            init(target, initialVolume);
            addVolumes(duration, animFactor, volumes);
            start();
        }

        public void init(AudioCategory target, float initialVolume)
        {
            mVolumes.Clear();
            mTarget = target;
            mInitialVolume = initialVolume;
            mCurrentVolume = initialVolume;
            resetKeyFrames();
        }
        
        public override void start()
        {
            base.start();
            // Every run starts from mInitialVolume, not from wherever an earlier run stopped.
            mBeginVolume = mInitialVolume;
            mTarget.SetVolume(mBeginVolume);
            mCurrentVolume = mBeginVolume;
            // Reads the first target volume, so at least one volume must be added before start is
            // called.
            mEndVolume = mVolumes[mCurrentFrame];
        }

        protected override void nextFrame()
        {
            base.nextFrame();
            // The new segment begins where the old one ended, which keeps the volume continuous
            // across key frames.
            mBeginVolume = mEndVolume;
            if (mCurrentFrame < mVolumes.Count)
            {
                mEndVolume = mVolumes[mCurrentFrame];
            }
        }

        protected override void updateAnimation(float totalProgress, float frameProgress)
        {
            // For example, begin 1, end 0 and frameProgress 0.25 give a volume of 0.75.
            mCurrentVolume = mBeginVolume + (mEndVolume - mBeginVolume) * frameProgress;
            mTarget.SetVolume(mCurrentVolume);
        }

        public void addVolumes(float duration, float animFactor, params float[] volumes)
        {
            foreach (float num in volumes)
            {
                addKeyFrame(duration, animFactor);
                if (num == NO_VOLUME_CHANGE)
                {
                    // With no earlier volume in the list, the hold value falls back to
                    // mInitialVolume.
                    mVolumes.Add(mVolumes.Count == 0 ? mInitialVolume : mVolumes[mVolumes.Count - 1]);
                }
                else
                {
                    mVolumes.Add(num);
                }
            }
        }

        public void addChangeVolumeBy(float duration, float animFactor, params float[] volumes)
        {
            foreach (float num in volumes)
            {
                addKeyFrame(duration, animFactor);
                // Offsets add up: starting from 0.5, the deltas 0.2 and -0.4 produce the targets
                // 0.7 and 0.3.
                float prev = mVolumes.Count == 0 ? mInitialVolume : mVolumes[mVolumes.Count - 1];
                mVolumes.Add(prev + num);
            }
        }
    }
}
