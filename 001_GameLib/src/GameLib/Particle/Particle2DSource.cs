/*
 * Emits particles from a position through one or more spawners after an optional start delay,
 * either on every update or at a fixed interval, for a limited or unlimited lifetime. update
 * drives all of this, and once a finite lifetime has passed the source removes itself from the
 * source list it was given.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;

using GameLib.Animation;

namespace GameLib.Particle
{
    public class Particle2DSource : MoveAnimationTarget2D
    {
        public const float LIVE_FOREVER = -1f;

        public Vector2 Pos {
            get{return mPos;}
            set {mPos = value;} }
        public float StartDelay {
            get { return mStartDelay; }
            // Setting the delay also resets the last spawn time, so the first timed spawn comes
            // one interval after the delay; with delay 1 and interval 0.5 it comes at progress
            // 1.5.
            set { mStartDelay = value; mLastParticleTime = mStartDelay; }
        }

        public Particle2DSource(Vector2 pos, float lifetime, float frequencyInSeconds, 
                                Particle2DSourceList sources, Particle2DSpawner spawner)
        {
            mPos = pos;
            mLifetime = lifetime;
            mFrequencyInSeconds = frequencyInSeconds;
            mSources = sources;

            mSpawners = new List<Particle2DSpawner>();
            mSpawners.Add(spawner);
        }

        public void addSpawner(Particle2DSpawner spawner)
        {
            mSpawners.Add(spawner);
        }

        /// <summary>
        /// Time spent in the delay counts toward the lifetime, and the frame that crosses the delay
        /// carries its overshoot. Once a finite lifetime is used up, later calls return at once.
        /// </summary>
        public void update(float elapsedSeconds)
        {
            if (mLifetime != LIVE_FOREVER && mProgressTime >= mLifetime)
            {
                return;
            }
            if (mProgressTime < mStartDelay)
            {
                mProgressTime += elapsedSeconds;
            }
            else
            {
                // LIVE_FOREVER used as the frequency means a spawn on every update.
                if (mFrequencyInSeconds == LIVE_FOREVER)
                {
                    mProgressTime += elapsedSeconds;
                    spawnNewParticles();

                }
                else
                {
                    mProgressTime += elapsedSeconds;
                    // At most one spawn happens per update however much time passed, and the
                    // interval is measured from the update of the last spawn, not from a fixed
                    // grid.
                    if (mLastParticleTime+mFrequencyInSeconds <= mProgressTime)
                    {
                        spawnNewParticles();
                        mLastParticleTime = mProgressTime;
                    }
                }
            }
            if (mLifetime != LIVE_FOREVER && mProgressTime >= mLifetime)
            {
                if (mSources != null)
                {
                    mSources.remove(this);
                }
            }
        }

        private void spawnNewParticles()
        {
            foreach (Particle2DSpawner spawner in mSpawners)
            {
                spawner.spawnNewParticles(mPos);
            }
        }

        public void setPos(float x, float y)
        {
            mPos.X = x;
            mPos.Y = y;
        }

        float mLifetime;
        float mFrequencyInSeconds;
        double mProgressTime = 0;
        private double mLastParticleTime;
        private System.Collections.Generic.List<Particle2DSpawner> mSpawners;
        private Particle2DSourceList mSources;
        private Vector2 mPos;
        private float mStartDelay;
    }
}
