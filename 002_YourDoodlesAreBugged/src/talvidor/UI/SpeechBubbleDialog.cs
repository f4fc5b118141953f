/*
 * Dialog drawn as a speech-bubble image anchored top-centre, whose show and hide animations scale
 * it about the point (990, 600).
 */
using GameLib;
using GameLib.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace talvidor.UI
{
	public class SpeechBubbleDialog : LiceGameDialog
	{
		public SpeechBubbleDialog (bool startInDimState, LiceGame myGame, ChoiceProcessorDelegate choiceDelegate)
		: base (0, startInDimState, myGame, choiceDelegate)
		{
			Anchor = Anchor.TOP_CENTER;
			Padding = 0;
			Background = new UIBackground ("Images/Blue Louse and Speech Bubble", Color.White, 0, myGame.Content);
		}

		/// <summary>
		/// Uses the centred destination at the texture's own size, keeping its X and size but
		/// placing the top at y = 50.
		/// </summary>
		protected void setBackgroundSize ()
		{
			Background.setCenteredDestinationWithOriginalTextureSize ();
			Rectangle dest = Background.Destination;
			dest.Y = 50;
			Background.setDestination (dest.X, 50, dest.Width, dest.Height);
		}


		protected override void updateTransformMatrixForShow (float currentValue)
		{
			// Translating by (-990, -600), scaling and translating back scales about (990, 600);
			// at 0.5, a point at (1190, 600) maps to (1090, 600).
			mTransformMatrix = Matrix.CreateTranslation (-990, -600, 0)
							 * Matrix.CreateScale (currentValue)
							 * Matrix.CreateTranslation (990, 600, 0);
		}

		protected override void updateTransformMatrixForHide (float currentValue)
		{
			// Hiding reuses the same scaling, so both animations work about the same point.
			updateTransformMatrixForShow (currentValue);
		}
	}
}
