/*
 * Spawns particles from one point, each flying outward at a random angle. The angle range starts
 * at mStartAngle and is mAngle wide, a full circle by default. Movement, alpha, scale and rotation
 * are set up from the property fields in the same way as in the box spawner.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameLib.SafeAsset;

namespace GameLib.Particle {
    public class PointParticle2DSpawner : Particle2DSpawner {
        protected float mStartAngle;

        protected float mParticleLifetime = 1;
        protected float mAngle = (float)Math.PI * 2;
        protected FloatParticleProperty mTargetRadius = new FloatParticleProperty(50, 0, 1);
        protected FloatParticleProperty mTargetAlpha = new FloatParticleProperty(1, 0, 1);
        protected FloatParticleProperty mTargetScale = new FloatParticleProperty(1, 0, 1); 
        protected FloatParticleProperty mTargetRotation = new FloatParticleProperty(0, 0, 1);
        protected float mRandomRotationOffset;
        protected float mTargetRadiusStartOffset;

        public PointParticle2DSpawner(int countPerSpawning, SafeTexture2D texture, 
                                      Vector2 gravity, Particle2DContainer container, 
                                      params Rectangle[] sourceRects)
                : base(countPerSpawning, texture, gravity, container, sourceRects) {
        }

        protected override void initParticle(Particle2D particle, Vector2 pos) {
            particle.init(mParticleLifetime, mColor, mGravity);

            // The angle is uniform in [mStartAngle, mStartAngle + mAngle); with a start of 0 and
            // mAngle of π, only half the circle is used.
            double angle = mStartAngle + sRandom.NextDouble() * mAngle;    
            Vector2 targetPos = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
            if (mTargetRadiusStartOffset > 0) {
                // The start point is pushed out along the same direction: an offset of 10 and a
                // radius of 50 start the particle 10 from the point and end it 60 away.
                pos += targetPos * mTargetRadiusStartOffset;
            }
            targetPos *= mTargetRadius.mValue;
            particle.initMove(pos.X, pos.Y, pos.X + targetPos.X, pos.Y + targetPos.Y, 
                              mTargetRadius.mDelay, mTargetRadius.mAnimFactor, (float)angle);

            // Alpha goes from 1 to the target value, and this is skipped when the target stays at
            // 1.
            if (mTargetAlpha.mValue != 1) {
                particle.initAlphaChange(1, mTargetAlpha.mValue, mTargetAlpha.mDelay, mTargetAlpha.mAnimFactor);
            }

            if (mTargetScale.mValue != 1) {
                particle.initScale(1, mTargetScale.mValue, mTargetScale.mDelay, mTargetScale.mAnimFactor);
            }

            if (mTargetRotation.mValue != 0) {
                // Random start rotation in [0, mRandomRotationOffset), after which the particle
                // turns by mTargetRotation.mValue.
                float rotationOffset = (float)sRandom.NextDouble() * mRandomRotationOffset;
                particle.initRotation(rotationOffset, rotationOffset + mTargetRotation.mValue, 
                                      mTargetRotation.mDelay, mTargetRotation.mAnimFactor);
            }
        }
    }

}
