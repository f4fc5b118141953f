/*
 * Moves a 3D target through a queue of keyframe positions, blending linearly from one to the next.
 * Call init first: it clears the queue and captures the start position. Then the add methods
 * append positions, each paired with a base-class keyframe, and start loads the first segment.
 * After that the base class drives nextFrame and updateAnimation. An axis set to KEEP is left
 * alone, so single-axis, relative and full moves can be mixed in one queue.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace GameLib.Animation
{
   public class MoveAnimation3D : AnimationBase
   {
      /// <summary>
      /// Positive infinity marks an axis that a keyframe does not move, so a coordinate of exactly
      /// infinity can never be targeted.
      /// </summary>
      public const float KEEP = float.PositiveInfinity;
      /// <summary>
      /// With all three axes KEEP, updateAnimation skips the keyframe entirely, so it works as a
      /// pause.
      /// </summary>
      public static readonly Vector3 NO_MOVE = new Vector3(KEEP, KEEP, KEEP);

      protected MoveAnimationTarget3D mTarget;

      private List<Vector3> mPositions;
      /// <summary>
      /// Origin of the current segment. nextFrame updates it only on axes the finished segment
      /// actually moved, and getLastValidPosition falls back to it.
      /// </summary>
      private Vector3 mStartPos;
      private Vector3 mEndPos;

      public MoveAnimation3D()
         : base()
      {
         mPositions = new List<Vector3>();
      }

      public void move(MoveAnimationTarget3D target, float duration, float animFactor, params Vector3[] positions)
      {
         init(target);
         addPositions(duration, animFactor, positions);
         start();
      }

      public void init(MoveAnimationTarget3D target)
      {
         mPositions.Clear();

         mTarget = target;
         // The start is captured here, not in start, so if the target moves between init and
         // start, the first segment ignores that move.
         mStartPos = target.Pos;

         resetKeyFrames();
      }

      public override void start()
      {
         base.start();
         // Reads the entry at the base class's current frame, so a position must be queued before
         // start is called.
         mEndPos = mPositions[mCurrentFrame];
      }

      protected override void nextFrame()
      {
         base.nextFrame();

         // Axes the finished segment held keep their old start. Example: from (0,0,0) with queue
         // (10,KEEP,KEEP), (KEEP,5,KEEP), X becomes 10 here while Y stays 0, so the next segment
         // runs Y from 0 to 5.
         if (mEndPos.X != KEEP)
         {
            mStartPos.X = mEndPos.X;
         }
         if (mEndPos.Y != KEEP)
         {
            mStartPos.Y = mEndPos.Y;
         }
         if (mEndPos.Z != KEEP)
         {
            mStartPos.Z = mEndPos.Z;
         }

         if (mCurrentFrame < mPositions.Count)
         {
            mEndPos = mPositions[mCurrentFrame];
         }
      }

      protected override void updateAnimation(float totalProgress, float frameProgress)
      {
         // Vector3 equality treats infinity as equal to infinity, so an explicit NO_MOVE keyframe
         // matches and the target is left untouched.
         if (mEndPos != NO_MOVE)
         {
            Vector3 pos = mTarget.Pos;

            float posX;
            // A held axis uses the target's live coordinate, not mStartPos, so other code can move
            // that axis during the segment.
            if (mEndPos.X == KEEP)
            {
               posX = pos.X;
            }
            else
            {
               // frameProgress 0 gives the start and 1 gives the end; for example, start 2, end 10
               // and progress 0.25 give 4.
               posX = mStartPos.X + (mEndPos.X - mStartPos.X) * frameProgress;
            }

            float posY;
            if (mEndPos.Y == KEEP)
            {
               posY = pos.Y;
            }
            else
            {
               posY = mStartPos.Y + (mEndPos.Y - mStartPos.Y) * frameProgress;
            }

            float posZ;
            if (mEndPos.Z == KEEP)
            {
               posZ = pos.Z;
            }
            else
            {
               posZ = mStartPos.Z + (mEndPos.Z - mStartPos.Z) * frameProgress;
            }

            mTarget.setPos(posX, posY, posZ);
         }
      }

      public void addPositions(float duration, float animFactor, params Vector3[] positions)
      {
         foreach (Vector3 pos in positions)
         {
            addKeyFrame(duration, animFactor);
            mPositions.Add(pos);
         }
      }

      public void addPositionsX(float duration, float animFactor, params float[] xPositions)
      {
         foreach (float xPos in xPositions)
         {
            addKeyFrame(duration, animFactor);
            mPositions.Add(new Vector3(xPos, KEEP, KEEP));
         }
      }

      public void addPositionsY(float duration, float animFactor, params float[] yPositions)
      {
         foreach (float yPos in yPositions)
         {
            addKeyFrame(duration, animFactor);
            mPositions.Add(new Vector3(KEEP, yPos, KEEP));
         }
      }

      public void addPositionsZ(float duration, float animFactor, params float[] zPositions)
      {
         foreach (float zPos in zPositions)
         {
            addKeyFrame(duration, animFactor);
            mPositions.Add(new Vector3(KEEP, KEEP, zPos));
         }
      }

      /// <summary>
      /// Relative moves become absolute positions when queued, each chained from the one before.
      /// With start (0,0,0), moves (1,0,0) then (0,2,0) store (1,0,0) then (1,2,0).
      /// </summary>
      public void addMoveBy(float duration, float animFactor, params Vector3[] moves)
      {
         foreach (Vector3 move in moves)
         {
            addKeyFrame(duration, animFactor);
            // Looked up before the Add below, so the base is the previously queued position, not
            // this one.
            Vector3 lastPos = getLastValidPosition();
            mPositions.Add(lastPos + move);
         }
      }

      public void addMoveByX(float duration, float animFactor, params float[] xMoves)
      {
         foreach (float xMove in xMoves)
         {
            addKeyFrame(duration, animFactor);
            Vector3 lastPos = getLastValidPosition();
            mPositions.Add(new Vector3(lastPos.X + xMove, KEEP, KEEP));
         }
      }

      public void addMoveByY(float duration, float animFactor, params float[] yMoves)
      {
         foreach (float yMove in yMoves)
         {
            addKeyFrame(duration, animFactor);
            var lastPos = getLastValidPosition();
            mPositions.Add(new Vector3(KEEP, lastPos.Y + yMove, KEEP));
         }
      }

      public void addMoveByZ(float duration, float animFactor, params float[] zMoves)
      {
         foreach (float zMove in zMoves)
         {
            addKeyFrame(duration, animFactor);
            var lastPos = getLastValidPosition();
            mPositions.Add(new Vector3(KEEP, KEEP, lastPos.Z + zMove));
         }
      }

      /// <summary>
      /// Walks the queue backwards; each axis takes its most recent non-KEEP value, and an axis
      /// never set falls back to mStartPos. Example: start (0,0,0) with queue (5,KEEP,KEEP),
      /// (KEEP,3,KEEP) gives (5,3,0).
      /// </summary>
      private Vector3 getLastValidPosition()
      {
         Vector3 result = NO_MOVE;
         for (int i = mPositions.Count - 1; i >= 0; --i)
         {
            Vector3 pos = mPositions[i];

            if (result.X == KEEP) result.X = pos.X;
            if (result.Y == KEEP) result.Y = pos.Y;
            if (result.Z == KEEP) result.Z = pos.Z;
         }

         if (result.X == KEEP) result.X = mStartPos.X;
         if (result.Y == KEEP) result.Y = mStartPos.Y;
         if (result.Z == KEEP) result.Z = mStartPos.Z;
         return result;
      }
   }
}
