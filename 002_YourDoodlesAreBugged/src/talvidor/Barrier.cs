/*
 * Each Barrier pairs a magenta rectangle with a spinning key sprite. All incoming coordinates are
 * scaled by 3 to screen space. While closed, update spins the key, and isInKeyRange opens the
 * barrier once a louse point comes within half the key sprite's width of the key. Opening notifies
 * the doodle and plays a sound. After that, each update shrinks the key and fades the barrier's
 * alpha, and draw stops rendering both once the scale reaches zero. initBarriers refills one
 * shared static list with the barriers for a given doodle index.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameLib.Animation;
using GameLib.SafeAsset;
using GameLib.Scene;

namespace talvidor
{
    public class Barrier
    {
        public Vector2 Pos
        {
            get
            {
                return mKeyPos;
            }
        }

        public bool Closed
        {
            get
            {
                return mClosed;
            }
        }

        public Barrier(Rectangle barrier, int keyX, int keyY, Doodle doodle, LiceGame myGame)
        {
            mClosed = true;
            mDoodle = doodle;

            mBarrierTexture = SafeTexture2D.get("Images/white", myGame.Content);
            // The rectangle and key position are stored in the 3x space, so isInKeyRange must
            // scale the louse point the same way before comparing.
            mBarrier = new Rectangle(barrier.X * 3, barrier.Y * 3, barrier.Width * 3, barrier.Height * 3);
            mColor = BARRIER_COLOR;

            mKeyPos = new Vector2(keyX * 3, keyY * 3);
            mKeySprite = new Sprite("Images/Barrier Key", mKeyPos, Color.White, myGame.Content);
            // Range is in scaled pixels; a key sprite 60 wide opens for any louse point within 30
            // scaled pixels, which is 10 unscaled.
            mKeyRange = mKeySprite.Width / 2;

            mKeyAnimation = new RotateAnimation2D();
            // A random value in [0, 2π) is passed together with a full turn, so keys do not start
            // at the same angle.
            mKeyAnimation.rotateBy(mKeySprite, ROTATION_DURATION, 1, (float)LiceGame.sRandom.NextDouble() * MathHelper.TwoPi, MathHelper.TwoPi);
            mKeyAnimation.Loop = true;
            mKeyAnimation.start();
        }

        public void update(float elapsedSeconds)
        {
            if (mClosed)
            {
                mKeyAnimation.update(elapsedSeconds);
            }
            else
            {
                // The shrink is per call, not per second; elapsedSeconds is ignored here. From
                // scale 1 it takes 60 updates at 1/60 each, and alpha tracks scale, so scale 0.5
                // gives alpha 127.
                if (mKeySprite.Scale > 0)
                {
                    mKeySprite.Scale = Math.Max(0, mKeySprite.Scale - KEY_SHRINK);
                    mColor.A = (byte)(255 * mKeySprite.Scale);
                }
            }
        }

        public void draw(SpriteBatch spriteBatch)
        {
            // Once the barrier is open and the key has shrunk to 0, neither the key nor the
            // barrier is drawn.
            if (mClosed || mKeySprite.Scale > 0)
            {
                mKeySprite.draw(spriteBatch);
                spriteBatch.Draw(mBarrierTexture.Asset, mBarrier, mColor);
            }
        }

        public bool isInKeyRange(Point lousePos)
        {
            if (mClosed)
            {
                // With the first barrier of doodle 15, a louse at (179, 91) scales to (537, 273),
                // exactly the key position, so the distance is 0.
                if ((mKeyPos - new Vector2(lousePos.X * 3, lousePos.Y * 3)).Length() <= mKeyRange)
                {
                    // Guarded by mClosed, so the doodle is notified and the sound played only once
                    // per barrier; later calls return false.
                    mClosed = false;
                    mDoodle.barrierRemoved();
                    mDoodle.playLouseSound("Collect Key", lousePos.X);
                    return true;
                }
            }

            return false;
        }

        public static List<Barrier> initBarriers(int doodleIndex, Doodle doodle, LiceGame myGame)
        {
            // Every call returns this same list object, so a list returned earlier is emptied and
            // refilled here.
            sBarriers.Clear();

            switch (doodleIndex)
            {
                case 15: // self-hate 1
                    sBarriers.Add(new Barrier(new Rectangle(965, 524, 3, 122), 179, 91, doodle, myGame));
                    sBarriers.Add(new Barrier(new Rectangle(978, 536, 3, 110), 155, 613, doodle, myGame));
                    sBarriers.Add(new Barrier(new Rectangle(992, 521, 3, 125), 1120, 96, doodle, myGame));
                    sBarriers.Add(new Barrier(new Rectangle(1005, 511, 3, 135), 436, 621, doodle, myGame));
                    break;
                default:
                    // Unknown indices return null, but the shared list has already been cleared.
                    return null;
            }

            return sBarriers;
        }

        private const float ROTATION_DURATION = 5;
        private static List<Barrier> sBarriers = new List<Barrier>();
        private Doodle mDoodle;
        private SafeTexture2D mBarrierTexture;
        private Rectangle mBarrier;
        private Color mColor;
        private static readonly Color BARRIER_COLOR = Color.Magenta;
        private RotateAnimation2D mKeyAnimation;
        private Sprite mKeySprite;
        private float mKeyRange;
        /// <summary>
        /// 0.5 / 30 = 1/60 of scale per update call.
        /// </summary>
        private const float KEY_SHRINK = 0.5f / 30;
        private Vector2 mKeyPos;
        private bool mClosed;
    }
}
