/*
 * Base for particle spawners. spawnNewParticles takes particles from a shared container, gives
 * each one a texture region, and leaves placement and animation to the subclass's initParticle.
 * The fields hold the settings that subclasses read, and sRandom is one random generator shared by
 * all spawners.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameLib.SafeAsset;

namespace GameLib.Particle {
    public abstract class Particle2DSpawner {
        /// <summary>
        /// Target value, delay and easing factor for one particle animation, handed by subclasses
        /// to the particle's init methods.
        /// </summary>
        protected struct FloatParticleProperty {
            public float mValue;
            public float mDelay;
            public float mAnimFactor;

            public FloatParticleProperty(float value, float delay, float animFactor) {
                this.mValue = value;
                this.mDelay = delay;
                this.mAnimFactor = animFactor;
            }
        }
        
        protected static Random sRandom = new Random();

        protected Vector2 mGravity;
        protected Color mColor = Color.White;
        protected int mCountPerSpawning;
        protected SafeTexture2D mTexture;
        protected Rectangle[] mSourceRects;
        protected int mNextSourceIndex = 0;

        protected Particle2DContainer mContainer;


        protected Particle2DSpawner(int countPerSpawning, SafeTexture2D texture, 
                                    Vector2 gravity, Particle2DContainer container, 
                                    params Rectangle[] sourceRects) {
            mCountPerSpawning = countPerSpawning;
            mContainer = container;
            mTexture = texture;
            mSourceRects = sourceRects;
            mGravity = gravity;
        }

        public virtual void spawnNewParticles(Vector2 pos) {
            for (int count = 0; count < mCountPerSpawning; count++) {
                Particle2D particle = mContainer.activateParticle();
                // A null particle from the container is skipped, so fewer than mCountPerSpawning
                // particles may appear.
                if (particle != null) {
                    if (mSourceRects != null && mSourceRects.Length > 0) {
                        // Source regions are used in round-robin order, and the index persists
                        // between calls. With 3 regions and 4 particles, one call uses 0, 1, 2, 0
                        // and the next call starts at 1.
                        particle.setTexture(mTexture, mSourceRects[mNextSourceIndex++]);
                        if (mNextSourceIndex >= mSourceRects.Length) {
                            mNextSourceIndex = 0;
                        }
                    } else {
                        // Without source regions, the whole texture is passed with a null
                        // rectangle.
                        particle.setTexture(mTexture, null);
                    }
                    initParticle(particle, pos);
                }
            }
        }

        protected abstract void initParticle(Particle2D particle, Vector2 pos);

        public Color Color {
            get { return mColor; }
            set { mColor = value; }
        }
    }
}
