// GameLib.UI: a text (link or button with a background) that ClickableElemManager can click.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameLib.SafeAsset;

namespace GameLib.UI
{
	public delegate void ClickDelegate();

	public class ClickableTextElem : TextElem, IClickableElem
	{
		protected UIBackground mBackground;
		private int? mWidth;
		private ClickDelegate mClickDelegate;
		private bool mEnabled;
		
		public UIBackground Background {
			get {
				return mBackground;
			}
		}
		
		/// <summary>
		/// ClickableElemManager reads this on every update, so a change takes effect on its next
		/// update.
		/// </summary>
		public virtual bool Enabled {
			get {
				return mEnabled;
			}
			set {
				mEnabled = value;
			}
		}
		
		public override float Alpha {
			set {
				base.Alpha = value;
				if (mBackground != null) {
					// The background fades together with the text.
					mBackground.Alpha = value;
				}
			}
		}
		
		public ClickableTextElem(string text, SafeSpriteFont font, float fontScale, Color textColor,
		                         UIBackground background, ClickDelegate clickDelegate)
			: this(text, font, fontScale, textColor, background, null, clickDelegate)
		{
		}
		
		// width: the text width to reserve (buttons of one group share it); null = the text's own width
		public ClickableTextElem(string text, SafeSpriteFont font, float fontScale, Color textColor,
		                         UIBackground background, int? width, ClickDelegate clickDelegate)
			: base(text, font, fontScale, textColor)
		{
			mBackground = background;
			mWidth = width;
			mClickDelegate = clickDelegate;
			mEnabled = true;
			
			// Runs again after the fields are set, since the override reads mWidth and mBackground
			// and the base constructor runs before they are assigned.
			updateBounds();
		}
		
		// the bounds include the background's frames or padding around the text
		public override void updateBounds()
		{
			base.updateBounds();
			
			if (mWidth != null) {
				// A fixed width replaces the width base.updateBounds set, but its height stays.
				mBounds.X = (float)mWidth;
			}
			if (mBackground != null) {
				// Frames and padding count on both sides: text 100 by 20, frames 4 left and right,
				// 3 top and bottom, padding 2 give bounds 112 by 30.
				mBounds.X += mBackground.Value9GridLeftFrame + mBackground.Value9GridRightFrame + 2 * mBackground.Padding;
				mBounds.Y += mBackground.Value9GridTopFrame + mBackground.Value9GridBottomFrame + 2 * mBackground.Padding;
			}
		}
		
		public override void draw(SpriteBatch spriteBatch)
		{
			if (mBackground != null) {
				// mBounds is centred on the position; the same frame and padding sums are taken
				// off again, so setDestination gets the inner text area, 100 by 20 in the example
				// above, at its top-left corner.
				Vector2 topLeft = mRoundedPos - mBounds / 2;
				topLeft.X += mBackground.Value9GridLeftFrame + mBackground.Padding;
				topLeft.Y += mBackground.Value9GridTopFrame + mBackground.Padding;
				Vector2 size = mBounds;
				size.X -= mBackground.Value9GridLeftFrame + mBackground.Value9GridRightFrame + 2 * mBackground.Padding;
				size.Y -= mBackground.Value9GridTopFrame + mBackground.Value9GridBottomFrame + 2 * mBackground.Padding;
				mBackground.setDestination(topLeft, size);
				mBackground.draw(spriteBatch);
			}
			base.draw(spriteBatch);
		}
		
		public bool isUnderMouse(MouseState mouse)
		{
			// Hit test on the unrounded position, edges included: centre (200, 100) and bounds 112
			// by 30 accept x 144 to 256 and y 85 to 115.
			return Math.Abs(mouse.X - mPos.X) <= mBounds.X / 2 && Math.Abs(mouse.Y - mPos.Y) <= mBounds.Y / 2;
		}
		
		public virtual void onMouseOver()
		{
		}
		
		public virtual void onMouseOut()
		{
		}
		
		public void click()
		{
			// Enabled is not checked here; ClickableElemManager skips disabled elements before it
			// calls click.
			if (mClickDelegate != null) {
				mClickDelegate();
			}
		}
	}
}
