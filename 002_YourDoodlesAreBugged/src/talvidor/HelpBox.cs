/*
 * Shows a framed help message centred at the top or bottom of the screen, built as a line layout
 * of text, padding and icon images. showMessage rebuilds the content and places the box at once.
 * The PosIsTop setter instead moves the box with an animation: it starts an alpha fade-out. When
 * that ends, updateAnimations flips the stored side, re-anchors the frame, recalculates its layout
 * and fades it back in. mFadeAnimation is the state these share: a running AlphaFadeOut means a
 * move is pending, an AlphaFadeIn means it is finishing, and null means the box is still.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameLib;
using GameLib.UI;
using GameLib.Animation;
using GameLib.Animation.Predef;
using talvidor.Studio;

namespace talvidor
{
	//==========================================================================================================
	public class HelpBox : Frame
	{
		//----------------------------------------------------------------------------------------------------------
		#region Fields
		//----------------------------------------------------------------------------------------------------------

		private bool mPosIsTop;
		/// <summary>
		/// Holds the current fade step of a move between top and bottom, or null when no move is in
		/// progress; only updateAnimations advances it.
		/// </summary>
		private AnimationBase mFadeAnimation;

		#endregion

		//----------------------------------------------------------------------------------------------------------
		#region Constants
		//----------------------------------------------------------------------------------------------------------

		public const float FADE_DURATION = 0.25f;
		/// <summary>
		/// Horizontal gap placed before each control hint in the tutorial layout and once more
		/// after the last one.
		/// </summary>
		private const float PADDING_BETWEEN_HELP_ITEMS = 40;

		#endregion

		//----------------------------------------------------------------------------------------------------------
		#region Properties
		//----------------------------------------------------------------------------------------------------------

		public bool PosIsTop
		{
			get
			{
				// While a fade-out runs, mPosIsTop still holds the old side, so the getter reports
				// the side the box is heading to. Example: with the box at the top, setting false
				// starts the fade-out and this returns false although the box is still anchored at
				// the top.
				return ( mFadeAnimation is AlphaFadeOut ) ? !mPosIsTop : mPosIsTop;
			}
			set
			{
				// Compared with the stored side, which only changes when the fade-out ends; each
				// differing value replaces the current animation with a new fade-out.
				if( value != mPosIsTop )
				{
					mFadeAnimation = new AlphaFadeOut( this, FADE_DURATION );
					mFadeAnimation.start();
				}
			}
		}

		#endregion

		//----------------------------------------------------------------------------------------------------------
		#region Methods
		//----------------------------------------------------------------------------------------------------------

		public HelpBox( LiceGame myGame ) : base( myGame )
		{
			// load textures
			Background = talvidor.UI.LiceGameDialog.createBackground( 15, myGame );
			// The background is fully opaque; the fade animations target the frame itself.
			Background.Alpha = 1;
			Padding = 37;
			mPosIsTop = true;
		}

		public override void updateAnimations( float elapsedSeconds )
		{
			// Base animations are updated first, then the move fade.
			base.updateAnimations( elapsedSeconds );

			if( mFadeAnimation != null )
			{
				mFadeAnimation.update( elapsedSeconds );
				// A finished fade-out is where the move happens: the box is invisible, so the side
				// swap, new anchor and layout recalculation happen out of sight before the fade-in
				// starts.
				if( !mFadeAnimation.isRunning() )
				{
					if( mFadeAnimation is AlphaFadeOut )
					{
						mFadeAnimation = new AlphaFadeIn( this, FADE_DURATION );
						mFadeAnimation.start();

						mPosIsTop = !mPosIsTop;
						if( mPosIsTop )
						{
							Anchor = Anchor.TOP_CENTER;
						}
						else
						{
							Anchor = Anchor.BOTTOM_CENTER;
						}
						calcBoundsAndPositions();
					}
					else
					{
						// A finished fade-in ends the move, so later updates skip this block until
						// the setter starts a new fade-out.
						mFadeAnimation = null;
					}
				}
			}
		}

		public void showMessage( bool top, bool showFinishHelp )
		{
			// Places the box directly, without the fade used by the PosIsTop setter.
			mPosIsTop = top;
			if( mPosIsTop )
			{
				Anchor = Anchor.TOP_CENTER;
			}
			else
			{
				Anchor = Anchor.BOTTOM_CENTER;
			}

			// Old content and running frame animations are cleared before the new lines are added.
			mLines.clearLines();
			this.stopAnimations();

			// Finish help: an emphasised headline, then a sentence with the finish button image,
			// sized 60 by 60 and cut from the pen window sheet, placed inline between two text
			// pieces.
			if( showFinishHelp )
			{
				mLines.setTextAttributes( mMyGame.StandardFont, 0.6f, LiceGame.EMPHASIS_COLOR );
				mLines.addVertPadding( 12 );
				mLines.addText( new string[] { Properties.Resources.helpBox_msg_doodleComplete } );

				mLines.setTextAttributes( mMyGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR );
				mLines.addText( new string[] { " " + Properties.Resources.helpBox_msg_clickFinishButton } );

				mLines.addHorzPadding( 10 );

				ImageElem finishButton = new ImageElem( "Images/Pen With Ink Window", Doodle.FINISH_BUTTON_SOURCE_RECT, Color.White, mMyGame.Content );
				finishButton.setSize( 60, 60 );
				mLines.addElem( finishButton );

				mLines.addHorzPadding( 10 );

				mLines.addText( new string[] { Properties.Resources.helpBox_msg_toContinue } );

				mLines.addVertPadding( 13 );
			}
			else
			{
				mLines.setTextAttributes( mMyGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR );
				// The tutorial text is looked up by a key built from the current doodle index, so
				// index 3 reads the resource tutorialHelpBox_msg_3 in the current culture.
				mLines.addText( new string[] { 
					Properties.Resources.ResourceManager.GetString( "tutorialHelpBox_msg_" + ( ( LiceGame )mMyGame ).Doodle.Index, 
					Properties.Resources.Culture ) 
				} );

				mLines.addVertPadding( 5 );

				mLines.setTextAttributes( mMyGame.StandardFont, 0.5f, LiceGame.TEXT_COLOR );

				// Each control hint is an icon plus a short label at scale 0.5, preceded by the
				// same horizontal gap.
				mLines.addHorzPadding( PADDING_BETWEEN_HELP_ITEMS );
				mLines.addElem( new ImageElem( "Images/Icons", talvidor.UI.Message.LEFT_BUTTON_MOUSE, Color.White, mMyGame.Content ) );
				mLines.addText( new string[] { ": " + Properties.Resources.helpBox_msg_draw } );

				mLines.addHorzPadding( PADDING_BETWEEN_HELP_ITEMS );
				mLines.addElem( new ImageElem( "Images/Icons", talvidor.UI.Message.RIGHT_BUTTON_MOUSE, Color.White, mMyGame.Content ) );
				mLines.addText( new string[] { ": " + Properties.Resources.helpBox_msg_erase } );

				mLines.addHorzPadding( PADDING_BETWEEN_HELP_ITEMS );
				mLines.addElem( new ImageElem( "Images/Icons", talvidor.UI.Message.WHEEL_MOUSE, Color.White, mMyGame.Content ) );
				mLines.addText( new string[] { ": " + Properties.Resources.helpBox_msg_zoom } );

				mLines.addHorzPadding( PADDING_BETWEEN_HELP_ITEMS );
				mLines.addText( new string[] { Properties.Resources.helpBox_msg_click + " " } );
				mLines.addElem( new ImageElem( "Images/Icons", talvidor.UI.SideButton.ICON_SOURCE_RECTS[ 3 ], LiceGame.EMPHASIS_COLOR, mMyGame.Content ) );
				mLines.addText( new string[] { " " + Properties.Resources.helpBox_msg_helpAndOptions } );
				
				mLines.addHorzPadding( PADDING_BETWEEN_HELP_ITEMS );
			}

			// Bounds depend on the lines just added, so layout must be recalculated after every
			// rebuild.
			base.calcBoundsAndPositions();
		}

		#endregion
	}
}
