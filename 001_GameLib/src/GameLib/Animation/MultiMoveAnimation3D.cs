/*
 * Moves several 3D targets in step, adding the same relative offset to each of them at every key
 * frame. init records each target's current position and creates an empty position list per
 * target. The addMoveBy methods turn each offset into an absolute position for every target,
 * chained from that target's last entry. start resets the start positions to the recorded ones and
 * picks the first end positions; on each frame change the ends become the new starts, and
 * updateAnimation blends every target linearly.
 */
using Microsoft.Xna.Framework;
using GameLib.UI;
using System.Collections.Generic;

namespace GameLib.Animation
{
	public class MultiMoveAnimation3D : AnimationBase
	{
		/// <summary>
		/// The arrays below are indexed in parallel with this one: entry a belongs to target a.
		/// </summary>
		protected MoveAnimationTarget3D[] mTargets;
		private List<Vector3>[] mPositions;
		private Vector3[] mStartPositions, mEndPositions, mInitPositions;
		
		public MultiMoveAnimation3D()
		{
		}
		
		public void moveBy(MoveAnimationTarget3D target, float duration, float animFactor, params Vector3[] moves)
		{
			init(new MoveAnimationTarget3D[]{target});
			addMoveBy(duration, animFactor, moves);
			start();
		}
		
		public void init(params MoveAnimationTarget3D[] target)
		{
			mTargets = target;
			
			mPositions = new List<Vector3>[mTargets.Length];
			mStartPositions = new Vector3[mTargets.Length];
			// Kept apart from mStartPositions, which nextFrame overwrites, so start can always
			// replay from here.
			mInitPositions = new Vector3[mTargets.Length];
			for (int a = 0; a < mTargets.Length; a++) {
				mStartPositions[a] = mTargets[a].Pos;
				mInitPositions[a] = mTargets[a].Pos;
				mPositions[a] = new List<Vector3>();
			}
			
			resetKeyFrames();
		}
		
		public override void start()
		{
			base.start();
			
			// Allocated only here, so start must run before any frame update or nextFrame.
			mEndPositions = new Vector3[mTargets.Length];
			for (int a = 0; a < mEndPositions.Length; a++) {
				// Resetting here makes a restart replay from the init positions rather than from
				// where the last run stopped.
				mStartPositions[a] = mInitPositions[a];
				// Every target list has one entry per key frame, so one frame index serves all
				// targets.
				mEndPositions[a] = mPositions[a][mCurrentFrame];
			}
		}
		
		protected override void updateAnimation(float totalProgress, float frameProgress)
		{
			for (int a = 0; a < mTargets.Length; a++) {
				var start = mStartPositions[a];
				var end = mEndPositions[a];
				
				mTargets[a].setPos(
						start.X + (end.X - start.X) * frameProgress,
						start.Y + (end.Y - start.Y) * frameProgress,
 						start.Z + (end.Z - start.Z) * frameProgress);
			}
		}
		
		public void addMoveBy(float duration, float animFactor, params Vector3[] moves)
		{
			foreach (var move in moves) {
				addKeyFrame(duration, animFactor);
				for (int a = 0; a < mTargets.Length; a++) {
					// A target at (0,0,0) given moves (1,0,0) then (0,2,0) gets entries (1,0,0)
					// and (1,2,0).
					var pos = mPositions[a].Count == 0 ? mStartPositions[a] : mPositions[a][mPositions[a].Count - 1];
					mPositions[a].Add(pos + move);
				}
			}
		}
		
		public void addMoveByX(float duration, float animFactor, params float[] xMoves)
		{
			foreach (var xMove in xMoves) {
				addKeyFrame(duration, animFactor);
				for (int a = 0; a < mTargets.Length; a++) {
					var pos = mPositions[a].Count == 0 ? mStartPositions[a] : mPositions[a][mPositions[a].Count - 1];
					mPositions[a].Add(new Vector3(pos.X + xMove, pos.Y, pos.Z));
				}
			}
		}
		
		public void addMoveByY(float duration, float animFactor, params float[] yMoves)
		{
			foreach (var yMove in yMoves) {
				addKeyFrame(duration, animFactor);
				for (int a = 0; a < mTargets.Length; a++) {
					var pos = mPositions[a].Count == 0 ? mStartPositions[a] : mPositions[a][mPositions[a].Count - 1];
					mPositions[a].Add(new Vector3(pos.X, pos.Y + yMove, pos.Z));
				}
			}
		}
		
		public void addMoveByZ(float duration, float animFactor, params float[] zMoves)
		{
			foreach (var zMove in zMoves) {
				addKeyFrame(duration, animFactor);
				for (int a = 0; a < mTargets.Length; a++) {
					var pos = mPositions[a].Count == 0 ? mStartPositions[a] : mPositions[a][mPositions[a].Count - 1];
					mPositions[a].Add(new Vector3(pos.X, pos.Y, pos.Z + zMove));
				}
			}
		}
		
		protected override void nextFrame()
		{
			base.nextFrame();
			
			for (int a = 0; a < mTargets.Length; a++) {
				mStartPositions[a] = mEndPositions[a];
				// Past the last frame the end positions stay, so the targets remain at their final
				// positions.
				if (mCurrentFrame < mPositions[a].Count) {
					mEndPositions[a] = mPositions[a][mCurrentFrame];
				}
			}
		}
	}
}
