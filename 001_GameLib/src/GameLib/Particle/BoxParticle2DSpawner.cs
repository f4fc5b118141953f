/*
 * Spawns particles on the edges of a box of mSize centred on the spawn point and sends each one
 * outward from its edge. For every particle, one active side is picked at random. A single random
 * number then places the particle along that side and sets its flight angle within a quarter
 * circle. The particle gets a move animation, plus alpha, scale and rotation animations when their
 * target fields differ from the defaults. setActiveSides limits which sides can be picked.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameLib.SafeAsset;

namespace GameLib.Particle {
    public class BoxParticle2DSpawner : Particle2DSpawner {
        /// <summary>
        /// Bit flags, so several sides can be combined into the int passed to setActiveSides.
        /// </summary>
        [Flags]
        public enum Side {
            TOP = 1, RIGHT = 2, BOTTOM = 4, LEFT = 8
        }

        protected float mParticleLifetime = 1;
        protected Vector2 mSize = Vector2.One;
        protected FloatParticleProperty mTargetRadius = new FloatParticleProperty(50, 0, 1);
        protected FloatParticleProperty mTargetAlpha = new FloatParticleProperty(1, 0, 1);
        protected FloatParticleProperty mTargetScale = new FloatParticleProperty(1, 0, 1); 
        protected FloatParticleProperty mTargetRotation = new FloatParticleProperty(0, 0, 1);
        protected float mRandomRotationOffset;
        protected float mRandomStartOffset;

        /// <summary>
        /// Holds the active sides packed at the front; only the first mSideCount entries are read.
        /// </summary>
        private Side[] mSideIndexes;
        private int mSideCount;

        public BoxParticle2DSpawner(int countPerSpawning, SafeTexture2D texture, 
                                    Vector2 gravity, Particle2DContainer container, 
                                    params Rectangle[] sourceRects)
                : base(countPerSpawning, texture, gravity, container, sourceRects) {
            this.mSideIndexes = new Side[4];
            this.mSideIndexes[0] = Side.TOP;
            this.mSideIndexes[1] = Side.RIGHT;
            this.mSideIndexes[2] = Side.BOTTOM;
            this.mSideIndexes[3] = Side.LEFT;
            this.mSideCount = 4;
        }

        protected override void initParticle(Particle2D particle, Vector2 pos) {
            particle.init(mParticleLifetime, mColor, mGravity);

            // posVariant is reused both for the position along the edge and for the angle, so the
            // two move together.
            double posVariant = sRandom.NextDouble();
            Vector2 posVector = Vector2.Zero;
            double angle = 0;

            switch (mSideIndexes[sRandom.Next(mSideCount)]) {
                case Side.TOP:
                    // Moves out to the top edge, plus a random extra distance of up to
                    // mRandomStartOffset.
                    pos.Y -= mSize.Y / 2 + (float)sRandom.NextDouble() * mRandomStartOffset;
                    posVector.X = mSize.X / 2;
                    // Top side example: posVariant 0 gives the edge end at x − width/2 and an
                    // angle of 225°, while posVariant near 1 gives the other end and nearly 315°.
                    // The angle sweeps a quarter circle in step with the position along the edge.
                    angle = Math.PI * 5.0 / 4.0 + posVariant * Math.PI / 2;
                    break;
                case Side.RIGHT:
                    pos.X += mSize.X / 2 + (float)sRandom.NextDouble() * mRandomStartOffset;
                    posVector.Y = mSize.Y / 2;
                    angle = Math.PI * 7.0 / 4.0 + posVariant * Math.PI / 2;
                    break;
                case Side.BOTTOM:
                    pos.Y += mSize.Y / 2 + (float)sRandom.NextDouble() * mRandomStartOffset;
                    posVector.X = -mSize.X / 2;
                    angle = Math.PI * 1.0 / 4.0 + posVariant * Math.PI / 2;
                    break;
                case Side.LEFT:
                    pos.X -= mSize.X / 2 + (float)sRandom.NextDouble() * mRandomStartOffset;
                    posVector.Y = -mSize.Y / 2;
                    angle = Math.PI * 3.0 / 4.0 + posVariant * Math.PI / 2;
                    break;
            }
            // (2v − 1) maps posVariant from [0, 1) to [−1, 1), spanning the whole edge around its
            // midpoint.
            pos += posVector * (float)(posVariant * 2 - 1);

            Vector2 targetPos = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
            // The move target lies mTargetRadius.mValue away from the start along the chosen
            // angle.
            targetPos *= mTargetRadius.mValue;
            particle.initMove(pos.X, pos.Y, pos.X + targetPos.X, pos.Y + targetPos.Y, 
                              mTargetRadius.mDelay, mTargetRadius.mAnimFactor, (float)angle);

            // Alpha, scale and rotation animations are set up only when their targets differ from
            // the defaults of 1, 1 and 0.
            if (mTargetAlpha.mValue != 1) {
                particle.initAlphaChange(1, mTargetAlpha.mValue, mTargetAlpha.mDelay, mTargetAlpha.mAnimFactor);
            }

            if (mTargetScale.mValue != 1) {
                particle.initScale(1, mTargetScale.mValue, mTargetScale.mDelay, mTargetScale.mAnimFactor);
            }

            if (mTargetRotation.mValue != 0) {
                // Each particle gets its own start rotation in [0, mRandomRotationOffset) and
                // turns by mTargetRotation.mValue from there.
                float rotationOffset = (float)sRandom.NextDouble() * mRandomRotationOffset;
                particle.initRotation(rotationOffset, rotationOffset + mTargetRotation.mValue, 
                                      mTargetRotation.mDelay, mTargetRotation.mAnimFactor);
            }
        }

        public void setActiveSides(int sides) {
            // Example: TOP | BOTTOM (5) fills the slots with TOP and BOTTOM and sets the count to
            // 2. Older entries beyond the count stay in the array but are not read.
            this.mSideCount = 0;
            if ((sides & (int)Side.TOP) > 0) {
                mSideIndexes[mSideCount++] = Side.TOP;
            }
            if ((sides & (int)Side.RIGHT) > 0) {
                mSideIndexes[mSideCount++] = Side.RIGHT;
            }
            if ((sides & (int)Side.BOTTOM) > 0) {
                mSideIndexes[mSideCount++] = Side.BOTTOM;
            }
            if ((sides & (int)Side.LEFT) > 0) {
                mSideIndexes[mSideCount++] = Side.LEFT;
            }
        }
    }
}
