/*
 * A text element with a normal and a selected color; setting Selected writes mColor directly, so
 * TextElem's change animations do not run for it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameLib.Animation;
using GameLib.SafeAsset;

namespace GameLib.UI
{
	public class DialogTextElem : TextElem
	{
		private Color mNormalColor, mSelectedColor;
		private bool mSelected;
		
		public bool Selected {
			get {
				return mSelected;
			}
			set {
				mSelected = value;
				mColor = mSelected ? mSelectedColor : mNormalColor;
			}
		}
		
		public DialogTextElem(string line, Color selectedColor, Color normalColor, SafeSpriteFont font) : base(line, font, normalColor)
		{
			mNormalColor = normalColor;
			mSelectedColor = selectedColor;
		}
	}
}
