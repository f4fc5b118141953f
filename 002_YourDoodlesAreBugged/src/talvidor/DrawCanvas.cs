// The player's ink canvas (1280x720 doodle-grid cells): drawing, erasing, undo/redo, ink limit, lava and magic mirror.
using System;
using System.Collections.Generic;
using GameLib.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace talvidor
{
    /// <summary>
    /// Keeps one Color per cell in mInk, row-major (index y * WIDTH + x). update turns mouse input
    /// into pen strokes, eraser strokes or an undo. updateLavaAndTexture then burns lava ink and
    /// sends only the changed rectangle to mDrawTexture. update and the undo, pen and lava steps
    /// query the Doodle set by getSingleton for lice, no-draw cells, lava and the ink limit, so one
    /// must have been set first.
    /// </summary>
    public class DrawCanvas
    {
        private const int WIDTH = PlayfieldBase.WIDTH;
        private const int HEIGHT = PlayfieldBase.HEIGHT;
        private const int COUNT = PlayfieldBase.COUNT;

        // round pen: every cell within this distance of the cursor cell
        private const float PEN_RADIUS = 1.5f;

        // in lava mode (doodle 21) one layer of the ink lying on lava burns away every this many frames
        private const int LAVA_BURN_FRAMES = 10;

        private static readonly Color INK_COLOR = Color.Black;

        /// <summary>
        /// Kept across calls and replaced only when a different LiceGame asks, which drops the ink
        /// and the texture.
        /// </summary>
        private static DrawCanvas sSingleton;

        // the ink as drawn: a cell holds ink where alpha != 0
        public Texture2D mDrawTexture;

        private LiceGame mMyGame;
        private Doodle mDoodle;
        private Color[] mInk;
        /// <summary>
        /// Holds the ink as it was before the last stroke. undoRedo swaps it with mInk, so after an
        /// undo it holds the undone stroke for a redo.
        /// </summary>
        private Color[] mUndoInk;
        /// <summary>
        /// Sized COUNT so any dirty rectangle, up to the whole canvas, fits packed row after row.
        /// </summary>
        private Color[] mUploadBuffer;
        /// <summary>
        /// Cleared and refilled on each burn rather than reallocated.
        /// </summary>
        private List<int> mBurntCells;

        private bool mUndoAvailable;
        /// <summary>
        /// True while the pre-stroke ink is showing after an undo; a new stroke then throws the
        /// redo away.
        /// </summary>
        private bool mUndone;

        // area of mInk not yet uploaded to mDrawTexture (empty while mDirtyMaxX < 0)
        private int mDirtyMinX;
        private int mDirtyMinY;
        private int mDirtyMaxX;
        private int mDirtyMaxY;

        private bool mMagicMirror;
        private bool mLava;
        private int mLavaFrames;

        public bool Drawing
        {
            get { return mDrawing; }
        }
        private bool mDrawing;

        public bool IsMagicMirrorActive
        {
            // True only during a stroke, even when the doodle has the mirror on.
            get { return mMagicMirror && mDrawing; }
        }

        public int InkOnScreen
        {
            get { return mInkOnScreen; }
        }
        private int mInkOnScreen;

        public int StrokeCount
        {
            get { return mStrokeCount; }
        }
        private int mStrokeCount;

        public bool InkWasEmpty
        {
            get { return mInkWasEmpty; }
        }
        private bool mInkWasEmpty;

        public bool EraserUsed
        {
            get { return mEraserUsed; }
        }
        private bool mEraserUsed;

        // One canvas per game, shared by Doodle and LevelSelect; it calls back into the Doodle, the only one that draws.
        public static DrawCanvas getSingleton(DoodleBase doodle, LiceGame game)
        {
            if (sSingleton == null || sSingleton.mMyGame != game)
            {
                sSingleton = new DrawCanvas(game);
            }
            // A DoodleBase that is not a Doodle leaves the previous mDoodle in place, so callbacks
            // keep going to the last Doodle.
            if (doodle is Doodle)
            {
                sSingleton.mDoodle = (Doodle)doodle;
            }
            return sSingleton;
        }

        private DrawCanvas(LiceGame game)
        {
            mMyGame = game;
            mInk = new Color[COUNT];
            mUndoInk = new Color[COUNT];
            mUploadBuffer = new Color[COUNT];
            mBurntCells = new List<int>();
            reInitTexture();
        }

        public void reInitTexture()
        {
            // A new texture starts without the ink, so all of it is marked dirty and uploaded at
            // once.
            mDrawTexture = new Texture2D(mMyGame.GraphicsDevice, WIDTH, HEIGHT);
            markAllDirty();
            uploadTexture();
        }

        // magicMirror: doodle 22, ink is drawn mirrored as well; lava: doodle 21, ink lying on lava burns away
        public void reset(bool magicMirror, bool lava)
        {
            Array.Clear(mInk, 0, COUNT);
            mMagicMirror = magicMirror;
            mLava = lava;
            mLavaFrames = 0;
            mDrawing = false;
            mUndoAvailable = false;
            mUndone = false;
            mInkOnScreen = 0;
            mStrokeCount = 0;
            mInkWasEmpty = false;
            mEraserUsed = false;
            // Forces a full upload of the cleared ink. With lava on, this call also counts one
            // lava frame, so mLavaFrames is 1 afterwards.
            updateLavaAndTexture(true);
        }

        public Obstacle getObstacle(int index)
        {
            return mInk[index].A != 0 ? Obstacle.INK : Obstacle.NONE;
        }

        public void update(Vector2 cursorPos, Vector2 oldCursorPos, bool isRotated, KeyboardState key, MouseState mouse,
                bool ignoreMouse, bool undoTriggered, float elapsed)
        {
            bool left = mouse.LeftButton == ButtonState.Pressed;
            bool erase = mouse.RightButton == ButtonState.Pressed
                    || (left && (key.IsKeyDown(Keys.LeftShift) || key.IsKeyDown(Keys.RightShift)));

            // Letting go of both buttons ends the stroke. ignoreMouse only keeps a stroke from
            // starting; it does not stop one in progress.
            if (!left && !erase)
            {
                mDrawing = false;
            }
            else if (!mDrawing && !ignoreMouse)
            {
                startStroke(erase);
                // Makes the first segment of a stroke a single point rather than a line from
                // wherever the cursor was on the previous frame.
                oldCursorPos = cursorPos;
            }

            if (mDrawing)
            {
                mEraserUsed |= erase;
                drawLine(toCell(oldCursorPos, isRotated), toCell(cursorPos, isRotated), erase);
            }
            else if (undoTriggered && mUndoAvailable)
            {
                undoRedo();
            }

            updateLavaAndTexture(false);
        }

        // advances the lava and uploads the changed ink (all of it if forceUpload)
        public void updateLavaAndTexture(bool forceUpload)
        {
            // The counter runs only with lava on. A burn happens on every tenth call, counting the
            // one inside reset, and then the counter starts over.
            if (mLava && ++mLavaFrames >= LAVA_BURN_FRAMES)
            {
                mLavaFrames = 0;
                burnInk();
            }
            if (forceUpload)
            {
                markAllDirty();
            }
            uploadTexture();
        }

        // copies the solid pixels of a size.X x size.Y block of ink to the canvas at pos (level select blue ink)
        public void transferInk(Color[] ink, Point pos, Point size)
        {
            for (int y = 0; y < size.Y; y++)
            {
                for (int x = 0; x < size.X; x++)
                {
                    Color c = ink[y * size.X + x];
                    int cx = pos.X + x;
                    int cy = pos.Y + y;
                    // Pixels under alpha 128 and cells off the canvas are skipped. Ink already in
                    // a cell is recoloured without changing mInkOnScreen, and neither the undo
                    // snapshot nor the stroke count is touched.
                    if (c.A >= 128 && cx >= 0 && cy >= 0 && cx < WIDTH && cy < HEIGHT)
                    {
                        int i = cy * WIDTH + cx;
                        if (mInk[i].A == 0)
                        {
                            mInkOnScreen++;
                        }
                        mInk[i] = c;
                        markDirty(cx, cy);
                    }
                }
            }
            uploadTexture();
        }

        // the ink as one bit per cell
        public void saveInk(TypedWriter writer)
        {
            // Bit i & 7 of byte i >> 3 stands for cell i; for example, cell 10 is bit 2 of byte 1.
            // Only whether a cell has ink is kept, not its colour.
            byte[] bits = new byte[COUNT / 8];
            for (int i = 0; i < COUNT; i++)
            {
                if (mInk[i].A != 0)
                {
                    bits[i >> 3] |= (byte)(1 << (i & 7));
                }
            }
            writer.write(bits);
        }

        public void loadInk(TypedReader reader)
        {
            byte[] bits = reader.readBytes();
            mInkOnScreen = 0;
            for (int i = 0; i < COUNT; i++)
            {
                bool isInk = (bits[i >> 3] & (1 << (i & 7))) != 0;
                // Every loaded cell gets INK_COLOR, so ink that had another colour comes back
                // black. The undo buffer is left as it was.
                mInk[i] = isInk ? INK_COLOR : Color.TransparentBlack;
                mInkOnScreen += isInk ? 1 : 0;
            }
            updateLavaAndTexture(true);
        }

        private void startStroke(bool erase)
        {
            mDrawing = true;
            if (!erase)
            {
                // Only pen strokes are counted; eraser strokes still take an undo snapshot.
                mStrokeCount++;
            }
            if (mUndone)
            {
                mUndone = false;
                // A new stroke after an undo discards the redo, and the doodle is told that its
                // undo state was reset.
                mDoodle.resetUndoBufferPerformed();
            }
            // The snapshot is taken once per stroke, so undo reverts a whole stroke, but only the
            // last one.
            Array.Copy(mInk, mUndoInk, COUNT);
            mUndoAvailable = true;
        }

        // swaps the ink with the ink before the last stroke
        private void undoRedo()
        {
            // Swapping instead of copying makes this a toggle: a second call redoes the stroke.
            Color[] before = mInk;
            mInk = mUndoInk;
            mUndoInk = before;
            mUndone = !mUndone;

            mInkOnScreen = 0;
            for (int i = 0; i < COUNT; i++)
            {
                if (mInk[i].A != 0)
                {
                    mInkOnScreen++;
                    // Cells that gain ink through the swap (a redo) paint over lice as drawing
                    // does, unless the game is paused.
                    if (before[i].A == 0 && mDoodle.isLouse(i) && !mMyGame.isPaused())
                    {
                        Point p = DoodleBase.indexToPos(i);
                        mDoodle.paintOverLouse(p.X, p.Y);
                    }
                }
            }
            markAllDirty();
            mDoodle.undoRedoPerformed();
        }

        // the doodle cell under the cursor; on doodle 23 the view may be turned by 180 degrees
        private static Point toCell(Vector2 cursorPos, bool isRotated)
        {
            int x = (int)Math.Floor(cursorPos.X);
            int y = (int)Math.Floor(cursorPos.Y);
            // Rotation mirrors both axes, so cursor cell (0, 0) becomes (WIDTH - 1, HEIGHT - 1).
            return isRotated ? new Point(WIDTH - 1 - x, HEIGHT - 1 - y) : new Point(x, y);
        }

        private void drawLine(Point from, Point to, bool erase)
        {
            // Steps along the longer axis and rounds the other. From (0, 0) to (4, 2) this gives 4
            // steps and the cells (0, 0), (1, 0), (2, 1), (3, 2) and (4, 2), since Math.Round
            // sends 0.5 to 0 and 1.5 to 2.
            int steps = Math.Max(Math.Abs(to.X - from.X), Math.Abs(to.Y - from.Y));
            for (int s = 0; s <= steps; s++)
            {
                float t = steps == 0 ? 0f : (float)s / steps;
                int x = (int)Math.Round(from.X + (to.X - from.X) * t);
                int y = (int)Math.Round(from.Y + (to.Y - from.Y) * t);
                // With the mirror on, each point is also stamped at WIDTH - 1 - x on the same row.
                // The line stops as soon as either stamp reports no ink left or a louse warning.
                if (!stamp(x, y, erase) || (mMagicMirror && !stamp(WIDTH - 1 - x, y, erase)))
                {
                    return;
                }
            }
        }

        // puts the pen down at one cell; false when the ink has run out
        private bool stamp(int cx, int cy, bool erase)
        {
            int limit = Doodle.INK_LIMIT[mDoodle.Index];
            // With radius 1.5 the loop covers a 3x3 block, and the distance test keeps all nine
            // cells, since a corner lies at squared distance 2, below 2.25.
            int r = (int)PEN_RADIUS;

            for (int y = Math.Max(0, cy - r); y <= Math.Min(HEIGHT - 1, cy + r); y++)
            {
                for (int x = Math.Max(0, cx - r); x <= Math.Min(WIDTH - 1, cx + r); x++)
                {
                    int i = y * WIDTH + x;
                    if ((x - cx) * (x - cx) + (y - cy) * (y - cy) > PEN_RADIUS * PEN_RADIUS)
                    {
                        continue;
                    }
                    if (erase)
                    {
                        if (mInk[i].A != 0)
                        {
                            mInk[i] = Color.TransparentBlack;
                            mInkOnScreen--;
                            markDirty(x, y);
                        }
                    }
                    else if (mInk[i].A == 0 && !mDoodle.isNoDraw(i))
                    {
                        // A limit of -1 means no limit. The check comes before a cell is inked, so
                        // the pen never pushes mInkOnScreen past the limit and the stroke stops
                        // part-way.
                        if (limit != -1 && mInkOnScreen >= limit)
                        {
                            mInkWasEmpty = true;
                            return false;
                        }
                        mInk[i] = INK_COLOR;
                        mInkOnScreen++;
                        markDirty(x, y);
                        if (mDoodle.isLouse(i))
                        {
                            mDoodle.paintOverLouse(x, y);
                            if (mMyGame.isPaused())
                            {
                                return false;   // the paint-over warning is up: one at a time
                            }
                        }
                    }
                }
            }
            return true;
        }

        // ink lying on lava burns away from its edges, one layer at a time
        private void burnInk()
        {
            // Edge cells are collected first and cleared afterwards, so each burn removes exactly
            // one layer; clearing while scanning would let later cells see freshly cleared
            // neighbours and burn deeper.
            mBurntCells.Clear();
            // Starting one row in and stopping one row early keeps i - WIDTH and i + WIDTH inside
            // the array, so ink in the first and last rows never burns.
            for (int i = WIDTH; i < COUNT - WIDTH; i++)
            {
                if (mInk[i].A != 0 && mDoodle.isLava(i) && (mInk[i - 1].A == 0 || mInk[i + 1].A == 0
                        || mInk[i - WIDTH].A == 0 || mInk[i + WIDTH].A == 0))
                {
                    mBurntCells.Add(i);
                }
            }
            foreach (int i in mBurntCells)
            {
                mInk[i] = Color.TransparentBlack;
                mInkOnScreen--;
                markDirty(i % WIDTH, i / WIDTH);
            }
        }

        private void markDirty(int x, int y)
        {
            // Grows the box to include the cell; from the empty state, a single call leaves min
            // and max at that cell.
            mDirtyMinX = Math.Min(mDirtyMinX, x);
            mDirtyMinY = Math.Min(mDirtyMinY, y);
            mDirtyMaxX = Math.Max(mDirtyMaxX, x);
            mDirtyMaxY = Math.Max(mDirtyMaxY, y);
        }

        private void markAllDirty()
        {
            // Marking the two far corners makes the box the whole canvas.
            markDirty(0, 0);
            markDirty(WIDTH - 1, HEIGHT - 1);
        }

        private void uploadTexture()
        {
            if (mDirtyMaxX < 0)
            {
                return;
            }
            // For example, a dirty box from x 10 to 12 and y 5 to 6 gives w 3 and h 2, and six
            // colours are copied into the first six slots of mUploadBuffer.
            int w = mDirtyMaxX - mDirtyMinX + 1;
            int h = mDirtyMaxY - mDirtyMinY + 1;
            for (int y = 0; y < h; y++)
            {
                Array.Copy(mInk, (mDirtyMinY + y) * WIDTH + mDirtyMinX, mUploadBuffer, y * w, w);
            }
            mDrawTexture.SetData(0, new Rectangle(mDirtyMinX, mDirtyMinY, w, h), mUploadBuffer, 0, w * h, SetDataOptions.None);

            // Returns to the empty state, which the next upload skips unless something is marked
            // again.
            mDirtyMinX = WIDTH;
            mDirtyMinY = HEIGHT;
            mDirtyMaxX = -1;
            mDirtyMaxY = -1;
        }
    }
}
