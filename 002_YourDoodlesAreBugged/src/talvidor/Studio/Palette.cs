/*
 * Runs the Doodle Studio's full-screen picker: one page of lines and oil paint (mPaletteIndex -1)
 * plus doodle pages 0–4, sliding between them with the prev/next buttons and adding the element
 * under the cursor to the studio on a left click. Update hit-tests the cursor against the current
 * page and steers a highlight animation. On a click it checks the unlock rules against the save
 * game's last completed level, then hands a new element to mMyGame.Studio. Draw uses four sprite
 * batches: unscaled UI, palette art in triple-size coordinates scaled by 1/3, lock placeholders
 * and page-one messages in screen units, and finally the cursor and fade. show must run before
 * use, because it reads the save game that every lock test depends on.
 */
using System.Collections.Generic;
using GameLib;
using GameLib.Animation;
using GameLib.Input;
using GameLib.SafeAsset;
using GameLib.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using UserInterface = GameLib.UI;
using talvidor;
using talvidor.UI;

using Properties = talvidor.Properties;

namespace talvidor.Studio
{
    public class Palette : DrawableLiceGameComponent
    {
        /// <summary>
        /// Palette art and doodle rectangles are laid out at three times screen size and shrunk by
        /// this matrix. For example, x 3840 becomes 1280, so hit tests and placeholders divide or
        /// multiply by 3 to match.
        /// </summary>
        static readonly Matrix PALETTE_SCALE_MATRIX = Matrix.CreateScale(1.0f / 3);

        static readonly Color HIGHLIGHT_COLOR = LiceGameDialog.CLOSE_BUTTON_COLOR;

        /// <summary>
        /// One-character string used as the lock marker, both in locked section titles and over
        /// locked slots.
        /// </summary>
        static readonly string LOCK = ((char) 0x85).ToString();

        /// <summary>
        /// Oil paint hits are stored in mCurrentElemIndex as 1000 + i, so one int can tell oil from
        /// line indices on page -1. For example, oil slot 3 is stored as 1003.
        /// </summary>
        const int OIL_ELEM_INDEX_OFFSET = 1000;
        
        /// <summary>
        /// Source rectangles inside the pen sprite sheet (mFillTexture) for the locked-slot and
        /// already-added-slot backgrounds.
        /// </summary>
        static readonly Rectangle LOCKED_PLACEHOLDER_SOURCE_RECT = new Rectangle(94, 432, 30, 30);
        static readonly Rectangle SELECTED_PLACEHOLDER_SOURCE_RECT = new Rectangle(126, 432, 30, 30);

        /// <summary>
        /// Marks a slot that was added during this visit. Draw shows it only while its page is the
        /// current one.
        /// </summary>
        struct SelectedRect
        {
            public SelectedRect(Rectangle rect, int pageIndex)
            {
                this.mRect = rect;
                // The constructor's pageIndex argument is stored as the page the rectangle belongs
                // to.
                this.mPaletteIndex = pageIndex;
            }
            public Rectangle mRect;
            public int mPaletteIndex;
        }

        public readonly SafeTexture2D mDoodleLinesTexture;

        /// <summary>
        /// -1 is the lines/oil page and 0–4 are the doodle pages. During a slide it already holds
        /// the destination page.
        /// </summary>
        int mPaletteIndex;
        /// <summary>
        /// How many line types may be picked on page -1: 1 below level 10, 2 below level 16,
        /// otherwise 3. It is set in show.
        /// </summary>
        int mUnlockedSubLinesPaletteCount;
        /// <summary>
        /// Doodle start index per page. Slot p+1 is the exclusive end of page p, so these ranges
        /// rely on PaletteIndex values rising in order across mDoodleElems.
        /// </summary>
        int[] mIndexOfFirstDoodleInPalette;
        int mLastCompleteLevel;
        List<DoodleElem> mDoodleElems;
        List<SelectedRect> mSelectedHighlights;

        /// <summary>
        /// Element under the cursor: -1 for none, a line index, an oil index offset by 1000, or an
        /// index into mDoodleElems, depending on mPaletteIndex.
        /// </summary>
        int mCurrentElemIndex;

        KeyControl mEscapeKey = KeyControl.getControl(Keys.Escape);
        MouseButtonControl mLeftMouseButton = MouseButtonControl.getControl(MouseButtonControl.Bt.LEFT);

        UIBackground mHighlightBackground;
        GenericAnimation mHighlightAnimation;
        Rectangle mAnimationStartRect;
        Rectangle mAnimationTargetRect;
        int mPreviousPaletteIndex;
        GenericAnimation mPaletteChangeAnimation;
        /// <summary>
        /// +1 after prevPalette and -1 after nextPalette. Draw multiplies it by the page width to
        /// place the outgoing page beside the incoming one.
        /// </summary>
        int mPaletteChangeDir;
        /// <summary>
        /// Translation applied to both palette batches while a page slides. It is reset to identity
        /// when the slide ends.
        /// </summary>
        Matrix mPaletteMoveMatrix;

        Frame mHelpText;
        Frame mTitleText;
        Frame mPrevCtrl, mNextCtrl;

        TextElem mPageNumber;

        SafeTexture2D mFillTexture, mLineTexture;

        ClickableElemManager mClickableElems;
        ButtonAnimator mButtonAnimator;
        Vector2 mLockOrigin;

        /// <summary>
        /// Drives the bouncing and spinning messages on page -1. It is updated every frame,
        /// whichever page is shown.
        /// </summary>
        AnimationContainer mFirstPageAnimation;
        LineContainer mSeeNextPageMessage;
        LineContainer mRotateFlipMirrorMessage;

        public Palette(LiceGame myGame) : base(myGame)
        {
            mClickableElems = new ClickableElemManager();
            mButtonAnimator = new ButtonAnimator();

            mTitleText = new Frame(mMyGame);
            mTitleText.Anchor = Anchor.TOP_CENTER;
            mTitleText.Padding = 27;
            setTitleText();
            AlphaAnimation titleAnim = new AlphaAnimation();
            // The title starts fully visible. The help frame below starts invisible and runs the
            // opposite fades, so the two top-centred frames take turns being visible.
            titleAnim.init(mTitleText, 1);
            titleAnim.addAlphas(3, 1, new float[] {float.PositiveInfinity});
            titleAnim.addAlphas(5.0f/10, 1, new float[] {1, 0});
            titleAnim.addAlphas(3, 1, new float[] {float.PositiveInfinity});
            titleAnim.addAlphas(5.0f/10, 1, new float[] {0, 1});
            titleAnim.Loop = true;
            titleAnim.start();
            mTitleText.addAnimation(titleAnim, false);

            mHelpText = new Frame(mMyGame);
            mHelpText.Anchor = Anchor.TOP_CENTER;
            mHelpText.Padding = 13;
            setHelpText();
            mHelpText.Alpha = 0;
            AlphaAnimation helpAnim = new AlphaAnimation();
            helpAnim.init(mHelpText, 0);
            helpAnim.addAlphas(3, 1, new float[] {float.PositiveInfinity});
            helpAnim.addAlphas(5.0f/10, 1, new float[] {0, 1});
            helpAnim.addAlphas(3, 1, new float[] {float.PositiveInfinity});
            helpAnim.addAlphas(5.0f/10, 1, new float[] {1, 0});
            helpAnim.Loop = true;
            helpAnim.start();
            mHelpText.addAnimation(helpAnim, false);

            mPrevCtrl = new Frame(mMyGame);
            mPrevCtrl.Padding = 10;
            // In languageWasChanged the resulting line is addressed by position: element 0 is the
            // previous button, 2 is the "page" label and 3 is mPageNumber. The order of the adds
            // here must stay as it is.
            mPrevCtrl.Lines.addVertPadding(10);
            LiceGameClickableTextElem clickable = new LiceGameClickableTextElem(Properties.Resources.palette_msg_previousPage,
                myGame.StandardFont, 0.6f, LiceGameDialog.BUTTON_COLOR_1, null,
                prevPalette, mButtonAnimator, mMyGame);
            mPrevCtrl.Lines.addElem(clickable);
            mClickableElems.addClickableElem(clickable);
            mPrevCtrl.Lines.addHorzPadding(10);
            mPrevCtrl.Lines.setTextAttributes(myGame.StandardFont, 0.6f, LiceGame.EMPHASIS_COLOR);
            mPrevCtrl.Lines.addText(Properties.Resources.palette_msg_page + ": ");
            mPageNumber = new TextElem("1", myGame.StandardFont, 0.6f, LiceGame.EMPHASIS_COLOR);
            mPrevCtrl.Lines.addElem(mPageNumber);
            mPrevCtrl.calcBoundsAndPositions();

            mNextCtrl = new Frame(mMyGame);
            mNextCtrl.Padding = 10;
            mNextCtrl.Anchor = Anchor.TOP_RIGHT;
            mNextCtrl.Lines.addVertPadding(10);
            // The next frame's line holds close at element 0, padding at 1 and next at 2.
            // languageWasChanged relies on those positions.
            clickable = new LiceGameClickableTextElem(Properties.Resources.msg_close, myGame.StandardFont, 0.6f, LiceGameDialog.CLOSE_BUTTON_COLOR, null,
                closePalette, mButtonAnimator, mMyGame);
            mNextCtrl.Lines.addElem(clickable);
            mClickableElems.addClickableElem(clickable);
            mNextCtrl.Lines.addHorzPadding(10);
            clickable = new LiceGameClickableTextElem(Properties.Resources.palette_msg_nextPage, myGame.StandardFont, 0.6f, LiceGameDialog.BUTTON_COLOR_1, null,
                nextPalette, mButtonAnimator, mMyGame);
            mNextCtrl.Lines.addElem(clickable);
            mClickableElems.addClickableElem(clickable);
            mNextCtrl.calcBoundsAndPositions();

            // The picker opens on the lines/oil page, which mPageNumber's initial "1" describes.
            mPaletteIndex = -1;
            for (int i = 0; i < 5; i++)
            {
                if (LargeTexture.sPaletteTextures[i] != null)
                {
                    // Each non-null shared palette texture i loads DoodlePalette(i+1), so slot 0
                    // gets DoodlePalette1.
                    LargeTexture.sPaletteTextures[i].init("Images/Studio/DoodlePalette" + (i + 1), mMyGame);
                }
            }

            mDoodleElems = new List<DoodleElem>();
            mIndexOfFirstDoodleInPalette = new int[5 + 1];
            int previousPaletteIndex = -1;
            for (int i = 0; i < DoodleElem.DOODLE_ELEM_COUNT; i++)
            {
                DoodleElem elem = new DoodleElem(i, null, 0, SpriteEffects.None);
                mDoodleElems.Add(elem);
                // Records the first element index each time PaletteIndex changes. For example, if
                // elements 0–9 are on page 0 and 10 onward on page 1, slot 0 gets 0 and slot 1
                // gets 10.
                if (elem.PaletteIndex != previousPaletteIndex)
                {
                    previousPaletteIndex = elem.PaletteIndex;
                    mIndexOfFirstDoodleInPalette[previousPaletteIndex] = i;
                }
            }

            // The highlight uses a border size of 15. animateSelectionChange trims the same 15
            // from each side when it reads Destination back.
            mHighlightBackground = LiceGameDialog.createBackground(15, mMyGame);
            mHighlightBackground.Color = HIGHLIGHT_COLOR;
            mHighlightAnimation = new GenericAnimation();
            mSelectedHighlights = new List<SelectedRect>();

            mPaletteChangeAnimation = new GenericAnimation();
            // Runs once a slide finishes. It clears the translation and shows the 1-based page
            // number, so page -1 shows "1" and page 0 shows "2". It then re-lays out mPrevCtrl
            // because the number's width may change.
            mPaletteChangeAnimation.EndDelegate =
                delegate(float totalProgress)
                {
                    mPaletteMoveMatrix = Matrix.Identity;
                    mPageNumber.Text = (mPaletteIndex + 2).ToString();
                    mPrevCtrl.calcBoundsAndPositions();
                };
            mPaletteMoveMatrix = Matrix.Identity;

            mFillTexture = SafeTexture2D.get("Images/Studio/Pen Sprite Sheet - Louse-Pen", mMyGame.Content);
            mLineTexture = SafeTexture2D.get("Images/white", mMyGame.Content);
            mDoodleLinesTexture = SafeTexture2D.get("Images/Studio/LinesPalette", mMyGame.Content);

            // Half the measured glyph size, used as the draw origin so the lock is centred on its
            // slot.
            mLockOrigin = mMyGame.StandardFont.Asset.MeasureString(LOCK) / 2;

            mCurrentElemIndex = -1;

            mSeeNextPageMessage = new LineContainer();
            mSeeNextPageMessage.setTextAttributes(myGame.StandardFont, 0.6f, Color.DarkGray);
            mSeeNextPageMessage.addText(Properties.Resources.palette_msg_seeNextPages + " ");
            mSeeNextPageMessage.setTextAttributes(myGame.StandardFont, 0.6f, LiceGame.EMPHASIS_COLOR);
            // The last text of this line is the one that bounce animation scales.
            mSeeNextPageMessage.addText(((char) 0x82).ToString());
            mSeeNextPageMessage.calcBounds();

            mRotateFlipMirrorMessage = new LineContainer();
            mRotateFlipMirrorMessage.setTextAttributes(myGame.StandardFont, 0.6f, Color.DarkGray);
            mRotateFlipMirrorMessage.addElem(new ImageElem("Images/Studio/Pen Sprite Sheet - Louse-Pen",
                new Rectangle(65, 431, 28, 60), Color.White, mMyGame.Content));
            mRotateFlipMirrorMessage.addHorzPadding(25);
            mRotateFlipMirrorMessage.addText(Properties.Resources.palette_msg_rotateFlipMirrorHelp);
            mRotateFlipMirrorMessage.addHorzPadding(20);
            mRotateFlipMirrorMessage.addElem(new ImageElem("Images/Studio/Pen Sprite Sheet - Louse-Pen",
                new Rectangle(0, 431, 65, 76), Color.White, mMyGame.Content));
            mRotateFlipMirrorMessage.calcBounds();

            GenericAnimation bounceMessageAnim = new GenericAnimation();
            // As currentValue goes 0→1→0, the final glyph scales from 1 up to 1.5 and back down to
            // 1.
            bounceMessageAnim.change(delegate(float currentValue)
            {
                ((AtomicElem) mSeeNextPageMessage.getLastLine().getLastText()).Scale = 1 + currentValue / 2;
            }, 0.5f, 1, 0, new float[] {1, 0});
            bounceMessageAnim.Loop = true;

            GenericAnimation spinAnim = new GenericAnimation();
            // Elements 0 and 4 are the two pen images on either side of the help text. Each turns
            // once per cycle (currentValue 0..1 → 0..2π), in opposite directions.
            spinAnim.change(delegate(float currentValue)
            {
                ((AtomicElem) mRotateFlipMirrorMessage.getLastLine().getElem(0)).Rotation = currentValue * 2 * MathHelper.Pi;
                ((AtomicElem) mRotateFlipMirrorMessage.getLastLine().getElem(4)).Rotation = currentValue * -2 * MathHelper.Pi;
            }, 12.0f, 1, 0, new float[] {1});
            spinAnim.Loop = true;

            mFirstPageAnimation = new AnimationContainer();
            mFirstPageAnimation.add(bounceMessageAnim);
            mFirstPageAnimation.add(spinAnim);
            mFirstPageAnimation.start();
        }

        public void languageWasChanged()
        {
            // The lines are cleared first because the setters only append. Without this, the old
            // language's text would remain beside the new.
            mTitleText.Lines.clearLines();
            setTitleText();
            mHelpText.Lines.clearLines();
            setHelpText();
            ((LiceGameClickableTextElem) mPrevCtrl.Lines.getLastLine().getElem(0)).Text = Properties.Resources.palette_msg_previousPage;
            ((TextElem) mPrevCtrl.Lines.getLastLine().getElem(2)).Text = Properties.Resources.palette_msg_page + ": ";
            // Bounds are recomputed after each text swap so the frames size to the new language.
            mPrevCtrl.calcBoundsAndPositions();
            ((LiceGameClickableTextElem) mNextCtrl.Lines.getLastLine().getElem(0)).Text = Properties.Resources.msg_close;
            ((LiceGameClickableTextElem) mNextCtrl.Lines.getLastLine().getElem(2)).Text = Properties.Resources.palette_msg_nextPage;
            mNextCtrl.calcBoundsAndPositions();
            ((TextElem) mSeeNextPageMessage.getLastLine().getElem(0)).Text = Properties.Resources.palette_msg_seeNextPages + " ";
            mSeeNextPageMessage.calcBounds();
            ((TextElem) mRotateFlipMirrorMessage.getLastLine().getElem(2)).Text = Properties.Resources.palette_msg_rotateFlipMirrorHelp;
            mRotateFlipMirrorMessage.calcBounds();
        }

        void setTitleText()
        {
            mTitleText.Lines.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.EMPHASIS_COLOR);
            mTitleText.Lines.addText(Properties.Resources.palette_title_doodleStudio);
            mTitleText.Lines.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR);
            mTitleText.Lines.addText(" - " + Properties.Resources.palette_msg_howTo);
            mTitleText.calcBoundsAndPositions();
        }

        void setHelpText()
        {
            mHelpText.Lines.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR);
            Message.addImage("LM", mHelpText.Lines, mMyGame.StandardFont, 0.75f, mMyGame.Content);
            mHelpText.Lines.addText(": " + Properties.Resources.palette_msg_addAndReturn);
            mHelpText.Lines.addHorzPadding(30);
            Message.addImage("CTRL", mHelpText.Lines, mMyGame.StandardFont, 0.85f, mMyGame.Content);
            mHelpText.Lines.addText("+");
            Message.addImage("LM", mHelpText.Lines, mMyGame.StandardFont, 0.75f, mMyGame.Content);
            mHelpText.Lines.addText(": " + Properties.Resources.palette_msg_addAndSelect);
            mHelpText.calcBoundsAndPositions();
        }

        /// <summary>
        /// Prepares the picker each time it opens. It snaps the cursor to the mouse and caches the
        /// last completed level, which the lock tests in Update and Draw read. It also drops the
        /// added-slot marks from the previous visit.
        /// </summary>
        public void show()
        {
            initCursorPos();

            mLastCompleteLevel = mMyGame.SaveGame.LastCompleteLevel;
            // For example, level 12 gives a count of 2, so line types 0 and 1 may be picked and
            // type 2 stays locked until level 16.
            if (mLastCompleteLevel < 10)
            {
                mUnlockedSubLinesPaletteCount = 1;
            }
            else if (mLastCompleteLevel < 16)
            {
                mUnlockedSubLinesPaletteCount = 2;
            }
            else
            {
                mUnlockedSubLinesPaletteCount = 3;
            }

            startFadeIn();
            mSelectedHighlights.Clear();
            Enabled = true;
            Visible = true;
        }

        public void hide()
        {
            this.Enabled = false;
            this.Visible = false;
        }

        void initCursorPos()
        {
            MouseState mouse = GameBase.getMouse();
            mCursorPos.X = mouse.X;
            mCursorPos.Y = mouse.Y;
        }

        /// <summary>
        /// Per frame it runs these steps in order: fade, pause, Escape, widgets and animations,
        /// cursor, hit test, click. A running fade or pause stops everything after it, and a page
        /// slide stops hit testing until it ends.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (updateFadeInOut())
            {
                return;
            }

            if (mMyGame.isPaused())
            {
                return;
            }

            float elapsedTime = (float) gameTime.ElapsedGameTime.TotalSeconds;
            MouseState mouse = GameBase.getMouse();
            KeyboardState keyboard = Keyboard.GetState();

            if (mEscapeKey.isTriggered(keyboard, elapsedTime))
            {
                closePalette();
                return;
            }

            mClickableElems.update(mouse, elapsedTime);
            mButtonAnimator.update(elapsedTime);
            mTitleText.updateAnimations(elapsedTime);
            mHelpText.updateAnimations(elapsedTime);

            // Only the bounce and spin for page -1 run here. The title and help loops are updated
            // by their frames above.
            mFirstPageAnimation.update(elapsedTime);

            mCursorPos.X = mouse.X;
            mCursorPos.Y = mouse.Y;

            if (mHighlightAnimation.isRunning())
            {
                mHighlightAnimation.update(elapsedTime);
            }

            // While a page slides, hit testing and clicks are skipped and mCurrentElemIndex keeps
            // the -1 set by prev/nextPalette.
            if (mPaletteChangeAnimation.isRunning())
            {
                mPaletteChangeAnimation.update(elapsedTime);
                return;
            }

            int oldElemIndex = mCurrentElemIndex;
            // It is reset before the search, so a miss leaves -1 and moving off every slot counts
            // as a selection change.
            mCurrentElemIndex = -1;

            if (mPaletteIndex == -1)
            {
                // Lines are searched before oil, so if a line and an oil rectangle overlap, the
                // line wins.
                findCurrentElemIndexInLinesPalette();
                if (mCurrentElemIndex == -1)
                {
                    findCurrentElemIndexInOilPalette();
                }
            }
            else
            {
                findCurrentIndexInDoodlesPalette();
            }

            if (mCurrentElemIndex != oldElemIndex)
            {
                animateSelectionChange(oldElemIndex);
            }

            if (mLeftMouseButton.isTriggered(mouse, elapsedTime) && mCurrentElemIndex != -1)
            {
                // A click is refused in three cases. On a doodle page, the doodle's index is above
                // the last completed level. On page -1, it is oil before level 14, or a line whose
                // type (index / LineElem.ELEM_COUNT) + 1 exceeds the unlocked count. For example,
                // with a count of 1, type 1 gives 2 > 1, so it is refused.
                if ((mPaletteIndex >= 0 && mDoodleElems[mCurrentElemIndex].DoodleIndex > mLastCompleteLevel) ||
                    (mPaletteIndex == -1 && mCurrentElemIndex >= OIL_ELEM_INDEX_OFFSET && mLastCompleteLevel < 14) ||
                    (mPaletteIndex == -1 && mCurrentElemIndex < OIL_ELEM_INDEX_OFFSET && mUnlockedSubLinesPaletteCount < ((mCurrentElemIndex / LineElem.ELEM_COUNT) + 1)))
                {
                    mMyGame.SoundBank.PlayCue("Select Locked Palette Item");
                    return;
                }

                DoodleElemBase elem;
                Rectangle rect;

                if (mPaletteIndex == -1)
                {
                    if (mCurrentElemIndex < OIL_ELEM_INDEX_OFFSET)
                    {
                        // The line type is the quotient and the slot within that type is the
                        // remainder of the same index.
                        elem = new LineElem((LineElem.Type) (mCurrentElemIndex / LineElem.ELEM_COUNT),
                            mCurrentElemIndex % LineElem.ELEM_COUNT, null, 0, SpriteEffects.None, this);
                        rect = LineElem.getPaletteRect(mCurrentElemIndex);
                    }
                    else
                    {
                        elem = new StudioOilPaint(mCurrentElemIndex - OIL_ELEM_INDEX_OFFSET,
                            null, 0, SpriteEffects.None, this);
                        rect = StudioOilPaint.getPaletteRect(mCurrentElemIndex - OIL_ELEM_INDEX_OFFSET);
                    }
                }
                else
                {
                    // Built as a new DoodleElem from the palette's template at position zero. The
                    // template in mDoodleElems itself is not handed to the studio.
                    elem = new DoodleElem(mDoodleElems[mCurrentElemIndex], Vector2.Zero);
                    rect = ((DoodleElem) elem).PaletteRect;
                }

                // A false return means the studio is full, and the dialog below reports
                // UserDoodle.MAX_ELEM_COUNT.
                if (mMyGame.Studio.addDoodleElem(elem))
                {
                    // The mark is shrunk by 2 on each side. For example, (100,100,40,40) becomes
                    // (102,102,36,36).
                    rect.Inflate(-2, -2);
                    mSelectedHighlights.Add(new SelectedRect(rect, mPaletteIndex));

                    // Without Ctrl the picker closes after one addition. With either Ctrl key held
                    // it stays open for more, as the help line describes.
                    if (keyboard.IsKeyUp(Keys.LeftControl) && keyboard.IsKeyUp(Keys.RightControl))
                    {
                        closePalette();
                        return;
                    }

                    mMyGame.SoundBank.PlayCue("Dialog Select");
                }
                else
                {
                    mMyGame.SoundBank.PlayCue("Select Locked Palette Item");
                    // The game is paused so that Update returns early while the dialog is up. The
                    // dialog's callback unpauses it and re-reads the mouse, so the cursor does not
                    // jump from its stale position.
                    mMyGame.pauseGame();
                    mMyGame.Dialogs.showDialog(new LiceGameConfirmDialog(
                        Properties.Resources.tooManyElements_title, string.Format(Properties.Resources.tooManyElements_msg, UserDoodle.MAX_ELEM_COUNT), false, false, mMyGame,
                        delegate(int choice)
                        {
                            mMyGame.unpauseGame();
                            initCursorPos();
                        }));
                }
            }// if clicking
        }

        public override void Draw(GameTime gameTime)
        {
            // First batch: unscaled title, help, page controls, the hover highlight, and marks for
            // slots already added on this page.
            mMyGame.mSpriteBatch.GraphicsDevice.Clear(Color.White);
            mMyGame.mSpriteBatch.Begin();

            mTitleText.draw();
            mHelpText.draw();
            mPrevCtrl.draw();
            mNextCtrl.draw();

            // The highlight is also drawn while its animation runs after the cursor leaves, so it
            // can shrink away rather than vanish.
            if (mCurrentElemIndex > -1 || mHighlightAnimation.isRunning())
            {
                mHighlightBackground.draw(mMyGame.mSpriteBatch);
            }

            // Marks are hidden during a slide because they are in fixed screen positions and would
            // not move with the pages.
            if (!mPaletteChangeAnimation.isRunning())
            {
                foreach (SelectedRect rect in mSelectedHighlights)
                {
                    if (rect.mPaletteIndex == mPaletteIndex)
                    {
                        mMyGame.mSpriteBatch.Draw(mFillTexture.Asset, rect.mRect, SELECTED_PLACEHOLDER_SOURCE_RECT, Color.White);
                    }
                }
            }

            mMyGame.mSpriteBatch.End();
            // Second batch: palette art in triple-size coordinates, scaled by 1/3 and then shifted
            // by the slide translation in screen units.
            mMyGame.mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None,
                PALETTE_SCALE_MATRIX * mPaletteMoveMatrix);
            // These are set after Begin so they replace the states Begin applied for this batch.
            // The negative LOD bias makes the shrunk art sample sharper mipmap levels.
            mMyGame.mSpriteBatch.GraphicsDevice.RenderState.SourceBlend = Blend.One;
            mMyGame.mSpriteBatch.GraphicsDevice.SamplerStates[0].MipMapLevelOfDetailBias = -0.5f;

            if (mPaletteIndex == -1)
            {
                drawLinesPaletteTitlesAndUnlockedLines(Vector2.Zero);
            }
            else
            {
                // Draw unlocked doodles in the palette
                for (int i = mIndexOfFirstDoodleInPalette[mPaletteIndex]; i < mIndexOfFirstDoodleInPalette[mPaletteIndex + 1]; i++)
                {
                    // Locked doodles are skipped here. The third batch draws placeholders in their
                    // place.
                    DoodleElem elem = mDoodleElems[i];
                    if (isDoodleUnlocked(elem.DoodleIndex))
                    {
                        elem.draw(mMyGame.mSpriteBatch, Vector2.Zero);
                    }
                }
            }
            // The final doodle element is drawn on every page, whether or not it lies in the
            // current page's range.
            mDoodleElems[DoodleElem.DOODLE_ELEM_COUNT - 1].draw(mMyGame.mSpriteBatch, Vector2.Zero);

            if (mPaletteChangeAnimation.isRunning())
            {
                // The offset is in triple-size units because this batch scales by 1/3: 1280 × 3 =
                // 3840 here becomes one screen width, placing the outgoing page beside the
                // incoming one.
                Vector2 offset = new Vector2(mPaletteChangeDir * 1280 * 3, 0);
                // mPaletteIndex already holds the new page, so stepping back by mPaletteChangeDir
                // recovers the page being left.
                int otherPaletteIndex = mPaletteIndex + mPaletteChangeDir;
                // This undoes the wrap. Going back from page -1 to 4 gives 4 + 1 = 5, meaning -1,
                // and going forward from 4 to -1 gives -1 − 1 = -2, meaning 4.
                if (otherPaletteIndex == 5)
                {
                    otherPaletteIndex = -1;
                }
                else if (otherPaletteIndex == -2)
                {
                    otherPaletteIndex = 5 - 1;
                }

                if (otherPaletteIndex == -1)
                {
                    drawLinesPaletteTitlesAndUnlockedLines(offset);
                }
                else
                {
                    for (int i = mIndexOfFirstDoodleInPalette[otherPaletteIndex]; i < mIndexOfFirstDoodleInPalette[otherPaletteIndex + 1]; i++)
                    {
                        DoodleElem elem = mDoodleElems[i];
                        if (isDoodleUnlocked(elem.DoodleIndex))
                        {
                            elem.draw(mMyGame.mSpriteBatch, offset);
                        }
                    }
                }
                mDoodleElems[DoodleElem.DOODLE_ELEM_COUNT - 1].draw(mMyGame.mSpriteBatch, offset);
            }
            mMyGame.mSpriteBatch.End();
            // Third batch: no scale, only the slide translation, so placeholder positions are
            // divided by 3 and offsets here are in screen pixels.
            mMyGame.mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, 
                SaveStateMode.None, mPaletteMoveMatrix);

            // Draw "locked doodle" images in the palette
            if (mPaletteIndex == -1)
            {
                // The lock placeholders and both messages belong only to the lines/oil page.
                drawLinesPaletteLockedLinesPlaceholders(Vector2.Zero);

                // Right-aligns the hint so its right edge sits at x 1250, 80 pixels from the top.
                mSeeNextPageMessage.setPos(new Vector2(1250 - mSeeNextPageMessage.Bounds.X, 80));
                mSeeNextPageMessage.draw(mMyGame.mSpriteBatch);

                // Centres the help line at x 640 with its bottom 30 pixels above y 720.
                mRotateFlipMirrorMessage.setPos(new Vector2(640 - mRotateFlipMirrorMessage.Bounds.X / 2,
                    720 - mRotateFlipMirrorMessage.Bounds.Y - 30));
                mRotateFlipMirrorMessage.draw(mMyGame.mSpriteBatch);
            }
            else
            {
                for (int i = mIndexOfFirstDoodleInPalette[mPaletteIndex]; i < mIndexOfFirstDoodleInPalette[mPaletteIndex + 1]; i++)
                {
                    DoodleElem elem = mDoodleElems[i];
                    if (!isDoodleUnlocked(elem.DoodleIndex))
                    {
                        drawLockPlaceholder(elem.PosRect, 0);
                    }
                }
            }

            // This repeats the outgoing-page logic of the second batch, but with an offset of 1280
            // because this batch is unscaled.
            if (mPaletteChangeAnimation.isRunning())
            {
                int otherPaletteIndex = mPaletteIndex + mPaletteChangeDir;
                if (otherPaletteIndex == 5)
                {
                    otherPaletteIndex = -1;
                }
                else if (otherPaletteIndex == -2)
                {
                    otherPaletteIndex = 5 - 1;
                }

                if (otherPaletteIndex == -1)
                {
                    drawLinesPaletteLockedLinesPlaceholders(new Vector2(mPaletteChangeDir * 1280, 0));

                    mSeeNextPageMessage.setPos(new Vector2(1250 - mSeeNextPageMessage.Bounds.X + mPaletteChangeDir * 1280, 80));
                    mSeeNextPageMessage.draw(mMyGame.mSpriteBatch);

                    mRotateFlipMirrorMessage.setPos(new Vector2(640 - mRotateFlipMirrorMessage.Bounds.X / 2 +  mPaletteChangeDir * 1280,
                        720 - mRotateFlipMirrorMessage.Bounds.Y - 30));
                    mRotateFlipMirrorMessage.draw(mMyGame.mSpriteBatch);
                }
                else
                {
                    for (int i = mIndexOfFirstDoodleInPalette[otherPaletteIndex]; i < mIndexOfFirstDoodleInPalette[otherPaletteIndex + 1]; i++)
                    {
                        DoodleElem elem = mDoodleElems[i];
                        if (!isDoodleUnlocked(elem.DoodleIndex))
                        {
                            drawLockPlaceholder(elem.PosRect, mPaletteChangeDir * 1280);
                        }
                    }
                }
            }

            // Last batch: the cursor and fade are drawn on top of everything. The cursor is hidden
            // while a dialog is showing.
            mMyGame.mSpriteBatch.End();
            mMyGame.mSpriteBatch.Begin();
            if (!mMyGame.Dialogs.isCurrentlyShowingAny())
            {
                mMyGame.mSpriteBatch.Draw(mCursorTexture[0].Asset, mCursorPos, CURSOR_SOURCES[3], Color.White, 0, CURSOR_ORIGIN,
                    1, SpriteEffects.None, 0);
            }
            drawFadeInOut();
            mMyGame.mSpriteBatch.End();
        }

        /// <summary>
        /// Draws the section titles and the unlocked line and oil art of page -1 in triple-size
        /// coordinates. Each locked section gets only a title ending in the lock glyph. Level 10
        /// unlocks the second line block, 14 the oil and 16 the third block, matching the
        /// thresholds used in show and Update.
        /// </summary>
        void drawLinesPaletteTitlesAndUnlockedLines(Vector2 offset)
        {
            // The three line blocks sit 1216 apart (x 180, 1396, 2612) on one row. The oil block
            // sits below the middle one at y 1250.
            Vector2 pos = new Vector2(180, 540) + offset;
            Vector2 pos2 = new Vector2(1396, 1250) + offset;

            // Each title is centred over its 1000-wide block, 500 in from the left edge and 30
            // above it, at twice the font size.
            mMyGame.mSpriteBatch.DrawString(mMyGame.StandardFont.Asset, Properties.Resources.palette_msg_standardLines,
                pos + new Vector2(500, -30), LiceGame.TEXT_COLOR, 0, mMyGame.StandardFont.Asset.MeasureString(Properties.Resources.palette_msg_standardLines) / 2,
                2, SpriteEffects.None, 0);
            // All three line blocks use the same source area, each tinted with its own LineElem
            // color. The oil block uses the lower half of the texture untinted.
            mMyGame.mSpriteBatch.Draw(mDoodleLinesTexture.Asset, pos, new Rectangle(0, 0, 1000, 500), LineElem.COLORS[0]);
            pos.X += 1216;
            if (mLastCompleteLevel >= 10)
            {
                mMyGame.mSpriteBatch.DrawString(mMyGame.StandardFont.Asset, Properties.Resources.palette_msg_poisonLines,
                    pos + new Vector2(500, -30), LiceGame.TEXT_COLOR, 0, mMyGame.StandardFont.Asset.MeasureString(Properties.Resources.palette_msg_poisonLines) / 2,
                    2, SpriteEffects.None, 0);
                mMyGame.mSpriteBatch.Draw(mDoodleLinesTexture.Asset, pos, new Rectangle(0, 0, 1000, 500), LineElem.COLORS[1]);
            }
            else
            {
                mMyGame.mSpriteBatch.DrawString(mMyGame.StandardFont.Asset, Properties.Resources.palette_msg_lockedLines + " " + LOCK,
                    pos + new Vector2(500, -30), LiceGame.TEXT_COLOR, 0, mMyGame.StandardFont.Asset.MeasureString(Properties.Resources.palette_msg_lockedLines + " " + LOCK) / 2,
                    2, SpriteEffects.None, 0);
            }
            if (mLastCompleteLevel >= 14)
            {
                mMyGame.mSpriteBatch.DrawString(mMyGame.StandardFont.Asset, Properties.Resources.palette_msg_oil,
                    pos2 + new Vector2(500, -50), LiceGame.TEXT_COLOR, 0, mMyGame.StandardFont.Asset.MeasureString(Properties.Resources.palette_msg_oil) / 2,
                    2, SpriteEffects.None, 0);
                mMyGame.mSpriteBatch.Draw(mDoodleLinesTexture.Asset, pos2, new Rectangle(0, 500, 1000, 500), Color.White);
            }
            else
            {
                mMyGame.mSpriteBatch.DrawString(mMyGame.StandardFont.Asset, Properties.Resources.palette_msg_lockedOil + " " + LOCK,
                    pos2 + new Vector2(500, -50), LiceGame.TEXT_COLOR, 0, mMyGame.StandardFont.Asset.MeasureString(Properties.Resources.palette_msg_lockedOil + " " + LOCK) / 2,
                    2, SpriteEffects.None, 0);
            }
            pos.X += 1216;
            if (mLastCompleteLevel >= 16)
            {
                mMyGame.mSpriteBatch.DrawString(mMyGame.StandardFont.Asset, Properties.Resources.palette_msg_gravityInvertLines,
                    pos + new Vector2(500, -30), LiceGame.TEXT_COLOR, 0, mMyGame.StandardFont.Asset.MeasureString(Properties.Resources.palette_msg_gravityInvertLines) / 2,
                    2, SpriteEffects.None, 0);
                mMyGame.mSpriteBatch.Draw(mDoodleLinesTexture.Asset, pos, new Rectangle(0, 0, 1000, 500), LineElem.COLORS[2]);
            }
            else
            {
                mMyGame.mSpriteBatch.DrawString(mMyGame.StandardFont.Asset, Properties.Resources.palette_msg_lockedLines + " " + LOCK,
                    pos + new Vector2(500, -30), LiceGame.TEXT_COLOR, 0, mMyGame.StandardFont.Asset.MeasureString(Properties.Resources.palette_msg_lockedLines + " " + LOCK) / 2,
                    2, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Covers locked slots on page -1 with placeholders. It uses the same level thresholds as
        /// the titles: slots 22–43 while below 10, all oil slots while below 14, and slots 44–65
        /// while below 16.
        /// </summary>
        void drawLinesPaletteLockedLinesPlaceholders(Vector2 offset)
        {
            if (mLastCompleteLevel < 10)
            {
                for (int i = 22; i < 44; i++)
                {
                    drawLockPlaceholder(LineElem.getVirtualSourceRect(i), (int) offset.X);
                }
            }
            if (mLastCompleteLevel < 14)
            {
                for (int i = 0; i < StudioOilPaint.COUNT; i++)
                {
                    drawLockPlaceholder(StudioOilPaint.getVirtualSourceRect(i), (int) offset.X);
                }
            }
            if (mLastCompleteLevel < 16)
            {
                for (int i = 44; i < 66; i++)
                {
                    drawLockPlaceholder(LineElem.getVirtualSourceRect(i), (int) offset.X);
                }
            }
        }

        /// <summary>
        /// Draws a locked slot: sheet background, a 1-pixel gray outline and a centred lock glyph.
        /// rect is in triple-size coordinates, while xOffset is in screen pixels.
        /// </summary>
        void drawLockPlaceholder(Rectangle rect, int xOffset)
        {
            Rectangle rect2 = rect;
            // For example, rect (300,600,90,90) becomes (100,200,30,30) and, after the inset,
            // (103,203,24,24). The lock centre becomes (115,215).
            rect2.X /= 3;
            rect2.Y /= 3;
            rect2.Width /= 3;
            rect2.Height /= 3;
            rect2.Inflate(-3, -3);
            // The offset is added after the divide because it is already in screen pixels.
            rect2.X += xOffset;
            mMyGame.mSpriteBatch.Draw(mFillTexture.Asset, rect2, LOCKED_PLACEHOLDER_SOURCE_RECT, Color.White);
            // Four 1-pixel strips, tinted gray, trace the inset rectangle's top, left, bottom and
            // right edges.
            mMyGame.mSpriteBatch.Draw(mLineTexture.Asset, new Rectangle(rect2.X, rect2.Y, rect2.Width, 1),
                Color.Gray);
            mMyGame.mSpriteBatch.Draw(mLineTexture.Asset, new Rectangle(rect2.X, rect2.Y, 1, rect2.Height),
                Color.Gray);
            mMyGame.mSpriteBatch.Draw(mLineTexture.Asset, new Rectangle(rect2.X, rect2.Y + rect2.Height - 1,
                rect2.Width, 1), Color.Gray);
            mMyGame.mSpriteBatch.Draw(mLineTexture.Asset, new Rectangle(rect2.X + rect2.Width - 1, rect2.Y,
                1, rect2.Height), Color.Gray);


            // The screen offset is multiplied by 3 before the whole point is divided by 3, so it
            // passes through unchanged. For example, (300 + 45 + 1280·3) / 3 = 1395.
            mMyGame.mSpriteBatch.DrawString(mMyGame.StandardFont.Asset, LOCK,
                new Vector2(rect.X + rect.Width / 2 + xOffset * 3, rect.Y + rect.Height / 2) / 3,
                Color.Gray, 0, mLockOrigin, 0.7f, SpriteEffects.None, 0);
        }

        void findCurrentElemIndexInLinesPalette()
        {
            // All 66 line slots are tested in screen pixels. The first hit wins, and a miss leaves
            // mCurrentElemIndex at -1.
            for (int i = 0; i < 66; i++)
            {
                if (LineElem.getPaletteRect(i).Contains((int) mCursorPos.X, (int) mCursorPos.Y))
                {
                    mCurrentElemIndex = i;
                    break;
                }
            }
        }

        void findCurrentElemIndexInOilPalette()
        {
            for (int i = 0; i < StudioOilPaint.COUNT; i++)
            {
                if (StudioOilPaint.getPaletteRect(i).Contains((int) mCursorPos.X, (int) mCursorPos.Y))
                {
                    mCurrentElemIndex = OIL_ELEM_INDEX_OFFSET + i;
                    break;
                }
            }
        }

        void findCurrentIndexInDoodlesPalette()
        {
            for (int i = mIndexOfFirstDoodleInPalette[mPaletteIndex]; i < mIndexOfFirstDoodleInPalette[mPaletteIndex + 1]; i++)
            {
                // The cursor is tripled because PosRect is in the triple-size space that Draw
                // shrinks by 1/3.
                if (mDoodleElems[i].PosRect.Contains((int) mCursorPos.X * 3, (int) mCursorPos.Y * 3))
                {
                    mCurrentElemIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Sets up a 0.1-unit tween of the highlight from where it is now to its new target.
        /// Leaving every slot shrinks it to the old slot's centre point. Entering from nothing
        /// first collapses it onto the new slot's centre, so it grows outward. Moving between slots
        /// glides it across.
        /// </summary>
        void animateSelectionChange(int oldElemIndex)
        {
            mMyGame.SoundBank.PlayCue("Button Mouse Over");

            if (mCurrentElemIndex == -1)
            {
                if (mPaletteIndex == -1)
                {
                    if (oldElemIndex < OIL_ELEM_INDEX_OFFSET)
                    {
                        mAnimationTargetRect = LineElem.getPaletteRect(oldElemIndex);
                    }
                    else
                    {
                        mAnimationTargetRect = StudioOilPaint.getPaletteRect(oldElemIndex - OIL_ELEM_INDEX_OFFSET);
                    }
                }
                else
                {
                    mAnimationTargetRect = mDoodleElems[oldElemIndex].PaletteRect;
                }
                // This collapses to the centre point. For example, (100,200,60,40) becomes
                // (130,220,0,0).
                mAnimationTargetRect.X += mAnimationTargetRect.Width / 2;
                mAnimationTargetRect.Y += mAnimationTargetRect.Height / 2;
                mAnimationTargetRect.Width = mAnimationTargetRect.Height = 0;
            }
            else
            {
                if (mPaletteIndex == -1)
                {
                    if (mCurrentElemIndex < OIL_ELEM_INDEX_OFFSET)
                    {
                        mAnimationTargetRect = LineElem.getPaletteRect(mCurrentElemIndex);
                    }
                    else
                    {
                        mAnimationTargetRect = StudioOilPaint.getPaletteRect(mCurrentElemIndex - OIL_ELEM_INDEX_OFFSET);
                    }
                }
                else
                {
                    mAnimationTargetRect = mDoodleElems[mCurrentElemIndex].PaletteRect;
                }
                // The target is an 8-pixel inset. For example, (100,200,60,40) becomes
                // (108,208,44,24).
                mAnimationTargetRect.X += 8;
                mAnimationTargetRect.Y += 8;
                mAnimationTargetRect.Width -= 16;
                mAnimationTargetRect.Height -= 16;

                if (oldElemIndex == -1)
                {
                    Rectangle rect;
                    if (mPaletteIndex == -1)
                    {
                        if (mCurrentElemIndex < OIL_ELEM_INDEX_OFFSET)
                        {
                            rect = LineElem.getPaletteRect(mCurrentElemIndex);
                        }
                        else
                        {
                            rect = StudioOilPaint.getPaletteRect(mCurrentElemIndex- OIL_ELEM_INDEX_OFFSET);
                        }
                    }
                    else
                    {
                        rect = mDoodleElems[mCurrentElemIndex].PaletteRect;
                    }
                    rect.X += rect.Width / 2;
                    rect.Y += rect.Height / 2;
                    rect.Width = rect.Height = 0;
                    mHighlightBackground.setDestination(rect);
                }
            }
            // The start rectangle is the current Destination shrunk by the 15 border on each side.
            // For example, (0,0,100,100) becomes (15,15,70,70).
            mAnimationStartRect = mHighlightBackground.Destination;
            mAnimationStartRect.X += 15;
            mAnimationStartRect.Y += 15;
            mAnimationStartRect.Width -= 30;
            mAnimationStartRect.Height -= 30;

            mHighlightAnimation.change(animateHighlightRect, 0.1f, 1, 0, new float[] {1});
        }

        void animateHighlightRect(float currentValue)
        {
            // Start and target are blended by currentValue (0→1). Position and size are truncated
            // to whole pixels.
            Vector2 pos = Vector2.Lerp(new Vector2(mAnimationStartRect.X, mAnimationStartRect.Y), 
                new Vector2(mAnimationTargetRect.X, mAnimationTargetRect.Y), currentValue);
            Vector2 size = Vector2.Lerp(new Vector2(mAnimationStartRect.Width, mAnimationStartRect.Height),
                new Vector2(mAnimationTargetRect.Width, mAnimationTargetRect.Height), currentValue);
            mHighlightBackground.setDestination((int) pos.X, (int) pos.Y, (int) size.X, (int) size.Y);
        }

        void animatePaletteChange(float currentValue)
        {
            // currentValue runs from the slide's start offset (+1280 or −1280) to 0, moving both
            // pages horizontally.
            mPaletteMoveMatrix = Matrix.CreateTranslation(currentValue, 0, 0);
        }

        void prevPalette()
        {
            mClickableElems.AllowClicks = true;
            // The old index is saved before the decrement. Going back from page -1 wraps to the
            // last shared palette texture.
            mPreviousPaletteIndex = mPaletteIndex--;
            if (mPaletteIndex < -1)
            {
                mPaletteIndex = LargeTexture.sPaletteTextures.Length - 1;
            }
            mCurrentElemIndex = -1;
            // The new page starts one screen to the left and slides right to 0. mPaletteChangeDir
            // = 1 places the old page one screen to its right.
            mPaletteChangeAnimation.change(animatePaletteChange, 0.5f, 1, -1280, new float[] {0});
            mPaletteChangeDir = 1;
            mMyGame.SoundBank.PlayCue("Dialog Change");
        }

        void nextPalette()
        {
            mClickableElems.AllowClicks = true;
            // Moving past the last shared palette texture wraps to the lines/oil page -1.
            mPreviousPaletteIndex = mPaletteIndex++;
            if (mPaletteIndex >= LargeTexture.sPaletteTextures.Length)
            {
                mPaletteIndex = -1;
            }
            mCurrentElemIndex = -1;
            // The new page starts one screen to the right and slides left. mPaletteChangeDir = -1
            // keeps the old page one screen to its left.
            mPaletteChangeAnimation.change(animatePaletteChange, 0.5f, 1, 1280, new float[] {0});
            mPaletteChangeDir = -1;
            mMyGame.SoundBank.PlayCue("Dialog Change");
        }

        void closePalette()
        {
            mClickableElems.AllowClicks = true;
            mMyGame.SoundBank.PlayCue("Dialog Select");
            // The picker hides and returns control to the studio only when the fade-out finishes.
            // Until then, updateFadeInOut keeps Update from processing input.
            startFadeOut(delegate()
            {
                hide();
                mMyGame.Studio.show(false);
            });
        }

        bool isDoodleUnlocked(int index)
        {
            // A doodle is available once the last completed level reaches its index. For example,
            // level 7 unlocks doodles 0–7.
            return index <= mLastCompleteLevel;
        }
    }
}
