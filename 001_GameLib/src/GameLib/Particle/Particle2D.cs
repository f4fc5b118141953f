/*
 * Animates a sprite over a fixed lifetime. init resets the lifetime and turns every track off, and
 * the init* methods then set up movement, colour, alpha, scale and rotation tracks. update counts
 * the remaining time down. A track runs once the remaining time falls below its duration, which
 * happens after delayFactor of the lifetime has passed, and it shapes its progress as progress
 * raised to animFactor. In one update an active alpha track takes priority over the colour track.
 * isActive turns false once the lifetime is used up.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using GameLib.Scene;


namespace GameLib.Particle {
	public class Particle2D : Sprite {
		/// <summary>
		/// Each track stores its start and its total change, so a value is start + delta ×
		/// progress.
		/// </summary>
		private struct Vector2ParticleInfo {
			public bool mActive;
			public float mDuration;
			public float mAnimFactor;
			public float mX;
			public float mY;
			public float mDeltaX;
			public float mDeltaY; 
		}
		private struct FloatParticleInfo {
			public bool mActive;
			public float mDuration;
			public float mAnimFactor;
			public float mStart;
			public float mDelta; 
		}
		private struct ColorParticleInfo {
			public bool mActive;
			public float mDuration;
			public float mAnimFactor;
			public byte mStartR;
			public byte mStartG;
			public byte mStartB;
			public byte mStartA;
			/// <summary>
			/// The colour deltas are int so that falling channels can be stored. For example, 200
			/// to 50 gives -150.
			/// </summary>
			public int mDeltaR;
			public int mDeltaG;
			public int mDeltaB;
			public int mDeltaA; 
		}

		/// <summary>
		/// Holds the full lifetime, which every track's duration is derived from.
		/// </summary>
		private float mParticleLiftetime;
		/// <summary>
		/// Counts down from the lifetime and is clamped at 0 in update.
		/// </summary>
		private float mRemainingTime;

		private Vector2 mGravity;

		private float mMoveAngle;
		private Vector2ParticleInfo mMoveInfo;
		private ColorParticleInfo mColorInfo;
		private FloatParticleInfo mAlphaInfo;
		private FloatParticleInfo mScaleInfo;
		private FloatParticleInfo mRotationInfo;


		public float MoveAngle {
			get { return mMoveAngle; }
		}


		public Particle2D() { }

		public void init(float particleLifetime,
		                 Color  color,
		                 Vector2 gravity)
		{
			mParticleLiftetime = particleLifetime;
			this.Color         = color;
			mRemainingTime     = particleLifetime;
			mGravity           = gravity;

			mMoveInfo.mActive     = false;
			mColorInfo.mActive    = false;
			mAlphaInfo.mActive    = false;
			mScaleInfo.mActive    = false;
			mRotationInfo.mActive = false;
		}
		public void initMove(float startX,   float startY,
		                     float endX,     float endY,
		                     float delayFactor,
		                     float animFactor,
		                     float angle) 
		{
			// Duration is lifetime × (1 − delayFactor). With a lifetime of 2 and a delay of 0.25,
			// this gives 1.5, so the move starts after 0.5 s and ends with the lifetime.
			mMoveInfo.mDuration   = mParticleLiftetime * (1f - delayFactor);
			mMoveInfo.mAnimFactor = animFactor;
			mMoveInfo.mX          = startX;
			mMoveInfo.mY          = startY;
			mMoveInfo.mDeltaX     = endX - startX;
			mMoveInfo.mDeltaY     = endY - startY;
			// Places the sprite at the start point at once, so it has a position before the delay
			// ends.
			mPos.X                = startX;
			mPos.Y                = startY;
			mMoveAngle            = angle;
		}
		public void initColorChange(Color start,  Color end,
		                            float delayFactor,
		                            float animFactor) 
		{
			mColorInfo.mActive     = true;
			mColorInfo.mDuration   = mParticleLiftetime * (1f - delayFactor);
			mColorInfo.mAnimFactor = animFactor;
			mColorInfo.mStartR     = start.R;
			mColorInfo.mStartG     = start.G;
			mColorInfo.mStartB     = start.B;
			mColorInfo.mStartA     = start.A;
			mColorInfo.mDeltaR     = end.R  - start.R;
			mColorInfo.mDeltaG     = end.G  - start.G;
			mColorInfo.mDeltaB     = end.B  - start.B;
			mColorInfo.mDeltaA     = end.A  - start.A;
			// Sets the start colour through the Color setter, which also updates mAlpha.
			this.Color             = start;
		}
		public void initAlphaChange(float start,  float end,
		                            float delayFactor,
		                            float animFactor)
		{
			mAlphaInfo.mActive     = true;
			mAlphaInfo.mDuration   = mParticleLiftetime * (1f - delayFactor);
			mAlphaInfo.mAnimFactor = animFactor;
			mAlphaInfo.mStart      = start;
			mAlphaInfo.mDelta      = end - start;
			this.Alpha             = start;
		}
		public void initScale(float start,  float end,
		                      float delayFactor,
		                      float animFactor) 
		{
			mScaleInfo.mActive     = true;
			mScaleInfo.mDuration   = mParticleLiftetime * (1f - delayFactor);
			mScaleInfo.mAnimFactor = animFactor;
			mScaleInfo.mStart      = start;
			mScaleInfo.mDelta      = end - start;
			this.Scale             = start;
		}
		public void initRotation(float start,  float end,
		                         float delayFactor,
		                         float animFactor)
		{
			mRotationInfo.mActive     = true;
			mRotationInfo.mDuration   = mParticleLiftetime * (1f - delayFactor);
			mRotationInfo.mAnimFactor = animFactor;
			mRotationInfo.mStart      = start;
			mRotationInfo.mDelta      = end - start;
			this.Rotation             = start;
		}
		public void update(float elapsedSeconds) {
			mRemainingTime -= elapsedSeconds;
			if(mRemainingTime < 0) mRemainingTime = 0;

			// The move branch does not check mActive. It runs whenever the remaining time is below
			// the mDuration set by initMove.
			if(mRemainingTime < mMoveInfo.mDuration) {
				// Progress runs from 0 to 1 across the track. With a duration of 1.5 and 0.75
				// remaining it is 0.5, and an animFactor of 2 makes it 0.25.
				float frameProgress = (mMoveInfo.mDuration - mRemainingTime) / mMoveInfo.mDuration;
				if(mMoveInfo.mAnimFactor != 1f)
					frameProgress = (float)Math.Pow((double)frameProgress, mMoveInfo.mAnimFactor);
				// Gravity is added to the delta on each call, so the curve bends with the number
				// of updates, not with elapsed time.
				mMoveInfo.mDeltaX += mGravity.X;
				mMoveInfo.mDeltaY += mGravity.Y;
				mPos.X = mMoveInfo.mX + mMoveInfo.mDeltaX * frameProgress;
				mPos.Y = mMoveInfo.mY + mMoveInfo.mDeltaY * frameProgress;
			}
			// The colour track is skipped in any update where the alpha track is active and inside
			// its window.
			if(mAlphaInfo.mActive && mRemainingTime < mAlphaInfo.mDuration) {
				float frameProgress = (mAlphaInfo.mDuration - mRemainingTime) / mAlphaInfo.mDuration;
				if(mAlphaInfo.mAnimFactor != 1f) 
					frameProgress = (float)Math.Pow((double)frameProgress, mAlphaInfo.mAnimFactor);
				Alpha = mAlphaInfo.mStart + mAlphaInfo.mDelta * frameProgress;
			} else if(mColorInfo.mActive && mRemainingTime < mColorInfo.mDuration) {
				float frameProgress = (mColorInfo.mDuration - mRemainingTime) / mColorInfo.mDuration;
				if(mColorInfo.mAnimFactor != 1f)
					frameProgress = (float)Math.Pow((double)frameProgress, mColorInfo.mAnimFactor);
				// Adds the int delta to the byte start as a float and truncates the sum to a byte.
				mColor.R = (byte)(mColorInfo.mStartR + (float)mColorInfo.mDeltaR * frameProgress);
				mColor.G = (byte)(mColorInfo.mStartG + (float)mColorInfo.mDeltaG * frameProgress);
				mColor.B = (byte)(mColorInfo.mStartB + (float)mColorInfo.mDeltaB * frameProgress);
				mColor.A = (byte)(mColorInfo.mStartA + (float)mColorInfo.mDeltaA * frameProgress);
				// Writes mColor directly and bypasses the setter, so mAlpha is kept in step here
				// by hand.
				mAlpha = ((float)mColor.A) / 255f;
			}
			if(mScaleInfo.mActive && mRemainingTime < mScaleInfo.mDuration) {
				float frameProgress = (mScaleInfo.mDuration - mRemainingTime) / mScaleInfo.mDuration;
				if(mScaleInfo.mAnimFactor != 1f) 
					frameProgress = (float)Math.Pow((double)frameProgress, mScaleInfo.mAnimFactor);
				this.Scale = mScaleInfo.mStart + mScaleInfo.mDelta * frameProgress;
			}
			if(mRotationInfo.mActive && mRemainingTime < mRotationInfo.mDuration) {
				float frameProgress = (mRotationInfo.mDuration - mRemainingTime) / mRotationInfo.mDuration;
				if(mRotationInfo.mAnimFactor != 1f) 
					frameProgress = (float)Math.Pow((double)frameProgress, mRotationInfo.mAnimFactor);
				this.Rotation = mRotationInfo.mStart + mRotationInfo.mDelta * frameProgress;
			}
		}
		/// <summary>
		/// Stays false before init, because the remaining time starts at 0.
		/// </summary>
		public bool isActive() {
			return mRemainingTime > 0f;
		}
		/// <summary>
		/// Adds a one-off push to the move delta, on top of the gravity added on each update.
		/// </summary>
		public void applyGravity(Vector2 gravity) {
			mMoveInfo.mDeltaX += gravity.X;
			mMoveInfo.mDeltaY += gravity.Y;
		}
	}
}
