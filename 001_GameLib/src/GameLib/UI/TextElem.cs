/*
 * A text UI element drawn with a sprite font, whose size comes from measuring its text and
 * multiplying by mFontScale. A text change can be wrapped in before and after animations:
 * setValuesBetweenAnimations starts all before animations, applies the new value when the longest
 * of them ends, then starts the after animations. Applying new text updates this element's bounds
 * and position and then its parent line's, so the line can lay itself out again.
 */
using Microsoft.Xna.Framework;
using GameLib.Animation;
using GameLib.SafeAsset;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace GameLib.UI
{
	public class TextElem : AtomicElem
	{
		protected string mText;
		protected SafeSpriteFont mFont;
		protected float mFontScale;
		/// <summary>
		/// Both lists stay null until an animation is added; null means the change is applied at
		/// once.
		/// </summary>
		private List<AnimationBase> mBeforeChangeAnimations, mAfterChangeAnimations;
		private AnimationBase mLongestBeforeChangeAnimation;
		
		public string Text {
			get {
				return mText;
			}
			set {
				// Assigning the current text does nothing.
				if (value != mText) {
					setValuesBetweenAnimations(value, null);
				}
			}
		}
		
		public override Color Color {
			set {
				base.Color = value;
				if (value != mColor) {
					setValuesBetweenAnimations(null, value);
				}
			}
		}
		
		public SafeSpriteFont Font {
			get {
				return mFont;
			}
		}
		
		public float FontScale {
			get {
				return mFontScale;
			}
		}
		
		public TextElem(string text, SafeSpriteFont font, Color color) : this(text, font, 1, color)
		{
		}
		
		public TextElem(string text, SafeSpriteFont font, float fontScale, Color color) : base(color)
		{
			mText = text;
			mFont = font;
			mFontScale = fontScale;
			
			updateBounds();
		}
		
		public void setValuesBetweenAnimations(string text, Color? color)
		{
			// Runs when the longest before animation ends, or at once; a null text or color leaves
			// that value unchanged.
			var endDelegate = new AnimationEndDelegate(delegate(float totalProgress) {
				if (text != null) {
					setTextIgnoringBeforeAndAfterAnimations(text);
				}
				
				if (color != null) {
					mColor = (Color)(color);
				}
				
				if (mAfterChangeAnimations != null) {
					foreach (var anim in mAfterChangeAnimations) {
						anim.start();
					}
				}
			});

			if (mBeforeChangeAnimations != null) {
				foreach (var beforeAnim in mBeforeChangeAnimations) {
					beforeAnim.start();
				}
				// Only the longest animation gets the end delegate, so the change happens when the
				// last one finishes; on equal durations the one added first keeps it.
				mLongestBeforeChangeAnimation.EndDelegate = endDelegate;
			}
			else {
				// With no before animations the change is applied immediately, with progress 0.
				endDelegate(0);
			}
		}
		
		public void setTextIgnoringBeforeAndAfterAnimations(string text)
		{
			mText = text;
			updateBounds();
			updatePos();
			
			if (mParentLine != null) {
				mParentLine.updateBounds();
				mParentLine.updatePos();
			}
		}
		
		// Will update bounds for this TextElem, but NOT its ParentLine
		public virtual void updateBounds()
		{
			mBounds = mFont.Asset.MeasureString(mText);
			
			// The origin comes from the unscaled size, since DrawString scales by mScale *
			// mFontScale around the origin given in unscaled text units; text measuring 80x20 at
			// scale 0.5 gets origin (40,10) and bounds (40,10).
			calculateOriginFromBounds();
			
			mBounds *= mFontScale;
		}

		protected override void calculatePos()
		{
			// mPos is the center of the text, e.g. with mOriPos.X 100, width 40 and parent width
			// 200: left gives 120, center 200, right 280.
			if (mParentAlign == Align.LEFT) {
				mPos.X = mOriPos.X + mBounds.X / 2;
			}
			else if (mParentAlign == Align.CENTER) {
				mPos.X = mOriPos.X + mParentWidth / 2;
			}
			else /* Align.RIGHT */ {
				mPos.X = mOriPos.X + mParentWidth - mBounds.X / 2;
			}
			
			mPos.Y = mOriPos.Y + mBounds.Y / 2;
		}

		public override void draw(SpriteBatch spriteBatch)
		{
			spriteBatch.DrawString(mFont.Asset, mText, mRoundedPos, mColor, mRotation, mOrigin, mScale * mFontScale, SpriteEffects.None, 0);
		}
		
		public void addBeforeChangeAnimation(AnimationBase animation, Frame parent)
		{
			if (mBeforeChangeAnimations == null) {
				mBeforeChangeAnimations = new List<AnimationBase>();
			}
			mBeforeChangeAnimations.Add(animation);
			
			// The animation is also registered with the parent frame when one is given.
			if (parent != null) {
				parent.addAnimation(animation, false);
			}
			
			// Tracks the animation with the greatest Duration, which is the one that carries the
			// end delegate.
			if (mLongestBeforeChangeAnimation == null || mLongestBeforeChangeAnimation.Duration < animation.Duration) {
				mLongestBeforeChangeAnimation = animation;
			}
		}

		public void addAfterChangeAnimation(AnimationBase animation, Frame parent)
		{
			if (mAfterChangeAnimations == null) {
				mAfterChangeAnimations = new List<AnimationBase>();
			}
			mAfterChangeAnimations.Add(animation);
			
			if (parent != null) {
				parent.addAnimation(animation, false);
			}
		}

		public void clearBeforeAndAfterChangeAnimations()
		{
			mBeforeChangeAnimations = null;
			mAfterChangeAnimations = null;
			mLongestBeforeChangeAnimation = null;
		}
	}
}
