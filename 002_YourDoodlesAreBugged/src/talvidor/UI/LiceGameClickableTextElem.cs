/*
 * A clickable text element with game styling: a sound cue and focus colour on mouse over, hover
 * animations run through a shared ButtonAnimator, and a dark grey look when disabled.
 * mOriTextColor keeps the enabled colour, mTextColor the colour shown when not hovered, and mColor
 * the colour currently drawn.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using GameLib;
using GameLib.SafeAsset;
using GameLib.UI;

namespace talvidor.UI
{
	public class LiceGameClickableTextElem : ClickableTextElem
	{
		#region fields

		private SoundBank mSoundBank;
		private ButtonAnimator mAnimator;

		private Color mOriTextColor;

		private Color mTextColor;
		private Color mFocusedTextColor;

		#endregion

		#region properties

		public override bool Enabled
		{
			set
			{
				base.Enabled = value;
				if( value )
				{
					// The drawn colour is only replaced when it shows the plain text colour, so a
					// hovered element keeps its focus colour until onMouseOut restores mTextColor.
					if( mColor == mTextColor )
						mColor = mOriTextColor;
					mTextColor = mOriTextColor;
				}
				else
				{
					if( mColor == mTextColor )
						mColor = Color.DarkGray;
					mTextColor = Color.DarkGray;
				}
			}
		}

		#endregion

		#region methods

		/// <summary>
		/// Plain text without a button background; the focus colour is the emphasis colour.
		/// </summary>
		public LiceGameClickableTextElem( string text, SafeSpriteFont font, float fontScale, Color textColor, ClickDelegate clickDelegate, 
			ButtonAnimator animator, LiceGame myGame )
			: base( text, font, fontScale, textColor, null, clickDelegate )
		{
			mAnimator = animator;

			mTextColor = textColor;
			mOriTextColor = mTextColor;
			mFocusedTextColor = LiceGame.EMPHASIS_COLOR;

			mSoundBank = myGame.SoundBank;
		}

		/// <summary>
		/// Same as the next constructor, using the standard text colour.
		/// </summary>
		public LiceGameClickableTextElem( string text, SafeSpriteFont font, float fontScale, Color buttonColor, int? width, ClickDelegate clickDelegate, 
			ButtonAnimator animator, LiceGame myGame )
			: this( text, font, fontScale, LiceGame.TEXT_COLOR, buttonColor, width, clickDelegate, animator, myGame )
		{
		}

		/// <summary>
		/// Draws a ButtonBackground behind the text and uses white as the focus colour.
		/// </summary>
		public LiceGameClickableTextElem( string text, SafeSpriteFont font, float fontScale, Color textColor, Color buttonColor, int? width, ClickDelegate clickDelegate, 
			ButtonAnimator animator, LiceGame myGame )
			: base( text, font, fontScale, textColor, new ButtonBackground( buttonColor, myGame ), width, clickDelegate )
		{
			mAnimator = animator;

			mTextColor = textColor;
			mOriTextColor = mTextColor;
			mFocusedTextColor = Color.White;

			mSoundBank = myGame.SoundBank;
		}

		public override void onMouseOver()
		{
			mSoundBank.PlayCue( "Button Mouse Over" );
			Color = mFocusedTextColor;

			mAnimator.setMouseOverAnimationTarget( this );
			// Colour animations apply only to elements with a button background.
			if( mBackground != null )
				mAnimator.setMouseOverColorAnimationTarget( this );
		}

		public override void onMouseOut()
		{
			Color = mTextColor;

			mAnimator.setMouseOverAnimationTarget( null );
			if( mBackground != null )
				mAnimator.setMouseOutColorAnimationTarget( this );
		}

		public void setTextColor( Color col )
		{
			// The drawn colour follows only when it equals the current text colour, so a hovered
			// element keeps its focus colour.
			if( mColor == mTextColor )
				mColor = col;
			mOriTextColor = col;
			mTextColor = col;
		}

		public void setButtonColor( Color col )
		{
			// Needs a ButtonBackground, so only elements made by the constructors taking a button
			// colour can use this. While the background shows the emphasis colour, its drawn
			// colour is kept and only ButtonColor changes.
			if( ((ButtonBackground)mBackground).Color != LiceGame.EMPHASIS_COLOR )
				((ButtonBackground)mBackground).Color = col;
			((ButtonBackground)mBackground).ButtonColor = col;
		}

		public void stopMouseOutColorAnimation()
		{
			if( mBackground != null )
				mAnimator.stopMouseOutColorAnimation();
		}

		#endregion
	}
}
