/*
 * Plays a film-strip animation: it steps a target through an inclusive range of frame indexes, one
 * index per key frame. addFrames queues one key frame per index, each lasting the given duration.
 * start and nextFrame then push the index for the base class's current frame into the target's
 * CurrentFrame. The target changes only at frame boundaries, because updateAnimation does nothing
 * between them.
 */
using System;
using System.Collections.Generic;

namespace GameLib.Animation
{
    public class FilmStripAnimation : AnimationBase
    {
        /// <summary>
        /// An index stored with this value leaves the target's current frame unchanged when its key
        /// frame is reached.
        /// </summary>
        public const int NO_FRAME_CHANGE = -1;

        protected FilmStripAnimationTarget mTarget;
        private List<int> mFrameIndexes;

        public FilmStripAnimation()
        {
            mFrameIndexes = new List<int>();
        }

        /// <summary>
        /// Efficient alternative to various init() calls plus start().
        /// </summary>
        public void animate(FilmStripAnimationTarget target, float durationPerFrame, int fromFrame, int toFrame, bool forward)
        {
            // init clears any earlier frame list and key frames, so the calls in animate replace
            // the previous setup rather than adding to it.
            init(target);
            addFrames(durationPerFrame, fromFrame, toFrame, forward);
            start();
        }

        public void init(FilmStripAnimationTarget target)
        {
            mFrameIndexes.Clear();
            mTarget = target;
            resetKeyFrames();
        }

        public override void start()
        {
            base.start();
            // Indexes the list with the base class's current frame, so at least one frame must be
            // added before start is called.
            int value = mFrameIndexes[mCurrentFrame];
            if (value != NO_FRAME_CHANGE)
            {
                mTarget.CurrentFrame = value;
            }
        }

        protected override void nextFrame()
        {
            base.nextFrame();
            // Guards against reading past the list once the base class has advanced beyond the
            // last key frame.
            if (mCurrentFrame < mFrameIndexes.Count)
            {
                int value = mFrameIndexes[mCurrentFrame];
                if (value != NO_FRAME_CHANGE)
                {
                    mTarget.CurrentFrame = mFrameIndexes[mCurrentFrame];
                }
            }
        }

        /// <summary>
        /// Left empty on purpose: a film strip jumps between frames and has nothing to interpolate.
        /// </summary>
        protected override void updateAnimation(float totalProgress, float frameProgress)
        {
        }

        public void addFrames(float durationPerFrame, int fromFrame, int toFrame, bool forward)
        {
            int incr = forward ? 1 : -1;
            // Moves the end one step past toFrame so the range includes both ends. For example,
            // fromFrame 5, toFrame 2 and forward false make toFrame 1, and i then takes the values
            // 5, 4, 3 and 2.
            toFrame += incr;
            for (int i = fromFrame; i != toFrame; i += incr)
            {
                addKeyFrame(durationPerFrame, 1);
                mFrameIndexes.Add(i);
            }
        }
    }
}
