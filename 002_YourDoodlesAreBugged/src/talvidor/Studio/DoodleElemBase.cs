/*
 * Extends ElemBase with a sprite element index, a rotation and SpriteEffects flip bits. Setting
 * Rotation through the property reports the change to the shared UserDoodle.sChangeWatcher with
 * RECORD_RESET. flip mirrors the element by changing its rotation and flip bits. Subclasses supply
 * serialization and drawing through write and draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameLib.IO;

namespace talvidor.Studio
{
    public abstract class DoodleElemBase : ElemBase
    {
        public float Rotation
        {
            get { return mRotation; }
            set
            {
                // Only a real change notifies the watcher, so assigning the same angle again does
                // not trigger a record reset.
                if (mRotation != value)
                {
                    mRotation = value;
                    UserDoodle.sChangeWatcher.notifyDoodleChange(ChangeWatcher.Flag.RECORD_RESET);
                }
            }
        }

        public SpriteEffects SpriteEffects
        {
            get { return mSpriteEffects; }
        }

        public virtual bool IsHoney
        {
            get { return false; }
        }

        public DoodleElemBase(int elemIndex, Rectangle posRect, Vector2? pos, float rotation, SpriteEffects spriteEffects)
            : base(posRect, pos)
        {
            mElemIndex = elemIndex;
            mRotation = rotation;
            mSpriteEffects = spriteEffects;
        }

        /// <summary>
        /// Scales the rectangle against a 64-pixel base: a 200x100 rect gives (3.125, 1.5625).
        /// </summary>
        public Vector2 getHighlightScale()
        {
            return new Vector2(
                mPosRect.Width / 64f,
                mPosRect.Height / 64f);
        }

        public override void flip(float originPos, bool horizontal)
        {
            base.flip(originPos, horizontal);

            if (horizontal)
            {
                // Mirroring negates the angle. The horizontal bit toggles: None becomes
                // FlipHorizontally, FlipHorizontally alone becomes None, and both bits set leaves
                // only FlipVertically.
                mRotation = -mRotation;
                if ((mSpriteEffects & SpriteEffects.FlipHorizontally) == 0)
                    mSpriteEffects |= SpriteEffects.FlipHorizontally;
                else mSpriteEffects = mSpriteEffects == SpriteEffects.FlipHorizontally ? 0 : SpriteEffects.FlipVertically;
            }
            else
            {
                // The vertical bit toggles the same way. Both branches assign mRotation directly,
                // so flip does not go through the Rotation setter's notification.
                if ((mSpriteEffects & SpriteEffects.FlipVertically) == 0)
                    mSpriteEffects |= SpriteEffects.FlipVertically;
                else mSpriteEffects = mSpriteEffects == SpriteEffects.FlipVertically ? 0 : SpriteEffects.FlipHorizontally;
                mRotation = -mRotation;
            }
        }

        public abstract void write(TypedWriter writer);
        public abstract void draw(SpriteBatch spriteBatch, Vector2 offset);

        protected int mElemIndex;
        protected float mRotation;
        protected SpriteEffects mSpriteEffects;
    }
}
