/*
 * Animates one scale value through queued keyframes, blending linearly from the previous scale to
 * each queued one. init clears the queue and records the initial scale. The add methods append
 * scales paired with base-class keyframes, and start resets the target to the initial scale before
 * the first segment.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace GameLib.Animation
{
   public class UniformScaleAnimation : AnimationBase
   {
      public const float NO_SCALE = float.PositiveInfinity;

      protected UniformScaleAnimationTarget mTarget;

      private List<float> mScales;

      private float mInitialScale;
      private float mBeginScale;
      private float mEndScale;

      public UniformScaleAnimation()
         : base()
      {
         mScales = new List<float>();
      }

      public void scale(UniformScaleAnimationTarget target, float duration, float animFactor, float initialScale, params float[] scales)
      {
         init(target, initialScale);
         addScales(duration, animFactor, scales);
         start();
      }

      public void init(UniformScaleAnimationTarget target, float initialScale)
      {
         mScales.Clear();

         mTarget = target;
         mInitialScale = initialScale;

         resetKeyFrames();
      }

      public override void start()
      {
         base.start();

         // start forces the target back to the initial scale, so every start begins from that
         // value.
         mBeginScale = mInitialScale;
         mTarget.Scale = mBeginScale;

         mEndScale = mScales[mCurrentFrame];
      }

      protected override void nextFrame()
      {
         base.nextFrame();

         mBeginScale = mEndScale;

         if (mCurrentFrame < mScales.Count)
         {
            mEndScale = mScales[mCurrentFrame];
         }
      }

      protected override void updateAnimation(float totalProgress, float frameProgress)
      {
         mTarget.Scale = mBeginScale + (mEndScale - mBeginScale) * frameProgress;
      }

      public void addScales(float duration, float animFactor, params float[] scales)
      {
         foreach (float n in scales)
         {
            addKeyFrame(duration, animFactor);

            // NO_SCALE repeats the previous queued scale, which makes a hold. Example: initial 1
            // with scales 2, NO_SCALE, 0.5 stores 2, 2, 0.5.
            if (n == NO_SCALE)
            {
               mScales.Add(mScales.Count == 0 ? mInitialScale : mScales[mScales.Count - 1]);
            }
            else
            {
               mScales.Add(n);
            }
         }
      }

      public void addScaleBy(float duration, float animFactor, params float[] scales)
      {
         foreach (float n in scales)
         {
            addKeyFrame(duration, animFactor);
            // Adds to the last queued scale, or to the initial scale when the queue is empty.
            // Example: initial 1 with 0.5, 0.5 stores 1.5 then 2.
            float lastScale = mScales.Count == 0 ? mInitialScale : mScales[mScales.Count - 1];
            mScales.Add(lastScale + n);
         }
      }
   }
}
