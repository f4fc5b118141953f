/*
 * Base for the game's drawable screens. Each component starts hidden and disabled, and Initialize
 * loads the two pen cursor textures. A full-screen white overlay handles fading. startFadeIn sets
 * the overlay opaque, and each updateFadeInOut call lowers it by 10 until clear. startFadeOut sets
 * it clear and stores a callback, and each call raises it by 10; on reaching 255 the callback runs
 * and true is returned. Subclasses call updateFadeInOut from their update and drawFadeInOut when
 * drawing, through the game's shared sprite batch. The static arrays give source rectangles in a
 * cursor sheet, plus three ink tips with origins at matching indices.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameLib;
using GameLib.SafeAsset;
using GameLib.Scene;

namespace talvidor
{
    public abstract class DrawableLiceGameComponent : DrawableGameComponent
    {
        // cursor source/origin
        public static readonly Vector2 CURSOR_ORIGIN = new Vector2(3f, 3f);
        /// <summary>
        /// Indexed by cursor kind, in the order given by the trailing comments.
        /// </summary>
        public static readonly Rectangle[] CURSOR_SOURCES =
            { new Rectangle(297, 421, 205, 193),    // scissors open
              new Rectangle(728, 653, 307, 289),    // lice
              new Rectangle(358, 0, 409, 385),      // liceboard
              new Rectangle(502, 385, 179, 212),    // scissors closed
              new Rectangle(767, 337, 268, 316),    // tear dress
              new Rectangle( 0, 0, 358, 421),       // exit door
              new Rectangle( 297, 614, 150, 225),   // exit hand
              new Rectangle( 767, 0, 223, 337),     // face
              new Rectangle( 0, 421, 297, 448 ) };  // backside

        // cursor tip origins & sources
        public static readonly Vector2[] CURSOR_TIP_ORIGINS = {new Vector2(5, 5), new Vector2(9, 9), new Vector2(13, 13)};
        /// <summary>
        /// Same order as CURSOR_TIP_ORIGINS: index 0 is no ink, 2 is lots of ink.
        /// </summary>
        public static readonly Rectangle[] CURSOR_TIP_SOURCES = 
            {new Rectangle(1019, 0, 11, 11), // no ink
             new Rectangle(990, 29, 20, 20), // some ink
             new Rectangle(990, 0, 29, 29)}; // lots of ink
        

        /// <summary>
        /// Write-only; whatever value is set becomes the starting point for the next
        /// updateFadeInOut step.
        /// </summary>
        public byte FadeInAndOutAlpha
        {
            set 
            {
                mFadeInAndOutAlpha = value; 
            }
        }

        protected DrawableLiceGameComponent(LiceGame myGame)
            : base(myGame)
        {
            mMyGame = myGame;
            mFadeTexture = new SafeTexture2D("Images/white", mMyGame.Content);
            this.Visible = false;
            this.Enabled = false;
        }

        public override void Initialize()
        {
            base.Initialize();
            // Index 0 is the pen without ink and 1 the pen with ink.
            mCursorTexture = new SafeTexture2D[2];
            mCursorTexture[0] = SafeTexture2D.get("Images/Pen Without Ink Window", mMyGame.Content);
            mCursorTexture[1] = SafeTexture2D.get("Images/Pen With Ink Window", mMyGame.Content);
        }

        // use when component being reactivated
        public void startFadeIn()
        {
            mFadeInAndOutAlpha = 255;
            // A null processor marks the fade-in direction in updateFadeInOut.
            mFadeOutEndProcessor = null;
        }
        // use when screen component being deactivated
        public void startFadeOut(FadeOutEndProcessor processor)
        {
            mFadeInAndOutAlpha = 0;
            mFadeOutEndProcessor = processor;
        }
        protected bool updateFadeInOut()
        {
            if (mFadeOutEndProcessor == null)
            {
                // From 255, 25 steps reach 5 and a 26th clamps to 0; fade-in never returns true.
                if (mFadeInAndOutAlpha > 0)
                {
                    mFadeInAndOutAlpha = (byte)Math.Max(mFadeInAndOutAlpha - 10, 0);
                }
                return false;
            }
            else
            {
                // From 0 the alpha climbs 10, 20 … 250, and the 26th call clamps 260 to 255, runs
                // the processor and returns true.
                mFadeInAndOutAlpha = (byte)Math.Min(mFadeInAndOutAlpha + 10, 255);
                if (mFadeInAndOutAlpha == 255)
                {
                    mFadeOutEndProcessor();
                    return true;
                }
                return false;
            }
        }
        protected void drawFadeInOut()
        {
            // At alpha 0 nothing is drawn, so a finished fade-in costs no overlay.
            if (mFadeInAndOutAlpha > 0)
            {
                mMyGame.mSpriteBatch.Draw(mFadeTexture.Asset, GameBase.SCREEN_AREA, new Color((byte)255, (byte)255, (byte)255, mFadeInAndOutAlpha));
            }
        }

        protected LiceGame mMyGame;
        protected Vector2 mCursorPos;
        protected SafeTexture2D[] mCursorTexture;
        private SafeTexture2D mFadeTexture;
        protected FadeOutEndProcessor mFadeOutEndProcessor;
        protected byte mFadeInAndOutAlpha;
    }
}
