// GameLib.UI: a block of lines with an optional background, placed on the screen by anchor and padding.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using GameLib.Animation;

namespace GameLib.UI
{
	/// <summary>
	/// Holds a block of lines with an optional background, placed by anchor and padding.
	/// calcBoundsAndPositions has to run again after the lines, anchor, padding or background
	/// change, because draw only uses the positions it last set.
	/// </summary>
	public class Frame : AlphaAnimationTarget
	{
		protected GameBase mMyGame;
		protected LineContainer mLines;
		protected int mPadding;
		private UIBackground mBackground;
		private Anchor mAnchor;
		private float mAlpha;
		// the flag tells whether startAnimations(true) starts the animation with the frame
		private List<Pair<IAnimation, bool>> mAnimations;
		
		public LineContainer Lines {
			get {
				return mLines;
			}
		}
		
		public UIBackground Background {
			get {
				return mBackground;
			}
			set {
				mBackground = value;
			}
		}
		
		public Anchor Anchor {
			get {
				return mAnchor;
			}
			set {
				mAnchor = value;
			}
		}
		
		public int Padding {
			get {
				return mPadding;
			}
			set {
				mPadding = value;
			}
		}
		
		public virtual float Alpha {
			get {
				return mAlpha;
			}
			set {
				mAlpha = value;
				// Lines and background take the same alpha so the frame fades as one. A background
				// assigned later keeps its own alpha until Alpha is set again.
				mLines.Alpha = value;
				if (mBackground != null) {
					mBackground.Alpha = value;
				}
			}
		}
		
		public Frame(GameBase myGame)
		{
			mMyGame = myGame;
			mLines = new LineContainer();
			mAlpha = 1;
			mAnimations = new List<Pair<IAnimation, bool>>();
		}
		
		public void calcBoundsAndPositions()
		{
			mLines.calcBounds();
			Vector2 bounds = mLines.Bounds;
			// The anchor's number picks a cell of a 3x3 grid, left to right and then top to
			// bottom. For example, value 5 gives column 2 (right edge) and row 1 (vertical
			// centre).
			int column = (int)mAnchor % 3;
			int row = (int)mAnchor / 3;
			
			Vector2 pos = new Vector2();
			if (column == 0) {
				pos.X = mPadding;
			}
			else if (column == 1) {
				// The centre column and the centre row ignore the padding; only the edges keep
				// mPadding away from the screen border.
				pos.X = (GameBase.SCREEN_WIDTH - bounds.X) / 2;
			}
			else {
				pos.X = GameBase.SCREEN_WIDTH - mPadding - bounds.X;
			}
			if (row == 0) {
				pos.Y = mPadding;
			}
			else if (row == 1) {
				pos.Y = (GameBase.SCREEN_HEIGHT - bounds.Y) / 2;
			}
			else {
				pos.Y = GameBase.SCREEN_HEIGHT - mPadding - bounds.Y;
			}
			
			mLines.setPos(pos);
			if (mBackground != null) {
				// The background covers exactly the lines' box, starting at the same top-left
				// corner.
				mBackground.setDestination(pos, bounds);
			}
		}
		
		// called inside a begun SpriteBatch
		public virtual void draw()
		{
			if (mBackground != null) {
				mBackground.draw(mMyGame.mSpriteBatch);
			}
			mLines.draw(mMyGame.mSpriteBatch);
		}
		
		public void addAnimation(IAnimation animation, bool startWithFrame)
		{
			mAnimations.Add(new Pair<IAnimation, bool>(animation, startWithFrame));
		}
		
		// starts the animations whose flag equals startWithFrame
		public void startAnimations(bool startWithFrame)
		{
			// Animations added with the other flag are skipped and need a second call with that
			// flag to start.
			for (int i = 0; i < mAnimations.Count; i++) {
				if (mAnimations[i].Right == startWithFrame) {
					mAnimations[i].Left.start();
				}
			}
		}
		
		public void stopAnimations()
		{
			for (int i = 0; i < mAnimations.Count; i++) {
				mAnimations[i].Left.stop();
			}
		}
		
		// indexed: an end delegate may add or clear animations
		public virtual void updateAnimations(float elapsedSeconds)
		{
			// Count is read again on each pass, so an animation appended by an end delegate is
			// updated in the same call, and a Clear ends the loop at once.
			for (int i = 0; i < mAnimations.Count; i++) {
				mAnimations[i].Left.update(elapsedSeconds);
			}
		}
		
		public virtual void clearAnimations()
		{
			mAnimations.Clear();
		}
	}
}
