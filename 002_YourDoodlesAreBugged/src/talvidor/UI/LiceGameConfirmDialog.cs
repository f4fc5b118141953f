/*
 * A modal message dialog with a title, optional wrapped text and a single OK button; Enter or
 * Escape also confirm. Both paths end in choiceSelected with choice 0, the index of the only
 * button.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameLib.Input;
using GameLib.UI;
using GameLib.Animation;
using GameLib.Animation.Predef;

namespace talvidor.UI
{
	public class LiceGameConfirmDialog : LiceGameDialog
	{
		#region fields

		private KeyControl mEnterKey = KeyControl.getControl( Keys.Enter );
		private KeyControl mEscKey = KeyControl.getControl( Keys.Escape );

		#endregion

		#region methods

		public LiceGameConfirmDialog( string title, string additionalText, bool startInDimState, bool endInDimState, LiceGame myGame, ChoiceProcessorDelegate choiceDelegate )
			: base( 25, startInDimState, myGame, choiceDelegate )
		{
			mEndInDimState = endInDimState;

			// create contents
			mLines.setTextAttributes( myGame.StandardFont, LiceGame.EMPHASIS_COLOR );
			mLines.addText( new string[] { title } );
			// Optional text is set smaller, in the normal colour, and wrapped at 800 width below a
			// break.
			if( additionalText != null )
			{
				mLines.addBreak();

				mLines.setTextAttributes( myGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR );
				mLines.addParagraph( 800, additionalText );
			}
			mLines.addVertPadding( 30 );

			addButton( Properties.Resources.msg_ok, 0.75f, MAIN_BUTTON_COLOR, 100, confirm );

			base.calcBoundsAndPositions();
		}

		public override void update( KeyboardState keyboard, MouseState mouse, float elapsedSeconds )
		{
			base.update( keyboard, mouse, elapsedSeconds );

			// Keys are ignored while the dialog is showing or hiding, so a pressed key cannot
			// confirm during the transition.
			if( mShowAnimation.isRunning() || mHideAnimation.isRunning() )
				return;

			if( mEscKey.isTriggered( keyboard, elapsedSeconds ) || mEnterKey.isTriggered( keyboard, elapsedSeconds ) )
			{
				confirm();
			}
		}

		public void confirm()
		{
			choiceSelected( 0, true );
		}

		public void setFadeOutDoodle( bool fadeOut )
		{
			mFadeOutDoodle = fadeOut;
		}

		#endregion
	}

}
