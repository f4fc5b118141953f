/*
 * Draws a framed, semi-transparent HUD panel from a shared icon sheet and a plain background
 * texture. The panel sits in the left or right screen corner. Its alpha is applied to all of its
 * colours. Changing PosIsTop starts a fade-out; update then flips the panel between the top and
 * bottom edge and fades it back in. setWidth widens the frame, keeping a right-hand panel's right
 * edge fixed, and getInnerPos gives callers the content origin inside the frame.
 */
using GameLib.Animation;
using GameLib.Animation.Predef;
using GameLib.SafeAsset;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace talvidor
{
public class HudBox : AlphaAnimationTarget
    {
        public const int TEXTURE_UNIT = 25;
        /// <summary>
        /// Integer division makes this 12, not 12.5; every inset below uses 12.
        /// </summary>
        public const int TEXTURE_UNIT_HALF = TEXTURE_UNIT / 2;
        public const int CONTENT_HEIGHT = 50;
        public const float FADE_DURATION = 0.25f;

        private SafeTexture2D mTexture;
        private SafeTexture2D mBackground;
        private Rectangle mPosition;
        /// <summary>
        /// Chooses the sheet row and column used for edges and corners, and whether setWidth
        /// re-anchors X.
        /// </summary>
        private bool mLeft;
        private AnimationBase mFadeAnimation;
        protected Color mTextureColor;
        protected Color mTextColor;
        protected Color mEmphasisTextColor;
        protected Color mBackgroundColor;

        private static readonly Color BACKGROUND_COLOR = new Color(255, 255, 203);
        private bool mPosIsTop;
        private float mAlpha;

        /// <summary>
        /// While a fade-out runs, mPosIsTop still holds the old side, so the getter reports the
        /// side the panel is heading to. The setter compares against the stored side, so a repeated
        /// set during the fade restarts the fade-out but never flips twice.
        /// </summary>
        public bool PosIsTop
        {
            get { return mFadeAnimation is AlphaFadeOut ? !mPosIsTop : mPosIsTop; }
            set
            {
                if (value != mPosIsTop)
                {
                    mFadeAnimation = new AlphaFadeOut(this, FADE_DURATION);
                    mFadeAnimation.start();
                }
            }
        }

        public float Alpha
        {
            get { return mAlpha; }
            set
            {
                if (mAlpha != value)
                {
                    mAlpha = value;
                    // Truncates: 0.5 gives 127, 1 gives 255.
                    byte a = (byte) (mAlpha*255);
                    mTextureColor.A = a;
                    mTextColor.A = a;
                    mEmphasisTextColor.A = a;
                    mBackgroundColor.A = a;
                }
            }
        }

        public HudBox(LiceGame myGame, bool left)
        {
            mTexture = SafeTexture2D.get("Images/Icons", myGame.Content);
            mBackground = SafeTexture2D.get("Images/white", myGame.Content);
            mLeft = left;
            mPosIsTop = true;
            // Height starts at 100 (four units) and width at 1 until setWidth is called; a right
            // panel's X is also replaced there.
            if (left)
                mPosition = new Rectangle(TEXTURE_UNIT, TEXTURE_UNIT, 1, 4*TEXTURE_UNIT);
            else
                mPosition = new Rectangle(1, TEXTURE_UNIT, 1, 4*TEXTURE_UNIT);
            mAlpha = 1;
            mTextureColor = Color.White;
            mTextColor = LiceGame.TEXT_COLOR;
            mEmphasisTextColor = LiceGame.EMPHASIS_COLOR;
            mBackgroundColor = BACKGROUND_COLOR;
        }

        public void update(float elapsedSeconds)
        {
            if (mFadeAnimation != null)
            {
                mFadeAnimation.update(elapsedSeconds);
                if (!mFadeAnimation.isRunning())
                {
                    if (mFadeAnimation is AlphaFadeOut)
                    {
                        mFadeAnimation = new AlphaFadeIn(this, FADE_DURATION);
                        mFadeAnimation.start();
                        // The move happens only once the box has fully faded out. Bottom placement
                        // puts the lower edge at 695, so a 100-high box gets Y 595.
                        mPosIsTop = !mPosIsTop;
                        if (mPosIsTop)
                            mPosition.Y = TEXTURE_UNIT;
                        else
                            mPosition.Y = 695 - mPosition.Height;
                    }
                    else mFadeAnimation = null;
                }
            }
        }

        public void draw(SpriteBatch spriteBatch)
        {
            // The background is inset by 12 on each side and shrunk by 25, so the frame edges
            // overlap its border.
            spriteBatch.Draw(mBackground.Asset,
                new Rectangle(
                    mPosition.X + TEXTURE_UNIT_HALF,
                    mPosition.Y + TEXTURE_UNIT_HALF,
                    mPosition.Width - TEXTURE_UNIT,
                    mPosition.Height - TEXTURE_UNIT),
                mBackgroundColor);

            // Edge strips come from sheet row 0 for left panels and row 25 for right panels. Each
            // strip is cut to the inner length (size minus 25).
            int offset = mLeft ? 0 : TEXTURE_UNIT;
            spriteBatch.Draw(mTexture.Asset, 
                new Vector2(mPosition.X + TEXTURE_UNIT_HALF, mPosition.Y), 
                new Rectangle(0, offset, mPosition.Width - TEXTURE_UNIT, TEXTURE_UNIT), mTextureColor);
            spriteBatch.Draw(mTexture.Asset,
                new Vector2(mPosition.X + TEXTURE_UNIT_HALF, mPosition.Y + mPosition.Height - TEXTURE_UNIT), 
                new Rectangle(0, offset, mPosition.Width - TEXTURE_UNIT, TEXTURE_UNIT), mTextureColor, 
                0, Vector2.Zero, 1, SpriteEffects.FlipVertically, 0);
            // The side edges reuse the same horizontal strip rotated by -90 and +90 degrees. The
            // left one is anchored at its bottom end and the right one at its top end.
            spriteBatch.Draw(mTexture.Asset,
                new Vector2(mPosition.X, mPosition.Y + mPosition.Height - TEXTURE_UNIT_HALF),
                new Rectangle(0, offset, mPosition.Height - TEXTURE_UNIT, TEXTURE_UNIT), mTextureColor,
                -MathHelper.PiOver2, Vector2.Zero, 1, SpriteEffects.None, 0);
            spriteBatch.Draw(mTexture.Asset,
                new Vector2(mPosition.X + mPosition.Width, mPosition.Y + TEXTURE_UNIT_HALF),
                new Rectangle(0, offset, mPosition.Height - TEXTURE_UNIT, TEXTURE_UNIT), mTextureColor,
                MathHelper.PiOver2, Vector2.Zero, 1, SpriteEffects.None, 0);


            // Corners are 25-pixel tiles on sheet row 50, in columns offset+0, +25, +50 and +75
            // for top-left, top-right, bottom-left and bottom-right. Right panels start 100 pixels
            // further along.
            offset = mLeft ? 0 : 4*TEXTURE_UNIT;
            spriteBatch.Draw(mTexture.Asset, new Vector2(mPosition.X, mPosition.Y), 
                new Rectangle(offset, CONTENT_HEIGHT, TEXTURE_UNIT, TEXTURE_UNIT), mTextureColor);
            spriteBatch.Draw(mTexture.Asset,
                new Vector2(mPosition.X + mPosition.Width - TEXTURE_UNIT, mPosition.Y), 
                new Rectangle(offset + TEXTURE_UNIT, CONTENT_HEIGHT, TEXTURE_UNIT, TEXTURE_UNIT), mTextureColor);
            spriteBatch.Draw(mTexture.Asset,
                new Vector2(mPosition.X, mPosition.Y + mPosition.Height - TEXTURE_UNIT),
                new Rectangle(offset + CONTENT_HEIGHT, CONTENT_HEIGHT, TEXTURE_UNIT, TEXTURE_UNIT), mTextureColor);
            spriteBatch.Draw(mTexture.Asset,
                new Vector2(mPosition.X + mPosition.Width - TEXTURE_UNIT, mPosition.Y + mPosition.Height - TEXTURE_UNIT),
                new Rectangle(offset + 3 * TEXTURE_UNIT, CONTENT_HEIGHT, TEXTURE_UNIT, TEXTURE_UNIT), mTextureColor);
        }

        public void setWidth(int width, bool allowShrink)
        {
            // Without allowShrink, the width only grows, so shorter content keeps the widest size
            // seen.
            if (allowShrink || width > mPosition.Width)
            {
                mPosition.Width = width;
                if (!mLeft)
                    mPosition.X = 1255 - mPosition.Width;
            }
        }

        public Vector2 getInnerPos()
        {
            // The content origin is a full unit inside the outer corner, e.g. (50, 50) for a left
            // panel at the top.
            return new Vector2(mPosition.X + TEXTURE_UNIT, mPosition.Y + TEXTURE_UNIT);
        }
    }
}
