/*
 * Shows achievements three per page across seven pages, covering indices 0 to 20, and slides
 * between pages. Each row is an icon plus a title and a description. Two Content sets alternate:
 * setDisplayTexts swaps them so the outgoing page stays in mPreviousContent while the new page is
 * rebuilt into mCurrentContent. browse then restarts an animation whose callback,
 * setBrowseAnimationValue, moves both sets' offsets. While that animation runs, draw renders both
 * sets under their translations, clipped to a scissor rectangle; otherwise it draws only the
 * current set. Arrow keys, Escape and the three buttons all route into previousPage, nextPage and
 * closeDialog.
 */
using System;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using GameLib.Animation;
using GameLib.Input;
using GameLib.UI;
using GameLib;
using GameLib.Scene;
using GameLib.SafeAsset;

namespace talvidor.UI
{
    public class AchievementsDialog : LiceGameDialog
    {
        /// <summary>
        /// Slide direction. previousPage uses LEFT and nextPage uses RIGHT; setBrowseAnimationValue
        /// picks its offset formulas from it.
        /// </summary>
        private enum BrowseDir
        {
            LEFT,
            RIGHT
        }

        /// <summary>
        /// Widgets for one page. Two instances exist and are swapped on every page change, so the
        /// page being left can still be drawn while it slides out.
        /// </summary>
        private class Content
        {
            public LineContainer mSubTitle;
            public LineContainer mIconColumn;
            public LineContainer mDescriptionColumn;

            public Content()
            {
                mSubTitle = new LineContainer();
                mIconColumn = new LineContainer();
                mDescriptionColumn = new LineContainer();
            }
        }

        private class EmptyAnimation : GenericAnimation
        {
            public EmptyAnimation()
            {
                init(delegate(float currentValue) { }, 0);
                add(0, 1, new float[] { 1 });
            }
        }

        /// <summary>
        /// Level-select icon scaled to fit 50 wide and at most 60 high. When not unlocked it is
        /// drawn at half alpha with LOCK_TEXT centred over it.
        /// </summary>
        private class Icon : ImageElem
        {
            /// <summary>
            /// Static and shared by all icons. Every constructor recomputes it as half the measured
            /// LOCK_TEXT size, and draw uses it as the text origin so the text centres on Pos.
            /// </summary>
            private static Vector2 sLockCenter = Vector2.Zero;

            private bool mUnlocked;
            private static readonly String LOCK_TEXT = '\u0085'.ToString();
            private SafeSpriteFont mFont;

            public override float Alpha
            {
                set
                {
                    // Locked icons keep half of any requested alpha; for example, a dialog fade of
                    // 0.8 gives 0.4.
                    base.Alpha = value * (mUnlocked ? 1 : 0.5f);
                }
            }

            public Icon(int index, bool unlocked, LiceGame myGame)
                : base ("Images/Level Select Icons", 
                    LevelSelect.LEVEL_ICON_SOURCE_RECTS[index], 
                    Color.White, 
                    myGame.Content)
            {
                mUnlocked = unlocked;
                if (!mUnlocked)
                {
                    // Sets base.Alpha directly for the initial dimming; later fades go through the
                    // override above.
                    base.Alpha = 0.5f;
                }
                // Keeps Bounds' aspect ratio at width 50. For example, 100x150 bounds give height
                // 75, which is capped at 60, and the width is recomputed to 60/150*100 = 40.
                float width = 50;
                float height = width / Bounds.X * Bounds.Y;
                if (height > 60)
                {
                    height = 60;
                    width = height / Bounds.Y * Bounds.X; 
                }
                setSize(width, height);

                mFont = myGame.StandardFont;
                sLockCenter = mFont.Asset.MeasureString(LOCK_TEXT) / 2;
            }

            public override void draw(SpriteBatch spriteBatch)
            {
                base.draw(spriteBatch);

                if (!mUnlocked)
                {
                    // Scale 0.85 is applied around the centre origin, so the shrunken text stays
                    // centred on the icon.
                    spriteBatch.DrawString(mFont.Asset, LOCK_TEXT, Pos,
                        Color.Black, 0, sLockCenter, 0.85f, SpriteEffects.None, 0);
                }
            }
        }

        private const int GAP = 10;
        private const int BOARD_WIDTH = 510;
        private const int BOARD_HEIGHT = 380;
        private const float LEFT_X = 395f;
        private const float RIGHT_X = 885f;
        private const float VERT_PADDING_BETWEEN_ROWS = 10f;
        /// <summary>
        /// BROWSE_SPEED and BROWSE_ANIMATION_FACTOR are passed as-is to mBrowseAnimation.change in
        /// browse.
        /// </summary>
        private const float BROWSE_SPEED = 0.25f;
        private const float BROWSE_ANIMATION_FACTOR = 0.5f;

        private SaveGame mSaveGame;
        private int mPageIndex;
        private Content mCurrentContent;
        private Content mPreviousContent;

        private LineElem mCloseCtrl;
        private LineElem mBackCtrl;
        private LineElem mNextCtrl;

        private GenericAnimation mBrowseAnimation;
        private BrowseDir mBrowseDir;
        private Vector3 mCurrentOffset;
        private Vector3 mPreviousOffset;
        /// <summary>
        /// Spans x 384 to 895 (offset by the viewport X) over the full viewport height, which clips
        /// sliding pages to the board. The Back and Next buttons sit at those two edges.
        /// </summary>
        private Rectangle mScissorRectForLeftRight;
            
        
        /// <summary>
        /// Passes the dialog fade on to the page content and buttons, which are drawn outside
        /// mLines.
        /// </summary>
        public override float Alpha
        {
            set 
            {
                base.Alpha = value;
                setFadeValue(value);
            }
        }

        private KeyControl mEscKey = KeyControl.getControl(Keys.Escape);
        private KeyControl mNextKey = KeyControl.getControl(Keys.Right);
        private KeyControl mPrevKey = KeyControl.getControl(Keys.Left);

        /// <summary>
        /// Both Content instances must exist before setDisplayTexts swaps them. initDialog must run
        /// first too, because the subtitle and column positions read mLines.Bounds and mPadding.
        /// </summary>
        public AchievementsDialog(LiceGame myGame)
            : base (15, true, myGame)
        {
            mSaveGame = myGame.SaveGame;
            Anchor = Anchor.CENTER;
            mEndInDimState = true;
            mPadding = 90;

            // Left and right side pieces sit 377 px either side of the screen centre and a top
            // piece sits 196 above it, all cut from one texture.
            Sprite s =
                new Sprite("Images/Speed Run Dialog", GameBase.SCREEN_CENTER - new Vector2(377, 0),
                    new Rectangle(0, 0, 256, 562), Color.White, myGame.Content);
            Background.addSprite(s);

            s = new Sprite("Images/Speed Run Dialog", GameBase.SCREEN_CENTER + new Vector2(377, 0),
                    new Rectangle(754, 0, 256, 562), Color.White, myGame.Content);
            Background.addSprite(s);

            s = new Sprite("Images/Speed Run Dialog", GameBase.SCREEN_CENTER - new Vector2(0, 196),
                    new Rectangle(256, 0, 498, 170), Color.White, myGame.Content);
            Background.addSprite(s);

            mCurrentContent = new Content();
            mPreviousContent = new Content();

            mLines.setTextAttributes(mMyGame.StandardFont, LiceGame.EMPHASIS_COLOR);

            initDialog();
            setDisplayTexts();

            mBrowseAnimation = new GenericAnimation();

            mScissorRectForLeftRight =
                new Rectangle(
                    384 + mMyGame.GraphicsDevice.Viewport.X,
                    0,
                    511,
                    mMyGame.GraphicsDevice.Viewport.Height);

            // Add Close button
            int minButtonWidth = getMaxWidth(
                0.6f, // min scale
                new String[]
                {
                    Properties.Resources.achievementsDialog_msg_prevPage,
                    Properties.Resources.achievementsDialog_msg_nextPage,
                    Properties.Resources.msg_close,
                });  // min width

            mCloseCtrl = new LineElem();
            addButton(mCloseCtrl, Properties.Resources.msg_close, 0.6f, CLOSE_BUTTON_COLOR, minButtonWidth, delegate()
            {
                closeDialog();
            });

            mCloseCtrl.setPosInfo(new Vector2(Background.Destination.X + Background.Destination.Width - 20, 590),
                0, Align.RIGHT);
            mCloseCtrl.updateBounds();
            mCloseCtrl.updatePos();
            

            // Add Back button
            mBackCtrl = new LineElem();
            addButton(mBackCtrl, Properties.Resources.achievementsDialog_msg_prevPage, 0.6f, MAIN_BUTTON_COLOR, minButtonWidth, delegate()
            {
                previousPage();
            });

            // Back is left-aligned at 385 and Next right-aligned at 895, matching the edges of the
            // scissor region.
            mBackCtrl.setPosInfo(new Vector2(385, 590),
                0, Align.LEFT);
            mBackCtrl.updateBounds();
            mBackCtrl.updatePos();

            // Add Next button
            mNextCtrl = new LineElem();
            addButton(mNextCtrl, Properties.Resources.achievementsDialog_msg_nextPage, 0.6f, MAIN_BUTTON_COLOR, minButtonWidth, delegate()
            {
                nextPage();
            });

            mNextCtrl.setPosInfo(new Vector2(895, 590),
                0, Align.RIGHT);
            mNextCtrl.updateBounds();
            mNextCtrl.updatePos();
        }

        /// <summary>
        /// Base update runs first. Page keys are read only when no browse is running, so the
        /// keyboard changes page at most once per slide. The else-if chain handles a single key per
        /// frame, checking Escape first.
        /// </summary>
        public override void update(KeyboardState keyboard, MouseState mouse, float elapsedSeconds)
        {
            base.update(keyboard, mouse, elapsedSeconds);

            // ignore keys while background animation is still running
            if (mShowAnimation.isRunning() || mHideAnimation.isRunning())
            {
                return;
            }

            if (mBrowseAnimation.isRunning())
            {
                mBrowseAnimation.update(elapsedSeconds);
            }
            else
            {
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
            }
        }

        public void closeDialog()
        {
            choiceSelected(0, true);
        }

        public void previousPage()
        {
            // Wraps around: stepping back from page 0 goes to page 6.
            mPageIndex--;
            if (mPageIndex < 0)
            {
                mPageIndex = 6;
            }
            // setDisplayTexts must come before browse: the swap puts the old page in
            // mPreviousContent and rebuilds the new one, then browse animates both.
            setDisplayTexts();
            browse(BrowseDir.LEFT);
            mMyGame.SoundBank.PlayCue("Dialog Change");
            mClickableElems.AllowClicks = true;
        }

        public void nextPage()
        {
            mPageIndex++;
            // Wraps around: stepping forward from page 6 goes to page 0.
            if (mPageIndex >= 7)
            {
                mPageIndex = 0;
            }
            setDisplayTexts();
            browse(BrowseDir.RIGHT);
            mMyGame.SoundBank.PlayCue("Dialog Change");
            mClickableElems.AllowClicks = true;
        }

        /// <summary>
        /// base.draw runs first with the dialog's batch open. During a slide, that batch is ended
        /// and each page is drawn in its own Immediate batch using only its translation under the
        /// scissor test. The scissor test is then turned off and the batch is restarted with
        /// getTransformMatrix, so the buttons below draw as normal.
        /// </summary>
        public override void draw()
        {
            base.draw();

            if (mBrowseAnimation.isRunning())
            {
                mMyGame.mSpriteBatch.End();

                mMyGame.GraphicsDevice.ScissorRectangle = mScissorRectForLeftRight;
                mMyGame.GraphicsDevice.RenderState.ScissorTestEnable = true;

                mMyGame.mSpriteBatch.Begin(
                    SpriteBlendMode.AlphaBlend,
                    SpriteSortMode.Immediate,
                    SaveStateMode.None,
                    Matrix.CreateTranslation(mPreviousOffset));

                mPreviousContent.mSubTitle.draw(mMyGame.mSpriteBatch);
                mPreviousContent.mIconColumn.draw(mMyGame.mSpriteBatch);
                mPreviousContent.mDescriptionColumn.draw(mMyGame.mSpriteBatch);

                mMyGame.mSpriteBatch.End();

                mMyGame.mSpriteBatch.Begin(
                    SpriteBlendMode.AlphaBlend,
                    SpriteSortMode.Immediate,
                    SaveStateMode.None,
                    Matrix.CreateTranslation(mCurrentOffset));

                mCurrentContent.mSubTitle.draw(mMyGame.mSpriteBatch);
                mCurrentContent.mIconColumn.draw(mMyGame.mSpriteBatch);
                mCurrentContent.mDescriptionColumn.draw(mMyGame.mSpriteBatch);

                mMyGame.mSpriteBatch.End();

                mMyGame.GraphicsDevice.RenderState.ScissorTestEnable = false;

                mMyGame.mSpriteBatch.Begin(
                    SpriteBlendMode.AlphaBlend,
                    SpriteSortMode.Immediate,
                    SaveStateMode.None,
                    getTransformMatrix());
            }
            else
            {
                // With no slide running, the current page draws in the batch base.draw left open.
                mCurrentContent.mSubTitle.draw(mMyGame.mSpriteBatch);
                mCurrentContent.mIconColumn.draw(mMyGame.mSpriteBatch);
                mCurrentContent.mDescriptionColumn.draw(mMyGame.mSpriteBatch);
            }

            mCloseCtrl.draw(mMyGame.mSpriteBatch);
            mBackCtrl.draw(mMyGame.mSpriteBatch);
            mNextCtrl.draw(mMyGame.mSpriteBatch);
        }

        /// <summary>
        /// Both offsets are zeroed before the animation restarts, so the first frame shows the
        /// previous page in place.
        /// </summary>
        private void browse(BrowseDir browseDir)
        {
            mBrowseDir = browseDir;
            mPreviousOffset = Vector3.Zero;
            mCurrentOffset = Vector3.Zero;

            mBrowseAnimation.change(setBrowseAnimationValue,
                BROWSE_SPEED, BROWSE_ANIMATION_FACTOR * 1, 0, new float[] { 1 });
        }

        /// <summary>
        /// LEFT, value 0: previous page at 0 and current page at -510. At 0.5 they sit at +255 and
        /// -255, and at 1 at +510 and 0, so the new page enters from the left. RIGHT mirrors this,
        /// with the current page entering from +510.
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
                    mPreviousOffset.X = -currentValue * BOARD_WIDTH;
                    mCurrentOffset.X = (1 - currentValue) * BOARD_WIDTH;
                    break;
            }
        }

        /// <summary>
        /// Only the current page's containers are faded.
        /// </summary>
        public void setFadeValue(float currentValue)
        {
            mLines.Alpha = currentValue;
            mCurrentContent.mSubTitle.Alpha = currentValue;
            mCurrentContent.mIconColumn.Alpha = currentValue;
            mCurrentContent.mDescriptionColumn.Alpha = currentValue;
            mCloseCtrl.Alpha = currentValue;
            mNextCtrl.Alpha = currentValue;
            mBackCtrl.Alpha = currentValue;
        }

        /// <summary>
        /// Builds the title block once and sets the background destination. Later page changes
        /// never touch mLines.
        /// </summary>
        private void initDialog()
        {
            mLines.clearLines();

            mLines.addVertPadding(30);
            mLines.addText(Properties.Resources.achievementsDialog_titleSteam);

            calcBoundsAndPositions();
            Background.setDestination(128, 72, 1024, 610);
        }

        /// <summary>
        /// The swap makes the containers that were shown become mPreviousContent, and the older set
        /// is cleared and reused for the new page.
        /// </summary>
        private void setDisplayTexts()
        {
            Content temp = mPreviousContent;
            mPreviousContent = mCurrentContent;
            mCurrentContent = temp;

            /* Sub title */
            mCurrentContent.mSubTitle.clearLines();
            mCurrentContent.mSubTitle.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR);
            mCurrentContent.mSubTitle.addText(Properties.Resources.achievementsDialog_msg_page + " " + (mPageIndex + 1));

            mCurrentContent.mSubTitle.calcBounds();
            // Centres the "page N" subtitle, where N = mPageIndex + 1, on x 640, and places it 38
            // below the title block plus mPadding.
            mCurrentContent.mSubTitle.setPos(new Vector2(640 - mCurrentContent.mSubTitle.Bounds.X / 2, mLines.Bounds.Y + 38 + mPadding));

            // The rows start 58 below the title block plus the subtitle height.
            float startY = mPadding + mLines.Bounds.Y + 58 + mCurrentContent.mSubTitle.Bounds.Y;

            /* Icons and Descriptions */
            int startingIndex = mPageIndex * 3;
            int endingIndex = startingIndex + 2;

            // Clearing and then recalculating resets Bounds to empty, because the loop reads both
            // columns' Bounds.Y to align rows.
            mCurrentContent.mIconColumn.clearLines();
            mCurrentContent.mIconColumn.calcBounds();

            mCurrentContent.mDescriptionColumn.clearLines();
            mCurrentContent.mDescriptionColumn.calcBounds();

            for (int i = startingIndex; i <= endingIndex; i++)
            {
                bool unlocked = mSaveGame.isAchievementUnlocked(i);
                // Pads the icon column down to where the next description starts, plus 3. Row 0
                // gets 0-0+3 = 3. If the description column then reaches 80 and the icon column
                // 63, the next padding is 80-63+3 = 20.
                mCurrentContent.mIconColumn.addVertPadding(
                    mCurrentContent.mDescriptionColumn.Bounds.Y - mCurrentContent.mIconColumn.Bounds.Y + 3);
                mCurrentContent.mIconColumn.addElem(new Icon(i, unlocked, mMyGame));
                mCurrentContent.mIconColumn.calcBounds();

                String title = Properties.Resources.achievementsDialog_msg_secretTitleSteam;
                String description = Properties.Resources.achievementsDialog_msg_secretDescriptionSteam;

                // Unlocked rows use emphasis and text colours; locked rows are grey.
                Color titleColor = unlocked ? LiceGame.EMPHASIS_COLOR : Color.Gray;

                mCurrentContent.mDescriptionColumn.setTextAttributes(mMyGame.StandardFont, 0.75f, titleColor, Align.LEFT);
                // Indices below 17 always show their own title and text from resources. From 17
                // up, a locked achievement shows the secret title and description instead.
                mCurrentContent.mDescriptionColumn.addText((i < 17 || unlocked) ? Properties.Resources.ResourceManager.GetString("achievement_title_" + i, 
                    Properties.Resources.Culture) : title);
                mCurrentContent.mDescriptionColumn.addBreak();

                Color textColor = unlocked ? LiceGame.TEXT_COLOR : Color.Gray; 

                mCurrentContent.mDescriptionColumn.setTextAttributes(mMyGame.StandardFont, 0.50f, textColor, Align.LEFT);
                mCurrentContent.mDescriptionColumn.addText((i < 17 || unlocked ) ? Properties.Resources.ResourceManager.GetString("achievement_text_" + i, 
                    Properties.Resources.Culture): description);

                mCurrentContent.mDescriptionColumn.addVertPadding(VERT_PADDING_BETWEEN_ROWS); 
                mCurrentContent.mDescriptionColumn.calcBounds();
            }

            mCurrentContent.mIconColumn.setPos(new Vector2(LEFT_X, startY));
            // The description column sits to the right of the icon column, separated by the icon
            // column's width plus 10.
            mCurrentContent.mDescriptionColumn.setPos(new Vector2(
                    LEFT_X + (mCurrentContent.mIconColumn.Bounds.X) + VERT_PADDING_BETWEEN_ROWS, startY));
        }

        private void addTextInsideOfMaxLen(LineContainer container, String text, Vector2 maxMeasure)
        {
            float scale = 1.0f;
            // compare with x * 0.75f because that is what it will be displayed at
            while ((mMyGame.StandardFont.Asset.MeasureString(text).X * scale * 0.75f) > maxMeasure.X)
            {
                scale -= 0.01f;
            }

            float paddingToAdd = VERT_PADDING_BETWEEN_ROWS;
            if (scale < 1)
            {
                float vertPadding = maxMeasure.Y * (1 - scale) / 2;
                container.addVertPadding(vertPadding);
                paddingToAdd += vertPadding;
            }
            container.setTextAttributes(mMyGame.StandardFont, scale * 0.75f, LiceGame.TEXT_COLOR);
            container.addText(text);
            container.addVertPadding(paddingToAdd);
        }
    }
}
