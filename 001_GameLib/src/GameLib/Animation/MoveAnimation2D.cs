/*
 * Moves a 2D target through a list of key positions, one key frame each, blending linearly from
 * the frame's start position to its end position. An axis set to KEEP is left to whatever the
 * target's position is, and a NO_MOVE frame leaves the target alone for its duration. The relative
 * add methods turn offsets into absolute positions when they are added, measured from the last
 * known X and Y in the list or from the position captured by init. Use init, then the add methods,
 * then start; move does all three.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace GameLib.Animation
{
	public class MoveAnimation2D : AnimationBase
	{
		/// <summary>
		/// Both parts equal KEEP, so NO_MOVE is the same value as a position with both axes on
		/// KEEP.
		/// </summary>
		public static readonly Vector2 NO_MOVE =
				new Vector2(float.PositiveInfinity, float.PositiveInfinity);
		public const float KEEP = float.PositiveInfinity;
		
		protected MoveAnimationTarget2D mTarget;
		private List<Vector2> mPositions;
		private Vector2 mStartPos, mEndPos;

		public MoveAnimation2D()
		{
			mPositions = new List<Vector2>();
		}

		public void move(MoveAnimationTarget2D target, float duration, float animFactor, params Vector2[] positions)
		{
			init(target);
			addPositions(duration, animFactor, positions);
			start();
		}
		
		public virtual void init(MoveAnimationTarget2D target)
		{
			mPositions.Clear();
			
			mTarget = target;
			// Start point of the first frame, and the fallback for relative moves added before any
			// absolute coordinate exists.
			mStartPos = target.Pos;
			
			resetKeyFrames();
		}
		
		public override void start()
		{
			base.start();
			// At least one position must have been added before start, or this index is out of
			// range.
			mEndPos = mPositions[mCurrentFrame];
		}
		
		protected override void nextFrame()
		{
			base.nextFrame();

			// After a NO_MOVE frame the start stays where it was; a KEEP axis starts from the
			// target's actual coordinate at the frame change.
			if (mEndPos != NO_MOVE) {
				mStartPos = new Vector2(mEndPos.X == KEEP ? mTarget.Pos.X : mEndPos.X,
						mEndPos.Y == KEEP ? mTarget.Pos.Y : mEndPos.Y);
			}

			if (mCurrentFrame < mPositions.Count) {
				mEndPos = mPositions[mCurrentFrame];
			}
		}

		protected override void updateAnimation(float totalProgress, float frameProgress)
		{
			// NO_MOVE frames skip setPos entirely, so other code may move the target meanwhile.
			if (mEndPos != NO_MOVE) {
				var curPos = mTarget.Pos;
				float newX, newY;
				// A KEEP axis rewrites the current coordinate unchanged, so only the other axis is
				// animated.
				if (mEndPos.X == KEEP) {
					newX = curPos.X;
				}
				else {
					newX = mStartPos.X + (mEndPos.X - mStartPos.X) * frameProgress;
				}

				if (mEndPos.Y == KEEP) {
					newY = curPos.Y;
				}
				else {
					newY = mStartPos.Y + (mEndPos.Y - mStartPos.Y) * frameProgress;
				}
				
				mTarget.setPos(newX, newY);
			}
		}
		
		public void addPositions(float duration, float animFactor, params Vector2[] positions)
		{
			foreach (var pos in positions) {
				addKeyFrame(duration, animFactor);
				mPositions.Add(pos);
			}
		}
		
		public void addPositionsX(float duration, float animFactor, params float[] xPositions)
		{
			foreach (var xPos in xPositions) {
				addKeyFrame(duration, animFactor);
				mPositions.Add(new Vector2(xPos, KEEP));
			}
		}
		
		public void addPositionsY(float duration, float animFactor, params float[] yPositions)
		{
			foreach (var yPos in yPositions) {
				addKeyFrame(duration, animFactor);
				mPositions.Add(new Vector2(KEEP, yPos));
			}
		}
		
		public void addMoveBy(float duration, float animFactor, params Vector2[] moves)
		{
			foreach (var move in moves) {
				addKeyFrame(duration, animFactor);
				// The offset is applied to the last known position, so chained moves add up.
				var pos = getLastValidPosition();
				mPositions.Add(pos + move);
			}
		}
		
		public void addMoveByX(float duration, float animFactor, params float[] xMoves)
		{
			foreach (var xMove in xMoves) {
				addKeyFrame(duration, animFactor);
				var pos = getLastValidPosition();
				mPositions.Add(new Vector2(pos.X + xMove, KEEP));
			}
		}
		
		public void addMoveByY(float duration, float animFactor, params float[] yMoves)
		{
			foreach (var yMove in yMoves) {
				addKeyFrame(duration, animFactor);
				var pos = getLastValidPosition();
				mPositions.Add(new Vector2(KEEP, pos.Y + yMove));
			}
		}
		
		/// <summary>
		/// Scans backwards and fills X and Y separately from the latest entry whose axis is not
		/// KEEP, e.g. [(10, KEEP), (KEEP, 5)] gives (10, 5), so addMoveBy with (2, 0) would then
		/// add (12, 5).
		/// </summary>
		private Vector2 getLastValidPosition()
		{
			float x = KEEP, y = KEEP;
			for (int a = mPositions.Count - 1; a >= 0; a--) {
				var pos = mPositions[a];
				if (x == KEEP) {
					x = pos.X;
				}
				if (y == KEEP) {
					y = pos.Y;
				}
				if (x != KEEP && y != KEEP) {
					return new Vector2(x, y);
				}
			}
			// Any axis never set in the list falls back to mStartPos, which is the init position
			// until frames start advancing.
			return new Vector2(x == KEEP ? mStartPos.X : x, y == KEEP ? mStartPos.Y : y);
		}
	}
}
