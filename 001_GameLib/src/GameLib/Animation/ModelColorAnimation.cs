/*
 * Animates a target's diffuse, ambient, specular and emissive colors through a list of key colors,
 * one key frame per color. init clears the list and stores the target and starting color,
 * addColors adds a key frame and a color for each entry, and start puts the target at the starting
 * color and picks the first end color, so calls must come in that order (changeColor does all
 * three). On each frame change the old end color becomes the new begin color, and updateAnimation
 * blends the two by frameProgress.
 */
using System.Collections.Generic;

using GameLib.Scene;

using Microsoft.Xna.Framework;

namespace GameLib.Animation
{
	public class ModelColorAnimation : AnimationBase
	{
		/// <summary>
		/// A negative diffuse X is the marker addColors checks, so passing this repeats the
		/// previous color instead of changing it.
		/// </summary>
		public static readonly ModelColor NO_COLOR_CHANGE =
				new ModelColor(-Vector3.One, Vector3.Zero, Vector3.Zero, Vector3.Zero);
		
		protected ModelColorAnimationTarget mTarget;
		private List<ModelColor> mColors;
		protected ModelColor mInitialColor;
		private ModelColor mBeginColor, mEndColor;

		public ModelColorAnimation()
		{
			mColors = new List<ModelColor>();
		}

		public void changeColor(ModelColorAnimationTarget target, float duration, float animFactor, ModelColor initialColor, params ModelColor[] colors)
		{
			init(target, initialColor);
			addColors(duration, animFactor, colors);
			start();
		}
		
		public void init(ModelColorAnimationTarget target, ModelColor initialColor)
		{
			mColors.Clear();
			
			mTarget = target;
			mInitialColor = initialColor;
			
			resetKeyFrames();
		}
		
		public override void start()
		{
			base.start();
			mBeginColor = mInitialColor;
			mTarget.Color = mBeginColor;
			
			// At least one color must have been added before start, or this index is out of range.
			mEndColor = mColors[mCurrentFrame];
		}
		
		protected override void nextFrame()
		{
			base.nextFrame();

			mBeginColor = mEndColor;

			// After the last frame mCurrentFrame equals the count, so the end color is left as it
			// was.
			if (mCurrentFrame < mColors.Count) {
				mEndColor = mColors[mCurrentFrame];
			}
		}

		protected override void updateAnimation(float totalProgress, float frameProgress)
		{
			// Each channel is blended linearly, e.g. begin diffuse X 0.2, end 1.0 and
			// frameProgress 0.25 give 0.2 + 0.8 * 0.25 = 0.4.
			mTarget.Color = new ModelColor(
					new Vector3(
							mBeginColor.mDiffuse.X + (mEndColor.mDiffuse.X - mBeginColor.mDiffuse.X) * frameProgress,
							mBeginColor.mDiffuse.Y + (mEndColor.mDiffuse.Y - mBeginColor.mDiffuse.Y) * frameProgress,
							mBeginColor.mDiffuse.Z + (mEndColor.mDiffuse.Z - mBeginColor.mDiffuse.Z) * frameProgress),
					new Vector3(
							mBeginColor.mAmbient.X + (mEndColor.mAmbient.X - mBeginColor.mAmbient.X) * frameProgress,
							mBeginColor.mAmbient.Y + (mEndColor.mAmbient.Y - mBeginColor.mAmbient.Y) * frameProgress,
							mBeginColor.mAmbient.Z + (mEndColor.mAmbient.Z - mBeginColor.mAmbient.Z) * frameProgress),
					new Vector3(
							mBeginColor.mSpecular.X + (mEndColor.mSpecular.X - mBeginColor.mSpecular.X) * frameProgress,
							mBeginColor.mSpecular.Y + (mEndColor.mSpecular.Y - mBeginColor.mSpecular.Y) * frameProgress,
							mBeginColor.mSpecular.Z + (mEndColor.mSpecular.Z - mBeginColor.mSpecular.Z) * frameProgress),
					new Vector3(
							mBeginColor.mEmissive.X + (mEndColor.mEmissive.X - mBeginColor.mEmissive.X) * frameProgress,
							mBeginColor.mEmissive.Y + (mEndColor.mEmissive.Y - mBeginColor.mEmissive.Y) * frameProgress,
							mBeginColor.mEmissive.Z + (mEndColor.mEmissive.Z - mBeginColor.mEmissive.Z) * frameProgress));
		}
		
		public void addColors(float duration, float animFactor, params ModelColor[] colors)
		{
			foreach (var color in colors) {
				addKeyFrame(duration, animFactor);
				
				// For example, colors [red, NO_COLOR_CHANGE] store [red, red], so the second frame
				// holds red for its duration; as the first entry it repeats mInitialColor.
				if (color.mDiffuse.X < 0) {
					mColors.Add(mColors.Count == 0 ? mInitialColor : mColors[mColors.Count - 1]);
				}
				else {
					mColors.Add(color);
				}
			}
		}
	}
}
