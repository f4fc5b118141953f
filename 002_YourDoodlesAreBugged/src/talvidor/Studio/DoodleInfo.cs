/*
 * Immutable value pairing a palette index and a doodle index with the source rectangle, plus an
 * optional honey rectangle that is null when absent.
 */
using System;
using Microsoft.Xna.Framework;

namespace talvidor.Studio
{
    public struct DoodleInfo
    {
        public readonly int mPaletteIndex;
        public readonly int mDoodleIndex;
        public readonly Rectangle mSourceRect;
        public readonly Nullable<Rectangle> mHoneyRect;
        public DoodleInfo(int paletteIndex, int doodleIndex, Rectangle sourceRect, Nullable<Rectangle> honeyRect)
        {
            mPaletteIndex = paletteIndex;
            mDoodleIndex = doodleIndex;
            mSourceRect = sourceRect;
            mHoneyRect = honeyRect;
        }
    }
}
