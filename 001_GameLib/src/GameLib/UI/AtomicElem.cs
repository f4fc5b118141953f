/*
 * Base for single UI elements that animations can move, rotate, scale, fade and recolor. Color and
 * Alpha are kept in step: setting either rewrites the other. Positions are stored both exactly and
 * rounded to whole pixels, so animations can move in fractions while drawing stays on pixel
 * boundaries.
 */
using System;
using GameLib.Animation;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameLib.UI
{
	public abstract class AtomicElem : UIElem, UniformScaleAnimationTarget, RotateAnimationTarget2D, AlphaAnimationTarget, ColorAnimationTarget, MoveAnimationTarget2D
	{
		protected LineElem mParentLine;
		protected float mRotation, mScale;
		protected Color mColor;
		protected float mAlpha;

		public LineElem ParentLine {
			set {
				mParentLine = value;
			}
		}

		// your implementation MUST call calculateOriginFromBounds() (when applicable)!
		
		public virtual float Rotation {
			get {
				return mRotation;
			}
			set {
				mRotation = value;
			}
		}
		
		public virtual float Scale {
			get {
				return mScale;
			}
			set {
				mScale = value;
			}
		}
		
		public virtual Color Color {
			get {
				return mColor;
			}
			set {
				mColor = value;
				// Alpha follows the color's byte, e.g. A = 51 gives 0.2.
				mAlpha = value.A / 255f;
			}
		}
		
		public virtual float Alpha {
			get {
				return mAlpha;
			}
			set {
				mAlpha = value;
				// The byte is truncated, e.g. 0.5 gives 127, which reads back through Color as
				// about 0.498.
				mColor = new Color(mColor.R, mColor.G, mColor.B, (byte)(value * 255));
			}
		}

		public AtomicElem(Color color)
		{
			mColor = color;
			
			mRotation = 0;
			mScale = 1;
			mAlpha = color.A / 255f;
		}
		
		protected void calculateOriginFromBounds()
		{
			// Half the bounds, rounded to even on ties, e.g. bounds of 101 give 50.5, which rounds
			// to 50.
			mOrigin.X = (float)Math.Round(mBounds.X / 2);
			mOrigin.Y = (float)Math.Round(mBounds.Y / 2);
		}
		
        public Vector2 Pos
        {
            get
            {
                return this.mPos;
            }
        }
		
        public virtual void setPos(float x, float y)
        {
            this.mPos.X = x;
            this.mPos.Y = y;
            // The rounded copy is what drawing uses, as TextElem passes mRoundedPos to DrawString.
            this.mRoundedPos.X = (float)Math.Round(x);
            this.mRoundedPos.Y = (float)Math.Round(y);
        }
	}
}
