// Tests of DrawCanvas, the player's ink canvas, driven as Doodle.Update drives it, on a real Doodle of a LiceGame.
using System.Collections.Generic;
using System.IO;
using GameLib.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using talvidor;
using Xunit;

namespace Tests.Game
{
    /// <summary>
    /// Each test builds its own CanvasDoodle and canvas, drives DrawCanvas.update through the
    /// stroke and undo helpers below, and reads the result through getObstacle, the counters and
    /// the texture, so no canvas state passes between tests.
    /// </summary>
    public class DrawCanvasTests
    {
        // The game as its loader leaves it for a Doodle: content folder and sound bank (a LiceGame not started).
        private class CanvasGame : LiceGame
        {
            public CanvasGame()
            {
                Content.RootDirectory = "Content";
                mSoundBank = new SoundBank(null, "Content/Audio/Sound Bank.xsb");
            }
        }

        // A doodle with the given data (as loadDoodle leaves it) that records the lice painted over.
        private class CanvasDoodle : Doodle
        {
            /// <summary>
            /// Gets one entry per paintOverLouse call, in order and with duplicates kept, so a test
            /// can tell one report from two.
            /// </summary>
            public List<Point> mPaintedOver = new List<Point>();

            public CanvasDoodle(int index, Color[] data) : base(new CanvasGame())
            {
                mIndex = index;
                mDoodleData = data;
                Initialize();
                stopDoodleLoader();   // its thread is not needed: the data is given
                // The first flag is on only for doodle 22, which the mirror test uses, and the
                // second only for doodle 21, which the lava test uses; every other index resets
                // with both off.
                mCanvas.reset(index == 22, index == 21);
            }

            public override void paintOverLouse(int louseX, int louseY)
            {
                mPaintedOver.Add(new Point(louseX, louseY));
            }
        }

        /// <summary>
        /// Builds row-major pixel data (index y * WIDTH + x) with the colour in columns fromX to
        /// toX - 1 of every row; the rest stays default(Color), all channels zero. With fromX equal
        /// to toX nothing is filled, which gives a plain canvas.
        /// </summary>
        private static CanvasDoodle doodle(int index, int fromX, int toX, Color fill)
        {
            Color[] data = new Color[PlayfieldBase.COUNT];
            for (int x = fromX; x < toX; x++)
            {
                for (int y = 0; y < PlayfieldBase.HEIGHT; y++)
                {
                    data[y * PlayfieldBase.WIDTH + x] = fill;
                }
            }
            return new CanvasDoodle(index, data);
        }

        // press at from, drag to to, release; erase with the right button or, with shift, the left one
        private static void stroke(DrawCanvas canvas, int fromX, int toX, int y, ButtonState right, params Keys[] keys)
        {
            // The left button is down unless the right one is, so Released draws with the left
            // button, Pressed erases with the right, and Released with Keys.LeftShift erases with
            // the left.
            ButtonState left = right == ButtonState.Pressed ? ButtonState.Released : ButtonState.Pressed;
            MouseState down = new MouseState(0, 0, 0, left, ButtonState.Released, right, ButtonState.Released, ButtonState.Released);
            KeyboardState key = new KeyboardState(keys);
            // Press at the start with equal current and previous positions, drag to the end with
            // the start as the previous position, then release: new MouseState() has no button
            // down, which ends the stroke.
            canvas.update(new Vector2(fromX, y), new Vector2(fromX, y), false, key, down, false, false, 1 / 60f);
            canvas.update(new Vector2(toX, y), new Vector2(fromX, y), false, key, down, false, false, 1 / 60f);
            canvas.update(new Vector2(toX, y), new Vector2(toX, y), false, key, new MouseState(), false, false, 1 / 60f);
        }

        private static void undo(DrawCanvas canvas)
        {
            // Only the seventh argument is true, with no key or button down.
            canvas.update(Vector2.Zero, Vector2.Zero, false, new KeyboardState(), new MouseState(), false, true, 1 / 60f);
        }

        private static Obstacle at(DrawCanvas canvas, int x, int y)
        {
            return canvas.getObstacle(y * PlayfieldBase.WIDTH + x);
        }

        [Fact]
        public void inkIsDrawnAlongTheCursorPathCountedAndShown()
        {
            DrawCanvas canvas = doodle(1, 0, 0, Color.TransparentBlack).Canvas;
            stroke(canvas, 100, 200, 300, ButtonState.Released);

            // The expected 103 * 3 is the band of columns 99 to 201 and rows 299 to 301: the 101
            // path columns widened by one on each side and three rows deep, which agrees with row
            // 301 inked and row 303 clear.
            Assert.Equal(Obstacle.INK, at(canvas, 150, 301));
            Assert.Equal(Obstacle.NONE, at(canvas, 150, 303));
            Assert.Equal(103 * 3, canvas.InkOnScreen);
            Assert.Equal(1, canvas.StrokeCount);
            Assert.False(canvas.Drawing);
            Color[] pixels = new Color[PlayfieldBase.COUNT];
            canvas.mDrawTexture.GetData(pixels);
            Assert.Equal(Color.Black, pixels[300 * PlayfieldBase.WIDTH + 150]);
        }

        [Fact]
        public void theInkLimitStopsDrawing()
        {
            DrawCanvas canvas = doodle(10, 0, 0, Color.TransparentBlack).Canvas;
            // A 901-column stroke needs more ink than doodle 10 allows: the count stops at the
            // limit, the start is inked and column 900 is not.
            stroke(canvas, 100, 1000, 300, ButtonState.Released);

            Assert.Equal(Doodle.INK_LIMIT[10], canvas.InkOnScreen);
            Assert.True(canvas.InkWasEmpty);
            Assert.Equal(Obstacle.INK, at(canvas, 100, 300));
            Assert.Equal(Obstacle.NONE, at(canvas, 900, 300));
        }

        [Fact]
        public void noInkOnNoDrawPixels()
        {
            DrawCanvas canvas = doodle(1, 140, 160, DoodleBase.NO_DRAW_CYAN).Canvas;
            // Columns 140 to 159 carry the no-draw colour; ink stops exactly at their edges, while
            // columns 139 and 160 keep their ink.
            stroke(canvas, 100, 200, 300, ButtonState.Released);

            Assert.Equal(Obstacle.INK, at(canvas, 139, 300));
            Assert.Equal(Obstacle.NONE, at(canvas, 140, 300));
            Assert.Equal(Obstacle.NONE, at(canvas, 159, 300));
            Assert.Equal(Obstacle.INK, at(canvas, 160, 300));
        }

        [Fact]
        public void eraseThenUndoAndRedoRestoreTheStatesAroundTheLastStroke()
        {
            DrawCanvas canvas = doodle(1, 0, 0, Color.TransparentBlack).Canvas;
            stroke(canvas, 100, 200, 300, ButtonState.Released);
            stroke(canvas, 140, 160, 300, ButtonState.Released, Keys.LeftShift);
            Assert.Equal(Obstacle.NONE, at(canvas, 150, 300));
            Assert.True(canvas.EraserUsed);

            // Undo switches between the states before and after the last stroke: the first call
            // restores the erased ink and full count, the second the erased state, the third the
            // ink again. The row 400 stroke then becomes the last stroke, so its undo removes only
            // it.
            undo(canvas);
            Assert.Equal(Obstacle.INK, at(canvas, 150, 300));
            Assert.Equal(103 * 3, canvas.InkOnScreen);
            undo(canvas);
            Assert.Equal(Obstacle.NONE, at(canvas, 150, 300));
            undo(canvas);

            stroke(canvas, 100, 200, 400, ButtonState.Released);
            undo(canvas);
            Assert.Equal(Obstacle.NONE, at(canvas, 150, 400));
            Assert.Equal(Obstacle.INK, at(canvas, 150, 300));
        }

        [Fact]
        public void aLousePaintedOverIsReportedToTheDoodleOnce()
        {
            CanvasDoodle d = doodle(1, 0, 0, Color.TransparentBlack);
            // The second stroke on row 301 also covers the louse, as its band reaches row 300, yet
            // the list must hold a single entry.
            d.setLouseAt(new Point(150, 300));
            stroke(d.Canvas, 100, 200, 300, ButtonState.Released);
            stroke(d.Canvas, 100, 200, 301, ButtonState.Released);

            Assert.Equal(new List<Point> { new Point(150, 300) }, d.mPaintedOver);
            Assert.Equal(Obstacle.INK, at(d.Canvas, 150, 300));
        }

        [Fact]
        public void theMagicMirrorDrawsTheMirrorImageToo()
        {
            DrawCanvas canvas = doodle(22, 0, 0, Color.TransparentBlack).Canvas;
            // The mirror copy of column x is 1279 - x, so 150 lands on 1129; the bands 99 to 201
            // and 1078 to 1180 do not meet, which makes the count exactly twice 103 * 3.
            stroke(canvas, 100, 200, 300, ButtonState.Released);

            Assert.Equal(Obstacle.INK, at(canvas, 1279 - 150, 300));
            Assert.Equal(2 * 103 * 3, canvas.InkOnScreen);
        }

        [Fact]
        public void lavaBurnsAwayTheInkLyingOnIt()
        {
            // Ink is drawn across these translucent red columns, unlike no-draw ones, and after 60
            // updates only the ink on columns 140 to 159 is gone.
            DrawCanvas canvas = doodle(21, 140, 160, new Color(200, 0, 0, 100)).Canvas;
            stroke(canvas, 100, 200, 300, ButtonState.Released);
            Assert.Equal(Obstacle.INK, at(canvas, 150, 300));
            for (int i = 0; i < 60; i++)
            {
                canvas.updateLavaAndTexture(false);
            }

            Assert.Equal(Obstacle.NONE, at(canvas, 150, 300));
            Assert.Equal(Obstacle.INK, at(canvas, 139, 300));
            Assert.Equal(Obstacle.INK, at(canvas, 160, 300));
        }

        [Fact]
        public void savedInkLoadsBack()
        {
            DrawCanvas canvas = doodle(26, 0, 0, Color.TransparentBlack).Canvas;
            stroke(canvas, 100, 200, 300, ButtonState.Released);
            // saveInk writes the ink, reset clears the canvas with both flags off, and loadInk
            // reads the same bytes back, restoring both the obstacle and the count.
            TypedMemoryWriter writer = new TypedMemoryWriter(0);
            canvas.saveInk(writer);
            canvas.reset(false, false);

            canvas.loadInk(new TypedReader(new MemoryStream(writer.toArray())));
            Assert.Equal(Obstacle.INK, at(canvas, 150, 300));
            Assert.Equal(103 * 3, canvas.InkOnScreen);
        }
    }
}
