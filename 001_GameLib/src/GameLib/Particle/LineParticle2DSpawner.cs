/*
 * Spawns 2D particles spread along a line segment, each flying outward to a target radius with
 * optional fade, scale and spin. initParticle places each particle and sets up its animations from
 * the protected settings. These hold the segment's half-length vector, the angle range, the
 * lifetime and the target properties.
 */
using GameLib.SafeAsset;
using Microsoft.Xna.Framework;
using System;

namespace GameLib.Particle
{
   public class LineParticle2DSpawner : Particle2DSpawner
   {
      protected float mStartAngle;

      protected float mParticleLifetime = 1f;
      protected float mAngle = (float)Math.PI * 2f;
      protected Vector2 mLine = Vector2.Zero;

      protected FloatParticleProperty mTargetRadius = new FloatParticleProperty(50f, 0f, 1f);
      protected FloatParticleProperty mTargetAlpha = new FloatParticleProperty(1f, 0f, 1f);
      protected FloatParticleProperty mTargetScale = new FloatParticleProperty(1f, 0f, 1f);
      protected FloatParticleProperty mTargetRotation = new FloatParticleProperty(0f, 0f, 1f);

      public LineParticle2DSpawner(int countPerSpawning, SafeTexture2D texture, Vector2 gravity, Particle2DContainer container, params Rectangle[] sourceRects) :
          base(countPerSpawning, texture, gravity, container, sourceRects)
      { }

      protected override void initParticle(Particle2D particle, Vector2 pos)
      {
         particle.init(mParticleLifetime, mColor, mGravity);

         // One random value drives both the offset along the line and the flight angle, so the two
         // are linked. r = 0.5 puts the particle at the line's centre, heading at mStartAngle +
         // mAngle/2, which is π with the defaults.
         double r = sRandom.NextDouble();

         pos += mLine * (float)(r * 2.0 - 1);

         double angle = (double)mStartAngle + r * (double)mAngle;
         Vector2 toPos = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
         toPos *= mTargetRadius.mValue;

         particle.initMove(pos.X, pos.Y, pos.X + toPos.X, pos.Y + toPos.Y, mTargetRadius.mDelay, mTargetRadius.mAnimFactor, (float)angle);

         // Alpha, scale and rotation animations are set up only when the target differs from the
         // neutral 1, 1 and 0.
         if (mTargetAlpha.mValue != 1.0f)
         {
            particle.initAlphaChange(1f, mTargetAlpha.mValue, mTargetAlpha.mDelay, mTargetAlpha.mAnimFactor);
         }

         if (mTargetScale.mValue != 1.0f)
         {
            particle.initScale(1f, mTargetScale.mValue, mTargetScale.mDelay, mTargetScale.mAnimFactor);
         }

         if (mTargetRotation.mValue != 0f)
         {
            particle.initRotation(0f, mTargetRotation.mValue, mTargetRotation.mDelay, mTargetRotation.mAnimFactor);
         }
      }

   }
}
