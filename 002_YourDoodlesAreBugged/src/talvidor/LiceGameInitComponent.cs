/*
 * Runs the start screen shown while the game initializes. loadContentAsync builds every element at
 * alpha 0: a field of drifting, spinning doodle and logo sprites, a framed title with a pulsing
 * status message, legal text and two clickable corner logos. It sets mContentLoaded last, and
 * drawForGameInit draws nothing until that flag is set. The overrides are hooks for the base
 * class: showLoadingGameDataMessage starts the shared fade-in, showPressStartToBeginMessage swaps
 * the message text, detectPlayer handles clicks and the language dialog, fadeOut ramps a white
 * overlay, and initComplete picks the next game phase. Every animation goes into the shared
 * mAnimations list.
 */
using GameLib;
using GameLib.Animation;
using GameLib.Animation.Predef;
using GameLib.Scene;
using GameLib.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Diagnostics;
using talvidor.Properties;
using talvidor.UI;
using GameLib.SafeAsset;

namespace talvidor
{
    class LiceGameInitComponent : GameInitComponent
    {
        /// <summary>
        /// Duration of both the fade-out and the fade-in that wrap each change of the status
        /// message text.
        /// </summary>
        const float TEXT_FADE_IN_FADE_OUT_DURATION = 0.25f;

        /// <summary>
        /// Each entry keeps left and top in X and Y but the right and bottom edges in the Width and
        /// Height slots. loadContentAsync subtracts X and Y, so (132, 0, 255, 120) becomes a 123 by
        /// 120 region of the doodle sheet. The 39 entries are each turned into two sprites.
        /// </summary>
        static readonly Rectangle[] DOODLE_SOURCE_RECTS = new Rectangle[]
        {
            new Rectangle(0, 0, 132, 120),
            new Rectangle(132, 0, 255, 120),
            new Rectangle(255, 0, 333, 101),
            new Rectangle(333, 0, 393, 107),
            new Rectangle(393, 0, 501, 114),
            new Rectangle(501, 0, 549, 103),
            new Rectangle(549, 0, 642, 94),
            new Rectangle(642, 0, 745, 93),
            new Rectangle(745, 0, 813, 97),
            new Rectangle(813, 0, 889, 90),
            new Rectangle(889, 0, 859, 70),
            new Rectangle(0, 120, 119, 329),
            new Rectangle(119, 120, 265, 290),
            new Rectangle(265, 120, 351, 290),
            new Rectangle(351, 120, 431, 259),
            new Rectangle(431, 120, 509, 205),
            new Rectangle(509, 120, 608, 205),
            new Rectangle(608, 120, 716, 205),
            new Rectangle(716, 120, 797, 205),
            new Rectangle(797, 120, 896, 205),
            new Rectangle(896, 120, 970, 195),
            new Rectangle(431, 205, 521, 289),
            new Rectangle(521, 205, 621, 289),
            new Rectangle(621, 205, 694, 286),
            new Rectangle(694, 205, 767, 282),
            new Rectangle(767, 205, 897, 286),
            new Rectangle(897, 205, 973, 267),
            new Rectangle(0, 329, 155, 460),
            new Rectangle(155, 329, 259, 460),
            new Rectangle(259, 329, 399, 455),
            new Rectangle(399, 329, 485, 452),
            new Rectangle(485, 329, 581, 455),
            new Rectangle(581, 306, 681, 378),
            new Rectangle(681, 306, 734, 378),
            new Rectangle(734, 306, 803, 377),
            new Rectangle(803, 306, 897, 373),
            new Rectangle(897, 306, 943, 367),
            new Rectangle(581, 378, 667, 427),
            new Rectangle(667, 378, 772, 445),
        };

        /// <summary>
        /// Passed to the base constructor, which reads each image name and its three numeric
        /// settings.
        /// </summary>
        static readonly SplashScreenInfo[] SPLASH_SCREENS = new SplashScreenInfo[]
        {
            new SplashScreenInfo("Images/braneviaDoctorSplashScreen", 3f, 0.9f, 1f),
            new SplashScreenInfo("Images/Blitz 1UP Splash Screen", 2.5f, 0.95f, 1f),
        };

        /// <summary>
        /// Screen-space hot spots for the two corner logos. They are tested against the mouse in
        /// Update for the hover color and in detectPlayer for clicks. This one spans x 32 to 268
        /// and y 8 to 101.
        /// </summary>
        static readonly Rectangle BRANEVIA_DOCTOR_LOGO_AREA = new Rectangle(32, 8, 236, 93);
        static readonly Rectangle BLITZ_1UP_LOGO_AREA = new Rectangle(1118, 8, 146, 110);

        LineContainer mTitleText;
        TextElem mMessage;
        UIBackground mMessageBackground;

        /// <summary>
        /// mFadeIn drives the alpha of every element at once; mPulse loops the scale of the status
        /// message.
        /// </summary>
        GenericAnimation mFadeIn;
        UniformScaleLoop mPulse;

        /// <summary>
        /// Holds 138 sprites once loaded: two per doodle region, 40 louse icons and 10 pairs of
        /// logo sprites. Each sprite gets its own looping move and rotate animations.
        /// </summary>
        DoodleSprite[] mDoodleSprites;
        SafeTexture2D mBackgroundDimTexture;
        /// <summary>
        /// Both colors tint the same white texture stretched over the screen. mDimColor's alpha
        /// rises to 100 with the fade-in, and fadeOut raises mFadeColor's alpha to 255.
        /// </summary>
        Color mDimColor;
        Color mFadeColor;

        Frame mLegalText;
        Frame mBraneviaDoctorLogo;
        Frame mValraLiaLogo;

        SafeTexture2D mCursorTexture;
        Color mCursorTextureColor;
        /// <summary>
        /// Refreshed on every Update and once during loading, so the cursor and the hover checks
        /// use the current position.
        /// </summary>
        MouseState mMouse;

        /// <summary>
        /// Set as the final step of loadContentAsync, so drawForGameInit never touches a field
        /// before it has been assigned.
        /// </summary>
        bool mContentLoaded = false;

        /// <summary>
        /// Stays null until the player clicks while no language is chosen. Once set, it replaces
        /// the title and message on screen, receives updates and makes detectPlayer ignore input.
        /// </summary>
        LiceGameDialog mDialog;

        /// <summary>
        /// Carries its own flip setting, because drawForGameInit draws every doodle with its
        /// mEffect. It starts invisible so the fade-in decides when it appears.
        /// </summary>
        class DoodleSprite : Sprite
        {
            public SpriteEffects mEffect;
            /// <summary>
            /// Only limits flipping in setRandomEffect; initDoodleSprite spins every sprite
            /// whatever this is set to.
            /// </summary>
            public bool mAllowRotateAndFlip;

            /// <summary>
            /// Uses the shared doodle sheet and always allows flipping.
            /// </summary>
            public DoodleSprite(Rectangle sourceRect, Microsoft.Xna.Framework.Content.ContentManager content)
                : base("Images/Start Screen Doodles", Vector2.Zero, sourceRect, Color.White, content)
            {
                this.Alpha = 0;
                this.mAllowRotateAndFlip = true;
            }

            public DoodleSprite(string textureName, bool allowRotateAndFlip, Rectangle sourceRect, Microsoft.Xna.Framework.Content.ContentManager content)
                : base(textureName, Vector2.Zero, sourceRect, Color.White, content)
            {
                this.Alpha = 0;
                this.mAllowRotateAndFlip = allowRotateAndFlip;
            }

            /// <summary>
            /// Each call gives an even chance of a horizontal flip. When flipping is not allowed,
            /// mEffect keeps its value, which is None by default.
            /// </summary>
            public void setRandomEffect()
            {
                if (mAllowRotateAndFlip)
                {
                    this.mEffect = (LiceGame.sRandom.NextDouble() < 0.5) ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
                }
            }
        }

        /// <summary>
        /// Passes "Dialog Change", a null argument, white and the splash list to the base class.
        /// All content is created later, in loadContentAsync.
        /// </summary>
        public LiceGameInitComponent(LiceGame myGame)
            : base("Dialog Change", null, Color.White, myGame, SPLASH_SCREENS)
        {
        }

        protected override void loadContentAsync()
        {
            // The size must match the loops below: 39 regions twice, 40 louse sprites and 10
            // iterations of two logo sprites, 138 slots in all. Changing a loop count without this
            // expression either overruns the array or leaves null entries, and drawForGameInit
            // would then hit them.
            mDoodleSprites = new DoodleSprite[DOODLE_SOURCE_RECTS.Length * 2 + 40 + 10 + 10];
            int spriteCount = 0;

            for (int j = 0; j < 2; j++)
            {
                for (int i = 0; i < DOODLE_SOURCE_RECTS.Length; i++)
                {
                    // Turns the right and bottom edges stored in the table into width and height.
                    Rectangle sourceRect = new Rectangle(DOODLE_SOURCE_RECTS[i].X, DOODLE_SOURCE_RECTS[i].Y, DOODLE_SOURCE_RECTS[i].Width - DOODLE_SOURCE_RECTS[i].X, DOODLE_SOURCE_RECTS[i].Height - DOODLE_SOURCE_RECTS[i].Y);
                    mDoodleSprites[spriteCount] = new DoodleSprite(sourceRect, mContent);
                    initDoodleSprite(mDoodleSprites[spriteCount]);
                    spriteCount++;
                }
            }

            for (int i = 0; i < 40; i++)
            {
                // Louse sprites use the cursor sheet region shared with Doodle and load through
                // the game's content manager.
                mDoodleSprites[spriteCount] = new DoodleSprite("Images/Pen Without Ink Window", true, Doodle.LARGE_LOUSE_SOURCE_RECT, mMyGame.Content);
                initDoodleSprite(mDoodleSprites[spriteCount]);
                spriteCount++;
            }

            for (int i = 0; i < 10; i++)
            {
                mDoodleSprites[spriteCount] = new DoodleSprite("Images/braneviaDoctorLogo", false, new Rectangle(0, 0, 320, 107), mContent);
                // Logo sprites are shrunk and pass false, so they are never flipped, though they
                // still spin.
                mDoodleSprites[spriteCount].Scale = 0.5f;
                initDoodleSprite(mDoodleSprites[spriteCount]);
                spriteCount++;

                mDoodleSprites[spriteCount] = new DoodleSprite("Images/Blitz 1UP Logo", false, new Rectangle(0, 0, 82, 116), mContent);
                mDoodleSprites[spriteCount].Scale = 0.7f;
                initDoodleSprite(mDoodleSprites[spriteCount]);
                spriteCount++;
            }

            mBackgroundDimTexture = SafeTexture2D.get("Images/white", mMyGame.Content);
            // Both overlays begin invisible; after this only their alpha changes.
            mDimColor = Color.TransparentBlack;
            mFadeColor = Color.TransparentWhite;

            mMessage = new TextElem(Resources.gameInit_msg_loadingGameData, mMyGame.StandardFont, LiceGame.TEXT_COLOR);
            // Centers the message on x 640 and puts its vertical middle at y 360, taking Bounds.Y
            // as its height.
            mMessage.setPosInfo(new Vector2(640, 360 - mMessage.Bounds.Y / 2), 0, Align.CENTER);
            mMessage.Alpha = 0;

            mTitleText = new LineContainer();
            // Frames the game name with the louse icon on the left and a horizontally mirrored
            // copy on the right, then a smaller second line follows.
            mTitleText.addElem(new ImageElem(SafeTexture2D.get("Images/Pen Without Ink Window", mMyGame.Content), Doodle.LARGE_LOUSE_SOURCE_RECT, Color.White));
            mTitleText.addHorzPadding(30);
            mTitleText.setTextAttributes(mMyGame.StandardFont, LiceGame.EMPHASIS_COLOR);
            mTitleText.addText(mMyGame.GameName);
            mTitleText.addHorzPadding(30);
            ImageElem mirroredImage = new ImageElem(SafeTexture2D.get("Images/Pen Without Ink Window", mMyGame.Content), Doodle.LARGE_LOUSE_SOURCE_RECT, Color.White);
            mirroredImage.SpriteEffects = SpriteEffects.FlipHorizontally;
            mTitleText.addElem(mirroredImage);

            mTitleText.addBreak();
            mTitleText.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR);
            mTitleText.addText(Resources.gameInit_msg_aGameBy);
            // Bounds must be computed before the next line, because the position depends on them.
            mTitleText.calcBounds();
            // Centers the title block on x 640 and places its bottom edge 20 pixels above the top
            // of the message.
            mTitleText.setPos(new Vector2(640 - mTitleText.Bounds.X / 2, 360 - mMessage.Bounds.Y / 2 - 20 - mTitleText.Bounds.Y));
            mTitleText.Alpha = 0;

            // The fade-out runs before each text change and the fade-in after it. Replacing
            // mMessage.Text therefore dips the message out and back in over 0.25 seconds each way.
            // Both are also added to mAnimations so they get updated.
            AlphaFadeOut msgFadeOut = new AlphaFadeOut(mMessage, TEXT_FADE_IN_FADE_OUT_DURATION);
            this.mAnimations.add(msgFadeOut);
            mMessage.addBeforeChangeAnimation(msgFadeOut, null);

            AlphaFadeIn msgFadeIn = new AlphaFadeIn(mMessage, TEXT_FADE_IN_FADE_OUT_DURATION);
            this.mAnimations.add(msgFadeIn);
            mMessage.addAfterChangeAnimation(msgFadeIn, null);

            mMessageBackground = LiceGameDialog.createBackground(25, (LiceGame)mMyGame);
            // The helper reads the title and message positions, so it has to follow their layout
            // above.
            setInitialBackgroundPosAndSize();
            mMessageBackground.Alpha = 0;


            string version = Resources._version + "s";
            mLegalText = new Frame(mMyGame);
            mLegalText.Anchor = Anchor.BOTTOM_RIGHT;
            mLegalText.Padding = 30;
            mLegalText.Lines.setTextAttributes(mMyGame.StandardFont, 0.5f, Color.White, Align.CENTER);
            mLegalText.Lines.addText(version + " - ©2011 Inkwell Studio, Your Doodles Are Bugged!, its logo and all related logos and slogans are copyright Inkwell Studio.");
            mLegalText.Lines.addBreak();
            mLegalText.Lines.addText("Launchpad is an initiative from Copperleaf Interactive. Copperleaf Interactive, its logo and slogans are copyright Copperleaf Interactive.");
            mLegalText.Lines.addBreak();
            mLegalText.Lines.addText("All other logos are copyright of their respective owners. ALL RIGHTS RESERVED");
            mLegalText.Alpha = 0;
            // Run after all the text is added, so the bottom-right anchor uses the final size.
            mLegalText.calcBoundsAndPositions();

            mBraneviaDoctorLogo = new Frame(mMyGame);
            mBraneviaDoctorLogo.Anchor = Anchor.LEFT;
            mBraneviaDoctorLogo.Padding = 15;
            mBraneviaDoctorLogo.Lines.setTextAttributes(mMyGame.StandardFont, 0.5f, Color.White, Align.CENTER);
            ImageElem braneviaDoctorLogoImage = new ImageElem("Images/braneviaDoctorLogoForStartScreen", Color.White, mContent);
            // Text attached to the logo image, offset relative to the image. Update recolors it
            // while the mouse is over this logo's hot spot.
            braneviaDoctorLogoImage.addText("www.inkwellstudio.example", new Vector2(135, -5), mMyGame.StandardFont, 0.5f, Color.White, Anchor.CENTER);
            mBraneviaDoctorLogo.Lines.addElem(braneviaDoctorLogoImage);
            mBraneviaDoctorLogo.Alpha = 0;
            mBraneviaDoctorLogo.calcBoundsAndPositions();

            mValraLiaLogo = new Frame(mMyGame);
            mValraLiaLogo.Anchor = Anchor.RIGHT;
            mValraLiaLogo.Padding = 15;
            mValraLiaLogo.Lines.setTextAttributes(mMyGame.StandardFont, 0.5f, Color.White, Align.CENTER);
            // Reuses the same local variable for the second logo's image.
            braneviaDoctorLogoImage = new ImageElem("Images/Blitz 1UP Logo for Start Screen", Color.White, mContent);
            braneviaDoctorLogoImage.addText("www.launchpad.example", new Vector2(52, -5), mMyGame.StandardFont, 0.5f, Color.White, Anchor.CENTER);
            mValraLiaLogo.Lines.addElem(braneviaDoctorLogoImage);
            mValraLiaLogo.Lines.addBreak();
            // Adds a second line that holds only horizontal padding, equal to half the measured
            // width of the attached text.
            mValraLiaLogo.Lines.addHorzPadding(mMyGame.StandardFont.Asset.MeasureString("www.launchpad.example").X * 0.5f);
            mValraLiaLogo.Alpha = 0;
            mValraLiaLogo.calcBoundsAndPositions();

            mCursorTexture = SafeTexture2D.get("Images/Pen Without Ink Window", mMyGame.Content);
            mCursorTextureColor = Color.TransparentWhite;
            mMouse = GameBase.getMouse();

            mFadeIn = new GenericAnimation();
            // The callback applies the animation's current value to everything at once. At 0.5,
            // the texts and sprites are half opaque, the cursor alpha is 127 and the dim alpha is
            // 50.
            mFadeIn.init( delegate(float currentValue)
            {
                mMessage.Alpha = currentValue;
                mTitleText.Alpha = currentValue;
                mMessageBackground.Alpha = currentValue;
                mLegalText.Alpha = currentValue;
                mBraneviaDoctorLogo.Alpha = currentValue;
                mValraLiaLogo.Alpha = currentValue;
                mCursorTextureColor.A = (byte)(255 * currentValue);
                mDimColor.A = (byte)(100 * currentValue);
                foreach (DoodleSprite sprite in mDoodleSprites)
                {
                    sprite.Alpha = currentValue;
                }
            }, 0 );
            // Not started here; showLoadingGameDataMessage starts it.
            mFadeIn.add(0.5f, 1, 1f);
            this.mAnimations.add(mFadeIn);

            // Starts right away and keeps looping independent of the fade, so the message pulses
            // even while invisible.
            mPulse = new UniformScaleLoop(mMessage, 1.1f, 1f, 1f, 0.75f);
            mPulse.Loop = true;
            mPulse.start();
            this.mAnimations.add(mPulse);

            mContentLoaded = true;
        }

        /// <summary>
        /// Runs the base update first, which may change mMainThreadAction, then refreshes the mouse
        /// that drawing and the hover checks read.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            mMouse = GameBase.getMouse();
            // Hover highlight applies only while waiting for the player. The cast chain reaches
            // the last text of the first text block on the logo image added in loadContentAsync,
            // and colors it with the emphasis color inside the hot spot and white outside it.
            if (mMainThreadAction == MainThreadAction.DETECT_PLAYER)
            {
                if (BRANEVIA_DOCTOR_LOGO_AREA.Contains(mMouse.X, mMouse.Y))
                {
                    ((ImageElem)mBraneviaDoctorLogo.Lines.getLine(0).getElem(0)).getText(0).getLastLine().getLastText().Color = LiceGame.EMPHASIS_COLOR;
                }
                else
                {
                    ((ImageElem)mBraneviaDoctorLogo.Lines.getLine(0).getElem(0)).getText(0).getLastLine().getLastText().Color = Color.White;
                }

                if (BLITZ_1UP_LOGO_AREA.Contains(mMouse.X, mMouse.Y))
                {
                    ((ImageElem)mValraLiaLogo.Lines.getLine(0).getElem(0)).getText(0).getLastLine().getLastText().Color = LiceGame.EMPHASIS_COLOR;
                }
                else
                {
                    ((ImageElem)mValraLiaLogo.Lines.getLine(0).getElem(0)).getText(0).getLastLine().getLastText().Color = Color.White;
                }
            }
            // The dialog stops receiving input once the fade-out begins.
            if (mDialog != null && mMainThreadAction != MainThreadAction.FADE_OUT)
            {
                mDialog.update(Keyboard.GetState(), mMouse, (float)gameTime.ElapsedGameTime.TotalSeconds);
            }
        }

        /// <summary>
        /// Draws back to front: doodles, dim overlay, title or dialog, legal text and logos, fade
        /// overlay, then the cursor.
        /// </summary>
        protected override void drawForGameInit()
        {
            if (mContentLoaded)
            {
                // Immediate mode applies the batch's render states at Begin, so changing
                // SourceBlend right after it holds for these draws. The source color is then added
                // without being scaled by its own alpha, while the destination is still scaled by
                // inverse source alpha.
                mMyGame.mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None);
                mMyGame.mSpriteBatch.GraphicsDevice.RenderState.SourceBlend = Blend.One;
                foreach (DoodleSprite sprite in mDoodleSprites)
                {
                    sprite.draw(mMyGame.mSpriteBatch, sprite.mEffect);
                }
                mMyGame.mSpriteBatch.End();

                mMyGame.mSpriteBatch.Begin();
                // The dim overlay sits above the doodles but below all text, so the backdrop
                // darkens as the fade-in goes on.
                mMyGame.mSpriteBatch.Draw(mBackgroundDimTexture.Asset, GameLib.GameBase.SCREEN_AREA, mDimColor);
                if (mDialog == null)
                {
                    mMessageBackground.draw(mMyGame.mSpriteBatch);
                    mTitleText.draw(mMyGame.mSpriteBatch);
                    mMessage.draw(mMyGame.mSpriteBatch);
                }
                else
                {
                    mDialog.draw();
                }
                mLegalText.draw();
                mBraneviaDoctorLogo.draw();
                mValraLiaLogo.draw();
                // Relies on enum order: FADE_OUT and any later value draw the white overlay over
                // everything except the cursor.
                if (mMainThreadAction >= MainThreadAction.FADE_OUT)
                {
                    mMyGame.mSpriteBatch.Draw(mBackgroundDimTexture.Asset, GameLib.GameBase.SCREEN_AREA, mFadeColor);
                }

                // Drawn last so the cursor stays above the fade overlay; its alpha follows the
                // fade-in.
                mMyGame.mSpriteBatch.Draw(mCursorTexture.Asset, new Vector2(mMouse.X, mMouse.Y), DrawableLiceGameComponent.CURSOR_SOURCES[4], mCursorTextureColor, 0f,
                    DrawableLiceGameComponent.CURSOR_ORIGIN, 1f, SpriteEffects.None, 0f);
                mMyGame.mSpriteBatch.End();
            }
        }

        /// <summary>
        /// The order of checks matters. A detected player goes straight to the base class. An open
        /// dialog swallows all input. A click on a hot spot opens that logo's link. With no
        /// language set, the first click or Enter opens the language dialog instead of going on.
        /// Otherwise the base class decides.
        /// </summary>
        protected override void detectPlayer(bool playerIsDetected, KeyboardState keyboard, MouseState mouse, float elapsedSeconds)
        {
            if (playerIsDetected)
            {
                base.detectPlayer(playerIsDetected, keyboard, mouse, elapsedSeconds);
                return;
            }

            if (mDialog != null)
            {
                return;
            }

            if (BRANEVIA_DOCTOR_LOGO_AREA.Contains(mouse.X, mouse.Y))
            {
                if (mLeftMouseButton.isTriggered(mouse, elapsedSeconds))
                {
                    // A failed launch is ignored, so the start screen keeps running.
                    try { Process.Start("http://www.inkwellstudio.example/"); } catch { }
                }
            }
            else if (BLITZ_1UP_LOGO_AREA.Contains(mouse.X, mouse.Y))
            {
                if (mLeftMouseButton.isTriggered(mouse, elapsedSeconds))
                {
                    try { Process.Start("http://www.launchpad.example/"); } catch { }
                }
            }
            else if (((LiceGame)mMyGame).Language == Language.NONE)
            {
                if (mLeftMouseButton.isTriggered(mouse, elapsedSeconds) || mRightMouseButton.isTriggered(mouse, elapsedSeconds) || mEnterKey.isTriggered(keyboard, elapsedSeconds))
                {
                    // The choice callback sets mAssumePlayerDetectOnNextUpdate, which hands
                    // detection back to the base class on the next update. mDialog is not cleared
                    // here, so the dialog keeps being drawn.
                    mDialog = new talvidor.UI.LanguageDialog((LiceGame)mMyGame, true, delegate(int choice)
                    {
                        mAssumePlayerDetectOnNextUpdate = true;
                    });
                    mDialog.showDialog();
                }
            }
            else
            {
                base.detectPlayer(playerIsDetected, keyboard, mouse, elapsedSeconds);
            }
        }

        /// <summary>
        /// Called repeatedly; it adds elapsed seconds times 360 to the overlay alpha, capped at
        /// 255, and returns true once fully opaque. At 1/60 second per frame that is 6 per frame,
        /// so about 43 frames, or 0.7 seconds.
        /// </summary>
        protected override bool fadeOut(float elapsedSeconds)
        {
            mFadeColor.A = (byte)Math.Min(mFadeColor.A + elapsedSeconds * 60.0f * 6.0f, 255);
            return mFadeColor.A == 255;
        }

        protected override void initComplete()
        {
            // Once the base completion has run, a save whose LastCompleteLevel is 0 goes straight
            // to play; any other value opens level select.
            base.initComplete();
            SaveGame saveGame = ((LiceGame)mMyGame).SaveGame;
            if (saveGame.LastCompleteLevel == 0)
            {
                ((LiceGame)mMyGame).switchPhase(Phase.PLAY);
            }
            else
            {
                ((LiceGame)mMyGame).switchPhase(Phase.LEVEL_SELECT);
            }
        }

        /// <summary>
        /// Gives one sprite an endless drift and spin. The end delegate picks a fresh path and flip
        /// each time a move finishes, so the motion never stops.
        /// </summary>
        private void initDoodleSprite(DoodleSprite sprite)
        {
            MoveAnimation2D moveAnimation = new MoveAnimation2D();
            AnimationEndDelegate endDelegate = delegate(float progress)
            {
                sprite.setRandomEffect();
                Vector2 startPos, endPos;
                // The four cases enter from the top, bottom, left or right edge, 250 pixels off
                // screen, and head to a random point past the opposite edge. The start range is
                // wider than the end range, so paths slant.
                int candidate = LiceGame.sRandom.Next(0, 4);
                switch (candidate)
                {
                    case 0:
                        startPos = new Vector2(LiceGame.sRandom.Next(-200, 1480), -250);
                        endPos = new Vector2(LiceGame.sRandom.Next(0, 1280), 970);
                        break;
                    case 1:
                        startPos = new Vector2(LiceGame.sRandom.Next(-200, 1480), 970);
                        endPos = new Vector2(LiceGame.sRandom.Next(0, 1280), -250);
                        break;
                    case 2:
                        startPos = new Vector2(-250, LiceGame.sRandom.Next(-200, 920));
                        endPos = new Vector2(1530, LiceGame.sRandom.Next(0, 720));
                        break;
                    default:
                        startPos = new Vector2(1530, LiceGame.sRandom.Next(-200, 920));
                        endPos = new Vector2(-250, LiceGame.sRandom.Next(0, 720));
                        break;
                }
                // Only the direct call below passes 0. The first path then starts anywhere in the
                // padded area, so sprites are spread over the screen from the first frame instead
                // of all entering from the edges.
                if (progress == 0)
                {
                    startPos = new Vector2(LiceGame.sRandom.Next(-250, 1530), LiceGame.sRandom.Next(-250, 970));
                }
                sprite.Pos = startPos;
                float dist = (endPos - startPos).Length();
                // The second argument is the path length divided by a number from 15 to 29, since
                // Next excludes its upper bound. For a 1780 pixel path and a roll of 0 it is 71.2.
                moveAnimation.move(sprite, dist / (25 + LiceGame.sRandom.Next(-10, 5)), 1f, endPos);
            };
            moveAnimation.EndDelegate = endDelegate;
            // Called once at once, so the sprite is placed and its first move started before the
            // animation is registered.
            endDelegate(0f);
            this.mAnimations.add(moveAnimation);

            RotateAnimation2D rotateAnimation = new RotateAnimation2D();
            // Picks a random starting angle in [0, 2π) and a full turn in either direction with
            // equal chance. Next(25, 35) yields a value from 25 to 34.
            float currentRotation = (float)LiceGame.sRandom.NextDouble() * MathHelper.TwoPi;
            rotateAnimation.rotateBy(sprite, LiceGame.sRandom.Next(25, 35), 1f, currentRotation,
                MathHelper.TwoPi * (LiceGame.sRandom.NextDouble() < 0.5 ? -1 : 1)
                );
            // Looping repeats the full turn forever.
            rotateAnimation.Loop = true;
            this.mAnimations.add(rotateAnimation);
        }

        /// <summary>
        /// Stops the doodle loader first and swallows any exception there, so base.exitGameEarly is
        /// always reached.
        /// </summary>
        protected override void exitGameEarly()
        {
            try
            {
                ((LiceGame)mMyGame).Doodle.stopDoodleLoader();
            }
            catch { }
            base.exitGameEarly();
        }

        /// <summary>
        /// Starts the shared fade-in and plays the "Game Start" cue, then returns 500 to the base
        /// class.
        /// </summary>
        protected override int showLoadingGameDataMessage()
        {
            mFadeIn.start();
            mMyGame.SoundBank.PlayCue("Game Start");
            return 500;
        }

        /// <summary>
        /// Re-fits the background first, then replaces the message text, which sets off the
        /// fade-out and fade-in wired to mMessage.
        /// </summary>
        protected override int showPressStartToBeginMessage()
        {
            setInitialBackgroundPosAndSize();
            mMessage.Text = talvidor.Properties.Resources.gameInit_msg_pressStartToBegin;
            return 500;
        }

        /// <summary>
        /// The background spans from 25 pixels left of the title's first line to 25 pixels past its
        /// right end. Vertically it runs from that line's top to 25 pixels below the message's top
        /// position.
        /// </summary>
        private void setInitialBackgroundPosAndSize()
        {
            Vector2 bgPos = new Vector2(mTitleText.getLine(0).OriPos.X - 25, mTitleText.getLine(0).OriPos.Y);
            Vector2 bgBounds = new Vector2(mTitleText.Bounds.X + 50, mMessage.Pos.Y - mTitleText.getLine(0).OriPos.Y + 25);
            mMessageBackground.setDestination(bgPos, bgBounds);
        }
    }
}
