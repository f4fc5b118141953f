/*
 * Draws a tinted background texture, either stretched over a padded rectangle or as a nine-slice
 * grid. In a nine-slice grid, the corners keep their pixel size, the edges stretch along one axis
 * and the center stretches both ways. The 9-grid constructors cut the texture into source
 * rectangles once. setDestination computes the matching destination rectangles, and it must be
 * called before draw places anything. Color and Alpha stay in sync, and Alpha is also pushed to
 * the attached sprites. Sprites are drawn on top of the background, and any added animations
 * advance through update.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameLib.SafeAsset;
using Microsoft.Xna.Framework.Content;
using GameLib.Animation;
using GameLib.Scene;

namespace GameLib.UI
{
    public class UIBackground : ColorAnimationTarget, AlphaAnimationTarget
    {
        private SafeTexture2D mTexture;
        protected List<ISprite> mSprites;
        protected AnimationContainer mAnimations;

        private Color mColor;
        private float mAlpha;
        private Rectangle mDestination;
        private int mPadding;

        /// <summary>
        /// Set only by the 9-grid constructors; the destination and draw code choose between the
        /// two modes based on it.
        /// </summary>
        private bool mUse9Grid;
        private int m9GridTopFrame;
        private int m9GridBottomFrame;
        private int m9GridLeftFrame;
        private int m9GridRightFrame;
        // source corners
        private Rectangle m9GridTopLeftSource;
        private Rectangle m9GridTopRightSource;
        private Rectangle m9GridBottomLeftSource;
        private Rectangle m9GridBottomRightSource;
        // source edges
        private Rectangle m9GridTopSource;
        private Rectangle m9GridBottomSource;
        private Rectangle m9GridLeftSource;
        private Rectangle m9GridRightSource;
        // source center
        private Rectangle m9GridCenterSource;
        // dest corners
        private Rectangle m9GridTopLeftDest;
        private Rectangle m9GridTopRightDest;
        private Rectangle m9GridBottomLeftDest;
        private Rectangle m9GridBottomRightDest;
        // dest edges
        private Rectangle m9GridTopDest;
        private Rectangle m9GridBottomDest;
        private Rectangle m9GridLeftDest;
        private Rectangle m9GridRightDest;
        // dest center
        private Rectangle m9GridCenterDest;

        public Color Color
        {
            get { return mColor; }
            set
            {
                mColor = value;
                // Keeps mAlpha consistent with the byte alpha, for example A 51 gives 0.2.
                mAlpha = (float)value.A / (float)byte.MaxValue;
            }
        }
        public float Alpha
        {
            get { return mAlpha; }
            set
            {
                mAlpha = value;
                // Truncates to a byte, so 0.5 becomes 127.
                mColor.A = (byte)((float)byte.MaxValue * value);
                // mSprites is created lazily by addSprite, so it may still be null here.
                if (mSprites != null)
                {
                    foreach (ISprite sprite in mSprites)
                    {
                        sprite.Alpha = value;
                    }
                }
            }
        }
        public Rectangle Destination
        {
            get { return mDestination; }
        }
        public int Padding
        {
            get { return mPadding; }
        }
        public bool Use9Grid
        {
            get { return mUse9Grid; }
        }
        public int Value9GridTopFrame
        {
            get { return m9GridTopFrame; }
        }
        public int Value9GridBottomFrame
        {
            get { return m9GridBottomFrame; }
        }
        public int Value9GridLeftFrame
        {
            get { return m9GridLeftFrame; }
        }
        public int Value9GridRightFrame
        {
            get { return m9GridRightFrame; }
        }

        /// <summary>
        /// With no texture name, a white texture is used so that the color alone shows.
        /// </summary>
        public UIBackground(Color color, int padding, ContentManager content)
            : this("Images/white", color, padding, content)
        {
        }

        public UIBackground(String textureName, Color color, int padding, ContentManager content)
            : this(textureName, color, (float)color.A / (float)byte.MaxValue, padding, content)
        {
        }

        public UIBackground(String textureName, Color color, float alpha, int padding, ContentManager content)
        {
            mTexture = SafeTexture2D.get(textureName, content);
            // The alpha argument replaces the color's own alpha byte.
            mColor = new Color(color.R, color.G, color.B, (byte)((float)byte.MaxValue * alpha));
            mAlpha = alpha;
            mPadding = padding;
        }

        public UIBackground(String textureName, Color color, int topFrame, int bottomFrame, int leftFrame, int rightFrame, ContentManager content)
            : this(textureName, color, 1f, topFrame, bottomFrame, leftFrame, rightFrame, content)
        {
        }

        /// <summary>
        /// 9-grid backgrounds chain with padding 0, because the frame widths take the place of
        /// padding.
        /// </summary>
        public UIBackground(String textureName, Color color, float alpha, int topFrame, int bottomFrame, int leftFrame, int rightFrame, ContentManager content) : this(textureName, color, alpha, 0, content)
        {
            mUse9Grid = true;

            // source corners
            m9GridTopLeftSource = new Rectangle(0, 0, leftFrame, topFrame);
            // For a 64×64 texture with every frame 8, this is (56, 0, 8, 8). The top edge is (8,
            // 0, 48, 8) and the center is (8, 8, 48, 48).
            m9GridTopRightSource = new Rectangle(mTexture.Asset.Width - rightFrame, 0, rightFrame, topFrame);
            m9GridBottomLeftSource = new Rectangle(0, mTexture.Asset.Height - bottomFrame, leftFrame, bottomFrame);
            m9GridBottomRightSource = new Rectangle(mTexture.Asset.Width - rightFrame, mTexture.Asset.Height - bottomFrame, rightFrame, bottomFrame);
            // source edges
            m9GridTopSource = new Rectangle(leftFrame, 0, mTexture.Asset.Width - leftFrame - rightFrame, topFrame);
            m9GridBottomSource = new Rectangle(leftFrame, mTexture.Asset.Height - bottomFrame, mTexture.Asset.Width - leftFrame - rightFrame, bottomFrame);
            // Frame sizes larger than the texture give negative widths or heights here; nothing
            // checks for that.
            m9GridLeftSource = new Rectangle(0, topFrame, leftFrame, mTexture.Asset.Height - topFrame - bottomFrame);
            m9GridRightSource = new Rectangle(mTexture.Asset.Width - rightFrame, topFrame, rightFrame, mTexture.Asset.Height - topFrame - bottomFrame);
            // source center
            m9GridCenterSource = new Rectangle(leftFrame, topFrame, mTexture.Asset.Width - leftFrame - rightFrame, mTexture.Asset.Height - topFrame - bottomFrame);
            
            // Kept for setDestination, which sizes the destination corners and edges from these
            // values.
            m9GridTopFrame = topFrame;
            m9GridBottomFrame = bottomFrame;
            m9GridLeftFrame = leftFrame;
            m9GridRightFrame = rightFrame;
        }

        public void update(float elapsedSeconds)
        {
            // Does nothing until addAnimation has created the container.
            if (mAnimations != null)
            {
                mAnimations.update(elapsedSeconds);
            }
        }

        public void draw(SpriteBatch spriteBatch)
        {
            // Without the grid, the whole texture is stretched over mDestination.
            if (!mUse9Grid)
            {
                spriteBatch.Draw(mTexture.Asset, mDestination, mColor);
            }
            else
            {
                // corners
                spriteBatch.Draw(mTexture.Asset, m9GridTopLeftDest, m9GridTopLeftSource, mColor);
                // Each slice is scaled by SpriteBatch to fit its destination rectangle, so the
                // corners stay at their frame size.
                spriteBatch.Draw(mTexture.Asset, m9GridTopRightDest, m9GridTopRightSource, mColor);
                spriteBatch.Draw(mTexture.Asset, m9GridBottomLeftDest, m9GridBottomLeftSource, mColor);
                spriteBatch.Draw(mTexture.Asset, m9GridBottomRightDest, m9GridBottomRightSource, mColor);
                
                // edges
                spriteBatch.Draw(mTexture.Asset, m9GridTopDest, m9GridTopSource, mColor);
                spriteBatch.Draw(mTexture.Asset, m9GridBottomDest, m9GridBottomSource, mColor);
                spriteBatch.Draw(mTexture.Asset, m9GridLeftDest, m9GridLeftSource, mColor);
                spriteBatch.Draw(mTexture.Asset, m9GridRightDest, m9GridRightSource, mColor);

                // middle
                spriteBatch.Draw(mTexture.Asset, m9GridCenterDest, m9GridCenterSource, mColor);
            }

            // Sprites are drawn after the background so they appear on top of it.
            if (mSprites != null)
            {
                foreach (ISprite sprite in mSprites)
                {
                    sprite.draw(spriteBatch);
                }
            }
        }

        public virtual void setDestination(int x, int y, int width, int height)
        {
            // Grows the rectangle by the padding on every side, so x 100, y 50, w 200, h 80 with
            // padding 10 becomes (90, 40, 220, 100).
            mDestination = new Rectangle(x - mPadding, y - mPadding, width + mPadding * 2, height + mPadding * 2);
            // In grid mode the frames lie outside the given rectangle, and the center fills it
            // exactly. With frames of 8 and x 100, y 50, the top-left slice lands at (92, 42, 8,
            // 8).
            if (mUse9Grid)
            {
                // corners
                m9GridTopLeftDest = new Rectangle(x - m9GridLeftFrame, y - m9GridTopFrame, m9GridLeftFrame, m9GridTopFrame);
                // Right-side slices start at x + width, just past the center.
                m9GridTopRightDest = new Rectangle(x + width, y - m9GridTopFrame, m9GridRightFrame, m9GridTopFrame);
                m9GridBottomLeftDest = new Rectangle(x - m9GridLeftFrame, y + height, m9GridLeftFrame, m9GridBottomFrame);
                m9GridBottomRightDest = new Rectangle(x + width, y + height, m9GridRightFrame, m9GridBottomFrame);
                // edges
                m9GridTopDest = new Rectangle(x, y - m9GridTopFrame, width, m9GridTopFrame);
                // Bottom slices start at y + height, just below the center.
                m9GridBottomDest = new Rectangle(x, y + height, width, m9GridBottomFrame);
                m9GridLeftDest = new Rectangle(x - m9GridLeftFrame, y, m9GridLeftFrame, height);
                m9GridRightDest = new Rectangle(x + width, y, m9GridRightFrame, height);
                // middle
                m9GridCenterDest = new Rectangle(x, y, width, height);
            }
        }

        public virtual void setDestination(Rectangle dest)
        {
            setDestination(dest.X, dest.Y, dest.Width, dest.Height);
        }

        public virtual void setDestination(Vector2 pos, Vector2 bounds)
        {
            setDestination((int)pos.X, (int)pos.Y, (int)bounds.X, (int)bounds.Y);
        }

        public void setCenteredDestinationWithOriginalTextureSize()
        {
            // Centers the texture at its own size in a 1280×720 area using integer division, so a
            // 200×100 texture lands at (540, 310).
            setDestination(
                1280 / 2 - mTexture.Asset.Width / 2,
                720 / 2 - mTexture.Asset.Height / 2,
                mTexture.Asset.Width,
                mTexture.Asset.Height);
        }

        public void addSprite(ISprite sprite)
        {
            // Created on first use; draw and the Alpha setter skip sprites while the list is null.
            if (mSprites == null)
            {
                mSprites = new List<ISprite>();
            }
            mSprites.Add(sprite);
        }

        public void addAnimation(AnimationBase animation)
        {
            // Created on first use, so update does no work for backgrounds without animations.
            if (mAnimations == null)
            {
                mAnimations = new AnimationContainer();
            }
            mAnimations.add(animation);
        }
    }
}
