/*
 * A button backdrop built from the "Images/Button Background" texture, tinted with the given
 * colour and loaded through the game's ContentManager; the colour is also stored for ButtonColor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameLib.UI;

namespace talvidor.UI
{
    public class ButtonBackground : UIBackground
    {
        private Color mButtonColor;

        public Color ButtonColor
        {
            get { return mButtonColor; }
            set { mButtonColor = value; }
        }

        public ButtonBackground(Color buttonColor, LiceGame myGame) :base("Images/Button Background", buttonColor, 
            20 - 13, 20 - 13, 20 - 5, 20 - 5, myGame.Content)
        {
            mButtonColor = buttonColor;
        }
    }
}
