using System;
using System.Collections.Generic;
using GameLib;
using GameLib.Animation;
using GameLib.Scene;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using talvidor.Studio;

namespace talvidor
{
    /// <summary>
    /// A teleporter where Lice can teleport between.
    /// </summary>
    public class Teleporter
    {
        // ----- constants -----

        /// <summary>
        /// Source rectangle for an entry.
        /// </summary>
        public static readonly Rectangle SOURCE_RECT_ENTRY = new Rectangle(
            0, 0, 80, 80);

        /// <summary>
        /// Source rectangle for an exit.
        /// </summary>
        public static readonly Rectangle SOURCE_RECT_EXIT = new Rectangle(
            80, 0, 80, 80);

        /// <summary>
        /// Duration of the teleporter's rotation.
        /// </summary>
        public const float ROTATION_DURATION = 5.0f;

        // ----- static members -----

        /// <summary>
        /// The entries of all teleporters.
        /// </summary>
        public static List<Teleporter> sTeleportEntries = new List<Teleporter>();

        /// <summary>
        /// The exits of all teleporters.
        /// </summary>
        public static List<Teleporter> sTeleportExits = new List<Teleporter>();

        // ----- members -----

        private RotateAnimation2D mAnimation;
        private Sprite mSprite;
        private Teleporter mBuddy;
        private Vector2 mPos;
        private float mRange;

        // ----- 4 ----

        /// <summary>
        /// Gets the bubby this teleporter has to teleport to.
        /// </summary>
        public Teleporter Buddy
        {
            get
            {
                return mBuddy;
            }
        }

        // ----- 4 ----

        /// <summary>
        /// Gets the center.
        /// </summary>
        public Vector2 Pos
        {
            get
            {
                return mPos;
            }
        }

        // ----- 4 ----

        /// <summary>
        /// Gets the range of the teleporter from the center.
        /// </summary>
        public float Range
        {
            get
            {
                return mRange;
            }
        }

        // ----- constructors -----

        /// <summary>
        /// Creates a new entry teleporter without buddy.
        /// </summary>
        /// <param name="x">The position on the x-axis in grid coordinates.</param>
        /// <param name="y">The position on the y-axis in grid coordinates.</param>
        /// <param name="myGame">The game I belong to.</param>
        public Teleporter(int x, int y, LiceGame myGame)
            : this(x, y, null, myGame)
        {
        }

        // ----- 4 ----

        /// <summary>
        /// Creates a new teleporter.
        /// </summary>
        /// <param name="x">The position on the x-axis in grid coordinates.</param>
        /// <param name="y">The position on the y-axis in grid coordinates.</param>
        /// <param name="buddy">The teleporter I am a buddy of.</param>
        /// <param name="myGame">The game I belong to.</param>
        public Teleporter(int x, int y, Teleporter buddy, LiceGame myGame)
        {
            // Grid coordinates are scaled by 3, so grid (890, 140) gives (2670, 420). isInRange
            // applies the same factor to louse positions.
            mPos = new Vector2(x * 3,
                y * 3);
            mSprite = new Sprite("Images/Teleport Spiral",
                mPos,
                buddy == null ? SOURCE_RECT_ENTRY : SOURCE_RECT_EXIT,
                Color.White, myGame.Content);
            // The reach around the center is half the sprite width.
            mRange = mSprite.Width / 2;

            mAnimation = new RotateAnimation2D(); 
            // The start angle is random in [0, 2π). Entries turn by -2π and exits by +2π per
            // 5-second loop, so the two kinds spin in opposite directions.
            mAnimation.rotateBy(mSprite, ROTATION_DURATION, 1,
                (float)LiceGame.sRandom.NextDouble() * MathHelper.TwoPi,
                buddy == null ? -MathHelper.TwoPi : MathHelper.TwoPi);
            mAnimation.Loop = true; 
            mAnimation.start();

            // Passing a buddy makes this an exit and links both ways. The entry must therefore be
            // constructed first.
            if (buddy != null)
            {
                mBuddy = buddy;
                buddy.mBuddy = this;
            }
        }

        // ----- methods -----

        /// <summary>
        /// Updates this object.
        /// </summary>
        /// <param name="elapsedSeconds">Number of seconds elapsed since last called.</param>
        public void update(float elapsedSeconds)
        {
            mAnimation.update(elapsedSeconds);
        }

        // ----- 4 ----

        /// <summary>
        /// Draws this object into a spriteBatch. Does not call Begin or End!
        /// </summary>
        /// <param name="spriteBatch">The SpriteBatch to use.</param>
        public void draw(SpriteBatch spriteBatch)
        {
            mSprite.draw(spriteBatch);
        }

        // ----- 4 ----

        /// <summary>
        /// Gets whether a louse is in my range.
        /// </summary>
        /// <param name="lousePos">Position of the louse in grid coordinates.</param>
        /// <returns>true, if a louse is in my range.</returns>
        public bool isInRange(Point lousePos)
        {
            // The distance check is inclusive: a louse exactly at mRange counts as in range.
            return (mPos - new Vector2(lousePos.X *
                3, lousePos.Y *
                3)).Length() <= mRange;
        }

        // ----- static methods -----

        /// <summary>
        /// Initializes the list of teleporters for a doodle.
        /// </summary>
        /// <param name="doodleIndex">Index of the doodle to create the 
        /// teleporters for.</param>
        /// <param name="myGame">The game the teleporters belong to.</param>
        /// <returns>true, if the doodle has teleporters.</returns>
        public static bool initTeleporters(int doodleIndex, LiceGame myGame)
        {
            // Both static lists are cleared on every call, so teleporters never carry over between
            // doodles. A doodle without teleporters leaves them empty.
            sTeleportEntries.Clear();
            sTeleportExits.Clear();

            switch (doodleIndex)
            {
                case 0:
                    {
                        List<StudioTeleporter>.Enumerator iter = 
                            myGame.Doodle.UserDoodle.getTeleporters();

                        // User doodle teleporters are taken as consecutive pairs, entry then exit,
                        // so the enumeration needs an even count.
                        while (iter.MoveNext())
                        {
                            StudioTeleporter teleEntr = iter.Current;
                            iter.MoveNext();
                            StudioTeleporter teleExit = iter.Current;

                            // The studio position is divided by 3 and truncated, and the
                            // constructor multiplies by 3 again. Example: 100 becomes 33, then 99.
                            sTeleportEntries.Add(new Teleporter(
                                (int)(teleEntr.Pos.X / 3f),
                                (int)(teleEntr.Pos.Y / 3f),
                                myGame));
                            // Each exit links to the entry just added, so sTeleportEntries[i] and
                            // sTeleportExits[i] always form a pair.
                            sTeleportExits.Add(new Teleporter(
                                (int)(teleExit.Pos.X / 3f),
                                (int)(teleExit.Pos.Y / 3f),
                            sTeleportEntries[sTeleportEntries.Count - 1],
                            myGame));
                        }
                    }
                    return true;
                    
                // Fixed pair for this doodle: the exit at index 0 belongs to the entry at index 0.
                case 12:
                {
                    sTeleportEntries.Add(new Teleporter(
                        890,
                        140,
                        myGame));
                    sTeleportExits.Add(new Teleporter(
                        407,
                        573,
                        sTeleportEntries[0], myGame));

                    return true;
                }

                // Three fixed pairs. Each exit is built right after its entry and refers to it by
                // the same index.
                case 13:
                {
                    sTeleportEntries.Add(new Teleporter(
                        633,
                        492,
                        myGame));
                    sTeleportExits.Add(new Teleporter(
                        638,
                        100,
                        sTeleportEntries[0], myGame));

                    sTeleportEntries.Add(new Teleporter(
                        329,
                        619,
                        myGame));
                    sTeleportExits.Add(new Teleporter(
                        1000,
                        90,
                        sTeleportEntries[1], myGame));

                    sTeleportEntries.Add(new Teleporter(
                        839,
                        624,
                        myGame));
                    sTeleportExits.Add(new Teleporter(
                        263,
                        106,
                        sTeleportEntries[2], myGame));

                    return true;
                }
            }

            // Any other doodle index has no teleporters, and both lists stay empty.
            return false;
        }
    }
}
