/*
 * Blends a target's colour through a list of key colours, one for each key frame of the base
 * animation. The order of calls is init, then addColors, then start, as changeColor shows. init
 * clears the colours and the key frames together. addColors appends a frame and a colour in step,
 * so mCurrentFrame indexes both.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework.Graphics;


namespace GameLib.Animation {
	public class ColorAnimation : AnimationBase {
		protected ColorAnimationTarget mTarget;
		private List<Color> mColors;
		protected Color mInitialColor;
		private Color mBeginColor, mEndColor;

		
		public ColorAnimation() {
			mColors = new List<Color>();
		}

		public void changeColor(ColorAnimationTarget target, float duration, float animFactor, Color initialColor, params Color[] colors) {
			this.init(target, initialColor);
			this.addColors(duration, animFactor, colors);
			this.start();
		}
		public void init(ColorAnimationTarget target, Color initialColor) {
			mColors.Clear();
			mTarget       = target;
			mInitialColor  = initialColor;
			this.resetKeyFrames();
		}
		
		public override void start() {
			base.start();
			mBeginColor    = mInitialColor;
			mTarget.Color  = mBeginColor;
			// Needs at least one colour to have been added, or the index fails.
			mEndColor      = mColors[mCurrentFrame];
		}

		protected override void nextFrame() {
			base.nextFrame();
			mBeginColor = mEndColor;
			// After the last frame there is no further colour, so mEndColor keeps the final one.
			if(mCurrentFrame < mColors.Count) mEndColor = mColors[mCurrentFrame];
		}
		protected override void updateAnimation(float totalProgress, float frameProgress) {
			// Interpolates each channel linearly and truncates it to a byte. For example, R going
			// from 0 to 200 at frameProgress 0.25 gives 50.
			mTarget.Color = new Color((byte)(mBeginColor.R + (mEndColor.R - mBeginColor.R) * frameProgress),
			                          (byte)(mBeginColor.G + (mEndColor.G - mBeginColor.G) * frameProgress),
			                          (byte)(mBeginColor.B + (mEndColor.B - mBeginColor.B) * frameProgress),
			                          (byte)(mBeginColor.A + (mEndColor.A - mBeginColor.A) * frameProgress));
		}


		// ### Methods for more expressiveness in Predef-Animations ### //
		public void addColors(float duration, float animFactor, params Color[] colors) {
			foreach(Color col in colors) {
				this.addKeyFrame(duration, animFactor);
				mColors.Add(col);
			}
		}
	}
}
