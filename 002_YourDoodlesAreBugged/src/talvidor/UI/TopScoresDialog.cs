/*
 * A dialog that shows the top-score table for one level per page; the player moves between levels
 * with buttons or the arrow keys, and the pages wrap around at both ends. Two Content objects act
 * as a double buffer: setDisplayTexts swaps them and rebuilds the current one, then browse starts
 * an animation. During that animation draw slides the previous page out and the current page in,
 * clipped to the board area. While no slide is running, update highlights the score row under the
 * mouse, and clicking a filled row opens a share dialog for that level and time. Fading through
 * Alpha reaches the table through setFadeValue.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameLib.Animation;
using GameLib.Animation.Predef;
using GameLib.Input;
using GameLib.Scene;
using GameLib.TopScore;
using GameLib.UI;
using talvidor.TopScore;

namespace talvidor.UI
{
    public class TopScoresDialog : LiceGameDialog
    {
        private const int GAP = 10;
        private const int BOARD_WIDTH = 510;
        /// <summary>
        /// Sets the size of the entry page buffer and the number of rows that are tested for
        /// highlighting.
        /// </summary>
        private const uint NUM_TOP_SCORES = 10;
        private const int BOARD_HEIGHT = 380;
        private const float LEFT_X = 395.0f;
        private const float RIGHT_X = 885.0f;
        private const float VERT_PADDING_BETWEEN_ROWS = 2f;
        private const float BROWSE_SPEED = 0.25f;
        private const float BROWSE_ANIMATION_FACTOR = 0.5f;

        private LiceGameTopScoreListContainer mTopScores;
        /// <summary>
        /// Zero-based level index of the page on screen, kept in 0..mVisibleLevelCount-1 by
        /// wrapping.
        /// </summary>
        private int mScoreListIndex;
        private int mVisibleLevelCount;
        /// <summary>
        /// Number of non-placeholder rows on the current page; only rows below this can be
        /// highlighted or clicked.
        /// </summary>
        private int mVisibleEntryCount;
        /// <summary>
        /// Row under the mouse at the last update, -1 for none. It is compared to detect hover
        /// changes and read by processChoice to find the chosen time.
        /// </summary>
        private int mHighlightIndex;
        private LineElem mCloseCtrl, mBackCtrl, mNextCtrl;
        private KeyControl mEscKey = KeyControl.getControl(Keys.Escape);
        private KeyControl mNextKey = KeyControl.getControl(Keys.Right);
        private KeyControl mPrevKey = KeyControl.getControl(Keys.Left);
        private MouseButtonControl mLeftMouseButton = MouseButtonControl.getControl(MouseButtonControl.Bt.LEFT);

        private LiceGameTopScoreEntry[] mEntryPage = new LiceGameTopScoreEntry[NUM_TOP_SCORES];
        /// <summary>
        /// Current is the page being shown; previous keeps the page before the last browse so it
        /// can slide out.
        /// </summary>
        private Content mCurrentContent, mPreviousContent;
        private Frame mTellAFriendMessage;
        private GenericAnimation mBrowseAnimation;
        private BrowseDir mBrowseDir;
        /// <summary>
        /// Translations applied to the previous and current page while a slide runs.
        /// </summary>
        private Vector3 mCurrentOffset, mPreviousOffset;
        private Rectangle mScissorRectForLeftRight;
        /// <summary>
        /// Pulsing scale on the level subtitle, replaced each time the page is rebuilt.
        /// </summary>
        private UniformScaleLoop mPulseAnimation;

        public TopScoresDialog(LiceGame myGame)
            : base(15, true, myGame, null)
        {
            Anchor = Anchor.TOP_CENTER;
            mEndInDimState = true;
            mPadding = 90;

            // One page per completed level plus the next one, capped at 25. For example,
            // LastCompleteLevel 3 gives 4 pages; a cap of 25 drops to 24 unless the bonus level is
            // enabled.
            mVisibleLevelCount = Math.Min(25, mMyGame.SaveGame.LastCompleteLevel + 1);
            if (mVisibleLevelCount == 25 && !mMyGame.SaveGame.BonusLevelEnabled)
            {
                mVisibleLevelCount = 24;
            }

            Sprite dialogBackground = new Sprite("Images/Speed Run Dialog", LiceGame.SCREEN_CENTER, Color.White, myGame.Content);
            Background.addSprite(dialogBackground);
            mCurrentContent = new Content();
            mPreviousContent = new Content();
            mLines.setTextAttributes(mMyGame.StandardFont, LiceGame.EMPHASIS_COLOR);
            initDialog();
            setDisplayTexts();
            mBrowseAnimation = new GenericAnimation();
            // The clip strip is 511 px wide from x 384, shifted by the viewport offset, and spans
            // the full height.
            mScissorRectForLeftRight = new Rectangle(384 + mMyGame.GraphicsDevice.Viewport.X, 0, 511, mMyGame.GraphicsDevice.Viewport.Height);
            // One shared width is measured for all three labels so the buttons come out the same
            // size.
            int maxButtonWidth = getMaxWidth(0.6f, new string[] { talvidor.Properties.Resources.topScoresDialog_msg_previousDoodle, talvidor.Properties.Resources.topScoresDialog_msg_nextDoodle, talvidor.Properties.Resources.msg_close} );
            
            mCloseCtrl = new LineElem();
            addButton(mCloseCtrl, talvidor.Properties.Resources.msg_close, 0.6f, CLOSE_BUTTON_COLOR, maxButtonWidth, new ClickDelegate(closeDialog));
            mCloseCtrl.setPosInfo(new Vector2(Background.Destination.X + Background.Destination.Width - 20, 590.0f), 0.0f, Align.RIGHT);
            mCloseCtrl.updateBounds();
            mCloseCtrl.updatePos();

            // Previous/next buttons exist only with more than one page; otherwise they stay null,
            // which is why draw and setFadeValue check the count too.
            if (mVisibleLevelCount > 1)
            {
                mBackCtrl = new LineElem();
                addButton(mBackCtrl, talvidor.Properties.Resources.topScoresDialog_msg_previousDoodle, 0.6f, MAIN_BUTTON_COLOR, maxButtonWidth, new ClickDelegate(previousPage));
                mBackCtrl.setPosInfo(new Vector2(385, 590), 0.0f, Align.LEFT);
                mBackCtrl.updateBounds();
                mBackCtrl.updatePos();

                mNextCtrl = new LineElem();
                addButton(mNextCtrl, talvidor.Properties.Resources.topScoresDialog_msg_nextDoodle, 0.6f, MAIN_BUTTON_COLOR, maxButtonWidth, new ClickDelegate(nextPage));
                mNextCtrl.setPosInfo(new Vector2(895, 590), 0, Align.RIGHT);
                mNextCtrl.updateBounds();
                mNextCtrl.updatePos();
            }

            mTellAFriendMessage = new Frame(myGame);
            mTellAFriendMessage.Padding -= 10;
            mTellAFriendMessage.Anchor = Anchor.BOTTOM_CENTER;
            mTellAFriendMessage.Lines.setTextAttributes(mMyGame.StandardFont, 0.5f, LiceGame.TEXT_COLOR, Align.CENTER);
            mTellAFriendMessage.Lines.addText(new[] { talvidor.Properties.Resources.topScoresDialog_msg_tellAFriend });
            mTellAFriendMessage.calcBoundsAndPositions();
        }

        /// <summary>
        /// Fading the dialog also fades the table, buttons and message, which the base class does
        /// not know about.
        /// </summary>
        public override float Alpha
        {
            set
            {
                base.Alpha = value;
                setFadeValue(value);
            }
        }

        public override void update(KeyboardState keyboard, MouseState mouse, float elapsedSeconds)
        {
            base.update(keyboard, mouse, elapsedSeconds);
            // Input and highlighting wait until the show or hide animation has finished.
            if (mShowAnimation.isRunning() || mHideAnimation.isRunning())
            {
                return;
            }
            if (mPulseAnimation != null)
            {
                mPulseAnimation.update(elapsedSeconds);
            }

            // While a page slides, only the slide advances; keys, hover and clicks are ignored
            // until it ends.
            if (mBrowseAnimation.isRunning())
            {
                mBrowseAnimation.update(elapsedSeconds);
                return;
            }

            if (mEscKey.isTriggered(keyboard, elapsedSeconds))
            {
                closeDialog();
            }
            else if (mPrevKey.isTriggered(keyboard, elapsedSeconds))
            {
                previousPage();
            }
            else if (mNextKey.isTriggered(keyboard, elapsedSeconds))
            {
                nextPage();
            }

            int highlightIndex = -1;
            // Rows are 34 px tall starting at y 234, so the ten rows cover y 234 to 573. For
            // example, mouse.Y 300 gives (300-234)/34 = 1, the second row.
            if (mouse.X >= 390 && mouse.X <= 890 && mouse.Y >= 234 && mouse.Y < 574)
            {
                highlightIndex = (mouse.Y - 234) / 34;
            }

            // Line (i+1)*2 is read as row i's text, counting the header at 0 and one padding entry
            // after the header and after each row.
            for (int i = 0; i < NUM_TOP_SCORES; i++)
            {
                if (i == highlightIndex && i < mVisibleEntryCount)
                {
                    ((TextElem)mCurrentContent.mRankColumn.getLine((i + 1) * 2).getLastText()).Color = LiceGame.EMPHASIS_COLOR;
                    ((TextElem)mCurrentContent.mGamertagColumn.getLine((i + 1) * 2).getLastText()).Color = LiceGame.EMPHASIS_COLOR;
                    ((TextElem)mCurrentContent.mTimeColumn.getLine((i + 1) * 2).getLastText()).Color = LiceGame.EMPHASIS_COLOR;
                    // The hover sound plays only when the highlighted row changes, not on every
                    // frame.
                    if (highlightIndex != mHighlightIndex)
                    {
                        mMyGame.SoundBank.PlayCue("Button Mouse Over");
                    }
                }
                else
                {
                    ((TextElem)mCurrentContent.mRankColumn.getLine((i + 1) * 2).getLastText()).Color = LiceGame.TEXT_COLOR;
                    ((TextElem)mCurrentContent.mGamertagColumn.getLine((i + 1) * 2).getLastText()).Color = LiceGame.TEXT_COLOR;
                    ((TextElem)mCurrentContent.mTimeColumn.getLine((i + 1) * 2).getLastText()).Color = LiceGame.TEXT_COLOR;
                }
            }
            mHighlightIndex = highlightIndex;

            if (mLeftMouseButton.isTriggered(mouse, elapsedSeconds))
            {
                // Clicks on empty or placeholder rows are ignored; choice 1 is handled in
                // processChoice.
                if (mHighlightIndex > -1 && mHighlightIndex < mVisibleEntryCount)
                {
                    choiceSelected(1, false);
                }
            }
        }

        public void closeDialog()
        {
            // Choice 0 goes to the base class handling, which closes the dialog.
            choiceSelected(0, true);
        }

        /// <summary>
        /// For choice 1, the subtitle text is rebuilt and the time is taken from the highlighted
        /// row of the current page, so mHighlightIndex must still point at a filled row.
        /// </summary>
        protected override void processChoice()
        {
            if (mChoice == 1)
            {
                string levelString = (mScoreListIndex + 1) + ": " + talvidor.Properties.Resources.ResourceManager.GetString("levelTitle_" + (mScoreListIndex + 1), talvidor.Properties.Resources.Culture);
                string timeString = mCurrentContent.mTimeColumn.getLine((mHighlightIndex + 1) * 2).getLastText().Text;
                mMyGame.Dialogs.showDialog(new ShareTopScoreDialog(levelString, timeString, mMyGame));
            }
            else
            {
                base.processChoice();
            }
        }

        /// <summary>
        /// Steps back one level, wrapping from the first to the last; with 4 pages, index 0 becomes
        /// 3. Clicks are re-allowed even when there is only one page.
        /// </summary>
        public void previousPage()
        {
            if (mVisibleLevelCount > 1)
            {
                mScoreListIndex--;
                if (mScoreListIndex < 0)
                {
                    mScoreListIndex = mVisibleLevelCount - 1;
                }
                setDisplayTexts();
                browse(BrowseDir.LEFT);
                mMyGame.SoundBank.PlayCue("Dialog Change");
            }
            mClickableElems.AllowClicks = true;
        }

        /// <summary>
        /// Mirror of previousPage: steps forward and wraps from the last level back to 0.
        /// </summary>
        public void nextPage()
        {
            if (mVisibleLevelCount > 1)
            {
                mScoreListIndex++;
                if (mScoreListIndex >= mVisibleLevelCount)
                {
                    mScoreListIndex = 0;
                }
                setDisplayTexts();
                browse(BrowseDir.RIGHT);
                mMyGame.SoundBank.PlayCue("Dialog Change");
            }
            mClickableElems.AllowClicks = true;
        }

        /// <summary>
        /// During a slide, the batch is ended and restarted for each page so that each one can use
        /// its own translation, with scissoring limiting both to the board strip. The batch is then
        /// reopened with the dialog's own transform so that the following draws and the caller's
        /// End still match.
        /// </summary>
        public override void draw()
        {
            base.draw();
            if (mBrowseAnimation.isRunning())
            {
                mMyGame.mSpriteBatch.End();
                mMyGame.GraphicsDevice.ScissorRectangle = mScissorRectForLeftRight;
                mMyGame.GraphicsDevice.RenderState.ScissorTestEnable = true;
                mMyGame.mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, Matrix.CreateTranslation(mPreviousOffset));
                mPreviousContent.mSubTitle.draw(mMyGame.mSpriteBatch);
                mPreviousContent.mRankColumn.draw(mMyGame.mSpriteBatch);
                mPreviousContent.mGamertagColumn.draw(mMyGame.mSpriteBatch);
                mPreviousContent.mTimeColumn.draw(mMyGame.mSpriteBatch);
                mMyGame.mSpriteBatch.End();
                mMyGame.mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, Matrix.CreateTranslation(mCurrentOffset));
                mCurrentContent.mSubTitle.draw(mMyGame.mSpriteBatch);
                mCurrentContent.mRankColumn.draw(mMyGame.mSpriteBatch);
                mCurrentContent.mGamertagColumn.draw(mMyGame.mSpriteBatch);
                mCurrentContent.mTimeColumn.draw(mMyGame.mSpriteBatch);
                mMyGame.mSpriteBatch.End();
                mMyGame.GraphicsDevice.RenderState.ScissorTestEnable = false;
                mMyGame.mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, getTransformMatrix());
            }
            else
            {
                mCurrentContent.mSubTitle.draw(mMyGame.mSpriteBatch);
                mCurrentContent.mRankColumn.draw(mMyGame.mSpriteBatch);
                mCurrentContent.mGamertagColumn.draw(mMyGame.mSpriteBatch);
                mCurrentContent.mTimeColumn.draw(mMyGame.mSpriteBatch);
            }
            mCloseCtrl.draw(mMyGame.mSpriteBatch);
            if (mVisibleLevelCount > 1)
            {
                mBackCtrl.draw(mMyGame.mSpriteBatch);
                mNextCtrl.draw(mMyGame.mSpriteBatch);
            }
            mTellAFriendMessage.draw();
        }

        /// <summary>
        /// Both offsets start at zero and the animation drives a value from 0 to 1 over
        /// BROWSE_SPEED seconds, calling setBrowseAnimationValue.
        /// </summary>
        private void browse(BrowseDir browseDir)
        {
            mBrowseDir = browseDir;
            mPreviousOffset = Vector3.Zero;
            mCurrentOffset = Vector3.Zero;
            mBrowseAnimation.change(new SetValueDelegate(setBrowseAnimationValue), BROWSE_SPEED, BROWSE_ANIMATION_FACTOR, 0, 1);
        }

        /// <summary>
        /// LEFT moves the previous page right from 0 to +510 while the current page comes from -510
        /// to 0; at 0.5 they sit at +255 and -255. RIGHT is the mirror image.
        /// </summary>
        public void setBrowseAnimationValue(float currentValue)
        {
            switch (mBrowseDir)
            {
                case BrowseDir.LEFT:
                    mPreviousOffset.X = currentValue * BOARD_WIDTH;
                    mCurrentOffset.X = (currentValue - 1) * BOARD_WIDTH;
                    break;
                case BrowseDir.RIGHT:
                    mPreviousOffset.X = -(currentValue * BOARD_WIDTH);
                    mCurrentOffset.X = (1 - currentValue) * BOARD_WIDTH;
                    break;
            }
        }

        /// <summary>
        /// Only the current page is faded; the previous page is drawn only during a slide, which
        /// cannot overlap the show or hide fades.
        /// </summary>
        public void setFadeValue(float currentValue)
        {
            mLines.Alpha = currentValue;
            mCurrentContent.mSubTitle.Alpha = currentValue;
            mCurrentContent.mRankColumn.Alpha = currentValue;
            mCurrentContent.mGamertagColumn.Alpha = currentValue;
            mCurrentContent.mTimeColumn.Alpha = currentValue;
            mCloseCtrl.Alpha = currentValue;
            if (mVisibleLevelCount > 1)
            {
                mNextCtrl.Alpha = currentValue;
                mBackCtrl.Alpha = currentValue;
            }
            mTellAFriendMessage.Alpha = currentValue;
        }

        /// <summary>
        /// Sets the dialog title and the background bounds, which the button positions in the
        /// constructor depend on.
        /// </summary>
        private void initDialog()
        {
            mTopScores = mMyGame.TopScores;
            mLines.clearLines();
            mLines.addText(new[] { talvidor.Properties.Resources.topScoresDialog_title });
            calcBoundsAndPositions();
            Background.setDestination(128, 72, 1024, 610);
        }

        private void setDisplayTexts()
        {
            // The swap must come first so that the page now on screen survives in mPreviousContent
            // for the slide.
            Content contentTmp = mPreviousContent;
            mPreviousContent = mCurrentContent;
            mCurrentContent = contentTmp;

            mCurrentContent.mSubTitle.clearLines();
            mCurrentContent.mSubTitle.setTextAttributes(mMyGame.StandardFont, LiceGame.TEXT_COLOR);
            mCurrentContent.mSubTitle.addText(new[] { (mScoreListIndex + 1) + ": " + talvidor.Properties.Resources.ResourceManager.GetString("levelTitle_" + (mScoreListIndex + 1), talvidor.Properties.Resources.Culture) });
            mCurrentContent.mSubTitle.calcBounds();
            // Centred horizontally on x 640, just below the dialog title and padding.
            mCurrentContent.mSubTitle.setPos(new Vector2(640f - mCurrentContent.mSubTitle.Bounds.X / 2, mLines.Bounds.Y + 5 + mPadding));
            mPulseAnimation = new UniformScaleLoop(mCurrentContent.mSubTitle.getLastLine().getLastText(), 0.95f, 1.05f, 1, 1.3f);
            mPulseAnimation.start();
            float yPos = mPadding + mLines.Bounds.Y + 25 + mCurrentContent.mSubTitle.Bounds.Y;
            Representation rep = getHighscoreListRepresentation();
            string[] ranks = rep.mRankColumn.Split('\n');
            string[] names = rep.mGamertagColumn.Split('\n');
            string[] times = rep.mTimeColumn.Split('\n');

            // A single-space first rank, the placeholder for a missing entry, marks the page as
            // empty; the headers are then replaced by blanks and a no-entries message.
            bool scoresExist = ranks[0] != " ";
            mVisibleEntryCount = 0;

            // ranks
            mCurrentContent.mRankColumn.clearLines();
            mCurrentContent.mRankColumn.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.EMPHASIS_COLOR, Align.LEFT);
            if (scoresExist)
            {
                mCurrentContent.mRankColumn.addText(new[] { "#" });
            }
            else
            {
                mCurrentContent.mRankColumn.addText(new[] { " " });
            }
            mCurrentContent.mRankColumn.addVertPadding(VERT_PADDING_BETWEEN_ROWS);

            // player names
            mCurrentContent.mGamertagColumn.clearLines();
            mCurrentContent.mGamertagColumn.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.EMPHASIS_COLOR, Align.LEFT);
            if (scoresExist)
            {
                mCurrentContent.mGamertagColumn.addText(new[] { talvidor.Properties.Resources.topScoresDialog_msg_playerName});
            }
            else
            {
                // The leading spaces push the message to the right within the name column.
                mCurrentContent.mGamertagColumn.addText(new[] { "                 " + talvidor.Properties.Resources.topScoresDialog_msg_noEntries});
            }
            mCurrentContent.mGamertagColumn.addVertPadding(VERT_PADDING_BETWEEN_ROWS);
            // The width of "99:99:99" at the table's 0.75 scale is the limit for a time cell;
            // wider times are shrunk.
            Vector2 maxTimeTextSize = mMyGame.StandardFont.Asset.MeasureString("99:99:99") * 0.75f;

            // scores
            mCurrentContent.mTimeColumn.clearLines();
            mCurrentContent.mTimeColumn.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.EMPHASIS_COLOR, Align.RIGHT);
            if (scoresExist)
            {
                mCurrentContent.mTimeColumn.addText(new[] { talvidor.Properties.Resources.topScoresDialog_msg_time });
            }
            else
            {
                mCurrentContent.mTimeColumn.addText(new[] { " " });
            }
            mCurrentContent.mTimeColumn.addVertPadding(VERT_PADDING_BETWEEN_ROWS);
            
            // One row per slot of the entry page, placeholder rows included, so each page has the
            // same number of lines.
            for (int i = 0; i < names.Length; i++)
            {
                mCurrentContent.mRankColumn.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR, Align.LEFT);
                mCurrentContent.mRankColumn.addText(new[] { ranks[i] });
                mCurrentContent.mRankColumn.addVertPadding(VERT_PADDING_BETWEEN_ROWS);
                mCurrentContent.mGamertagColumn.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR, Align.LEFT);
                mCurrentContent.mGamertagColumn.addText(new[] { names[i] });
                mCurrentContent.mGamertagColumn.addVertPadding(VERT_PADDING_BETWEEN_ROWS);
                addTextInsideOfMaxLen(mCurrentContent.mTimeColumn, times[i], maxTimeTextSize);
                if (ranks[i] != " ")
                {
                    mVisibleEntryCount++;
                }
            }
            
            mCurrentContent.mRankColumn.calcBounds();
            mCurrentContent.mRankColumn.setPos(new Vector2(LEFT_X, yPos));
            mCurrentContent.mGamertagColumn.calcBounds();
            // The name column starts 10 px to the right of the rank column; the time column is
            // right-aligned so that it ends at RIGHT_X.
            mCurrentContent.mGamertagColumn.setPos(new Vector2(LEFT_X + mCurrentContent.mRankColumn.Bounds.X + 10, yPos));
            mCurrentContent.mTimeColumn.calcBounds();
            mCurrentContent.mTimeColumn.setPos(new Vector2(RIGHT_X  - mCurrentContent.mTimeColumn.Bounds.X, yPos));
        }

        /// <summary>
        /// Lowers the scale in steps of 0.01 until the text at 0.75 × scale fits maxMeasure.X. Half
        /// of the height freed by shrinking is added above and half below, so the row keeps its
        /// height; for example, scale 0.9 adds 0.05 × maxMeasure.Y on each side, plus the usual 2
        /// px below.
        /// </summary>
        private void addTextInsideOfMaxLen(LineContainer container, string text, Vector2 maxMeasure)
        {
            float scale = 1.0f;
            while (true)
            {
                Vector2 textSize = mMyGame.StandardFont.Asset.MeasureString(text);
                if (textSize.X * 0.75f * scale <= maxMeasure.X)
                {
                    break;
                }
                scale -= 0.01f;
            }
            float bottomPadding = 2;
            if (scale < 1.0f)
            {
                float vertPadding = (maxMeasure.Y * (1.0f - scale)) / 2;
                container.addVertPadding(vertPadding);
                bottomPadding += vertPadding;
            }
            container.setTextAttributes(mMyGame.StandardFont, scale * 0.75f, LiceGame.TEXT_COLOR);
            container.addText(new[] { text });
            container.addVertPadding(bottomPadding);
        }

        /// <summary>
        /// Asks for the current level's entries from position 0 and joins them into
        /// newline-separated columns, one line per slot. Empty slots become a single space, and
        /// ranks count from 1 by slot position.
        /// </summary>
        private Representation getHighscoreListRepresentation()
        {
            mTopScores.fillPage(mScoreListIndex, 0, mEntryPage);
            Representation rep = new Representation();
            int rankOffset = 0;
            for (int i = 0; i < mEntryPage.Length; i++)
            {
                if (i > 0)
                {
                    rep.mRankColumn += "\n";
                    rep.mGamertagColumn += "\n";
                    rep.mTimeColumn += "\n";
                }
                LiceGameTopScoreEntry p = mEntryPage[i];
                if (p == null)
                {
                    rep.mRankColumn += " ";
                    rep.mGamertagColumn += " ";
                    rep.mTimeColumn +=  " ";
                }
                else
                {
                    rep.mRankColumn += (i + 1 + rankOffset);
                    rep.mGamertagColumn += p.PlayerName;
                    rep.mTimeColumn += timeToText(p.Time);
                }
            }
            return rep;
        }

        /// <summary>
        /// Hours appear only when non-zero: 1 h 2 min 3 s gives "01:02:03", while 75 seconds gives
        /// "01:15".
        /// </summary>
        public static string timeToText(TimeSpan time)
        {
            return (time.Hours > 0 ? time.Hours.ToString("D2") + ":" : "") + time.Minutes.ToString("D2") + ":" + time.Seconds.ToString("D2");
        }

        /// <summary>
        /// The four text blocks that make up one page of the table.
        /// </summary>
        private class Content
        {
            public LineContainer mSubTitle, mRankColumn, mGamertagColumn, mTimeColumn;


            public Content()
            {
                mSubTitle = new LineContainer();
                mRankColumn = new LineContainer();
                mGamertagColumn = new LineContainer();
                mTimeColumn = new LineContainer();
            }
        }

        enum BrowseDir
        {
            LEFT, RIGHT
        }

        /// <summary>
        /// One page of the table as three newline-joined column strings, split again in
        /// setDisplayTexts.
        /// </summary>
        private struct Representation
        {
            public string mRankColumn, mGamertagColumn, mTimeColumn;
        }

        /// <summary>
        /// An animation whose value callback does nothing.
        /// </summary>
        private class EmptyAnimation : GenericAnimation
        {
            public EmptyAnimation()
            {
                init(delegate(float currentValue) {}, 0);
                add(0, 1);
            }
        }
    }
}
