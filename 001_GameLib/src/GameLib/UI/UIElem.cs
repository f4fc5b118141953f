/*
 * Base for UI elements that draw themselves with a SpriteBatch and place themselves relative to a
 * parent. setPosInfo stores the anchor position, parent width and alignment, then calls updatePos.
 * updatePos asks the subclass's calculatePos for an exact position and keeps a rounded copy of it
 * for drawing.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameLib.UI
{
    public abstract class UIElem
    {
        #region Fields
        
        /// <summary>
        /// calculatePos writes mPos, but only updatePos refreshes mRoundedPos, so the rounded copy
        /// stays stale until updatePos runs.
        /// </summary>
        protected Vector2 mPos, mRoundedPos;

        protected Align mParentAlign;
        protected float mParentWidth;

        protected Vector2 mOriPos;
        
        protected Vector2 mOrigin;

        protected Vector2 mBounds;

        #endregion

        #region Properties

        public Vector2 RoundedPos
        {
            get { return mRoundedPos; }
        }

        public Align ParentAlign
        {
            get { return mParentAlign; }
        }

        public float ParentWidth
        {
            get { return mParentWidth; }
        }

        public Vector2 OriPos
        {
            get { return mOriPos; }
        }

        public Vector2 Origin
        {
            get { return mOrigin; }
        }

        public Vector2 Bounds
        {
            get { return mBounds; }
        }

        #endregion

        #region Methods

        public abstract void draw(SpriteBatch spriteBatch);

        public virtual void setPosInfo(Vector2 oriPos, float parentWidth, Align align)
        {
            mOriPos = oriPos;
            mParentWidth = parentWidth;
            mParentAlign = align;

            // Recalculating right away keeps RoundedPos in step with the anchor data just stored.
            updatePos();
        }

        protected abstract void calculatePos();

        public void updatePos()
        {
            // calculatePos must run first, because the rounding below reads the mPos it produces.
            calculatePos();

            // SpriteBatch.Draw does not round or floor coordinates, leading to flickering when scrolling
            // Piggyback them and store them here
            mRoundedPos.X = (float)Math.Round(mPos.X);
            mRoundedPos.Y = (float)Math.Round(mPos.Y);
        }

        #endregion

        #region Construction

        protected UIElem()
        {
        }

        #endregion
    }
}
