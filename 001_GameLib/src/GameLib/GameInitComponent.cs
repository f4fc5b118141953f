/*
 * Runs a game's start-up sequence: splash screens, background loading, a wait for the player to
 * confirm, then a fade-out, after which the component switches itself off. The constructor builds
 * the sprite animations for each splash image. startInitialization then runs subclass and game
 * content loading on a worker thread, which moves mMainThreadAction forward. Meanwhile Update, on
 * the game thread, drives the remaining states and Draw paints the splashes plus the subclass's
 * own layer. The two threads share mMainThreadAction and mLoadComplete under the SYNC lock, and
 * subclasses supply the loading, the messages and the extra drawing.
 */
using System.Drawing;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using GameLib.Scene;
using GameLib.SafeAsset;
using GameLib.Animation;
using GameLib.Animation.Predef;
using GameLib.Input;
 
namespace GameLib
{
    public abstract class GameInitComponent : GameLib.Scene.Background
    {
        /// <summary>
        /// Holds one splash image: the asset name, the show duration used to time its alpha and
        /// scale steps, and the start and end scales for its scaling animation.
        /// </summary>
        public struct SplashScreenInfo
        {
            public SplashScreenInfo(string assetName, float showDuration,
                                            float startScale, float endScale)
            {
                mAssetName = assetName;
                mShowDuration = showDuration;
                mStartScale = startScale;
                mEndScale = endScale;
            }

            public string mAssetName;
            public float mShowDuration;
            public float mStartScale;
            public float mEndScale;
        }

        /// <summary>
        /// States run from HIDE_SPLASH_SCREEN to INIT_COMPLETE; NONE means Update waits for a
        /// delegate, a timer or the loading thread to set the next one.
        /// </summary>
        public enum MainThreadAction {
            NONE,
            HIDE_SPLASH_SCREEN,
            FINISH_LOADING,
            DETECT_PLAYER,
            FADE_OUT,
            INIT_COMPLETE
        }

        /// <summary>
        /// The base Background starts with a black clear colour; backgroundColor is applied only
        /// when the last splash's scaling animation ends. The component adds itself to the game's
        /// component list, so constructing it is enough to have it updated and drawn.
        /// </summary>
        public GameInitComponent(string selectCue, string changeCue, Microsoft.Xna.Framework.Graphics.Color backgroundColor, GameBase myGame, SplashScreenInfo[] splashScreens):base(Microsoft.Xna.Framework.Graphics.Color.Black, myGame)
        {
            // A private content manager rooted at "Content" holds the splash textures, so
            // initComplete can unload them all at once without touching the game's own content.
            mContent = new ContentManager(myGame.Services, "Content");

            mSelectCue = selectCue;
            mChangeCue = changeCue;
            mMyGame.Components.Add(this);
            mShowTimeCounter = new TimeCounter();
            mSplashAnimations = new GameLib.Animation.AnimationContainer();

            // Each splash's animations begin after startDelay seconds, which grows after each
            // image by its show duration plus 0.5 s times its index; three splashes of 2 s each
            // start at 0.75, 2.75 and 5.25 s.
            float startDelay = 0.75f;
            for (int i = 0; i < splashScreens.Length; ++i)
            {
                // the last sprite is faded out separately instead of by its own animation
                if (i == splashScreens.Length - 1)
                {
                    Sprite SplashSprite = new Sprite(splashScreens[i].mAssetName, GameBase.SCREEN_CENTER,
                                                    Microsoft.Xna.Framework.Graphics.Color.White, mContent);
                    // Sprites start at alpha 0, so Background.Draw skips them until their alpha
                    // animation makes alpha positive.
                    SplashSprite.Alpha = 0;
                    addSprite(SplashSprite);

                    AlphaAnimation alphaAnimation = new AlphaAnimation();
                    alphaAnimation.init(SplashSprite, 0);

                    // This sequence has a middle step 0.5 s shorter than the earlier splashes and
                    // no closing 0.5 s step toward 0; mLastSplashScreenFadeOut, started from
                    // Update, takes the place of that last step.
                    alphaAnimation.addAlphas(startDelay, 1, float.PositiveInfinity);
                    alphaAnimation.addAlphas(0.5f, 1, 1);
                    alphaAnimation.addAlphas(splashScreens[i].mShowDuration - 0.5f, 1, float.PositiveInfinity);
                    alphaAnimation.start();
                    mSplashAnimations.add(alphaAnimation);

                    UniformScaleAnimation scalingAnimation = new UniformScaleAnimation();
                    scalingAnimation.init(SplashSprite, splashScreens[i].mStartScale);
                    scalingAnimation.addScales(startDelay, 1, float.PositiveInfinity);
                    scalingAnimation.addScales(splashScreens[i].mShowDuration + 0.5f, 1,
                                                                        splashScreens[i].mEndScale);
                    scalingAnimation.start();
                    mSplashAnimations.add(scalingAnimation);
                    // When the last splash's scaling ends, the clear colour switches from black to
                    // the requested background colour for all later frames.
                    scalingAnimation.EndDelegate = delegate(float totalProgress) { mColor = backgroundColor;};

                    // Created here but not started; Update starts it in HIDE_SPLASH_SCREEN once
                    // the splash animations have stopped running.
                    mLastSplashScreenFadeOut = new AlphaFadeOut(SplashSprite, 0.5f);
                    mLastSplashScreenFadeOut.EndDelegate = delegate(float totalProgress)
                            {
                                // Moves to FINISH_LOADING and restarts mShowTimeCounter, so the
                                // minimum display time of the loading message is measured from
                                // this moment.
                                TimerExpiredDelegate FinishLoadingDelegate = delegate()
                                {
                                    mMainThreadAction = MainThreadAction.FINISH_LOADING;
                                    mShowTimeCounter = new TimeCounter();
                                };

                                // The subclass shows its loading message and returns a delay in
                                // milliseconds; 500 becomes a 0.5 s GameTimer, while 0 or less
                                // moves on within this call.
                                int delay = showLoadingGameDataMessage();
                                if (delay > 0)
                                {
                                    mDelayTimer = new GameTimer(delay / 1000f, FinishLoadingDelegate);
                                }
                                else
                                {
                                    FinishLoadingDelegate();
                                }
                            };
                    // Kept in the container so Update advances it once it has been started.
                    mSplashAnimations.add(mLastSplashScreenFadeOut);
                }
                else
                {
                    Sprite SplashSprite = new Sprite(splashScreens[i].mAssetName, GameBase.SCREEN_CENTER,
                                                                Microsoft.Xna.Framework.Graphics.Color.White, mContent);
                    SplashSprite.Alpha = 0;
                    addSprite(SplashSprite);

                    AlphaAnimation alphaAnimation = new AlphaAnimation();
                    alphaAnimation.init(SplashSprite, 0);
                    alphaAnimation.addAlphas(startDelay, 1, float.PositiveInfinity);
                    alphaAnimation.addAlphas(0.5f, 1, 1);
                    alphaAnimation.addAlphas(splashScreens[i].mShowDuration, 1, float.PositiveInfinity);
                    // Earlier splashes end with a 0.5 s step toward alpha 0, so they disappear
                    // without a separate fade-out.
                    alphaAnimation.addAlphas(0.5f, 1, 0);
                    alphaAnimation.start();
                    mSplashAnimations.add(alphaAnimation);

                    UniformScaleAnimation scalingAnimation = new UniformScaleAnimation();
                    scalingAnimation.init(SplashSprite, splashScreens[i].mStartScale);
                    scalingAnimation.addScales(startDelay, 1, float.PositiveInfinity);
                    // The scale step spans the show duration plus 1 s, the same as the show step
                    // plus the two 0.5 s alpha steps around it.
                    scalingAnimation.addScales(splashScreens[i].mShowDuration + 1, 1, splashScreens[i].mEndScale);
                    scalingAnimation.start();
                    mSplashAnimations.add(scalingAnimation);
                }
                startDelay += splashScreens[i].mShowDuration + i * 0.5f;
            }

            // The highest draw order makes this component draw after every component with a lower
            // order.
            DrawOrder = int.MaxValue;
        }


        public override void Update(GameTime gameTime)
        {
            // The lock keeps the state changes made here consistent with those made by the loading
            // thread in startInitialization.
            lock (SYNC)
            {
                // Background.Update advances only mAnimations; the splash animations live in
                // mSplashAnimations and are advanced below.
                base.Update(gameTime);

                Microsoft.Xna.Framework.Input.KeyboardState keyboard = Microsoft.Xna.Framework.Input.Keyboard.GetState();

                // Escape exits the game only while waiting for the player; before that it only
                // brings up the still-loading message.
                if (mMainThreadAction == MainThreadAction.DETECT_PLAYER &&
                        keyboard.IsKeyDown(Keys.Escape))
                {
                    exitGameEarly();
                    return;
                }

                float elapsedSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

                // The timer fires a delegate that sets the next state; once expired it is dropped,
                // so it is updated no further.
                if (mDelayTimer != null)
                {
                    mDelayTimer.update(elapsedSeconds);
                    if (mDelayTimer.isExpired())
                    {
                        mDelayTimer = null;
                    }
                }

                mSplashAnimations.update(elapsedSeconds);

                // mShowTimeCounter is null from HIDE_SPLASH_SCREEN until the loading message
                // appears, and again after FINISH_LOADING, so it is checked before use.
                if (mShowTimeCounter != null)
                {
                    mShowTimeCounter.update(gameTime);
                }

                // Detect if user wants exit or force proceed
                if (mSplashAnimations.isRunning() && mStillLoadingMessage == null)
                {
                    // The message is created at most once, the first time Escape or the left
                    // button is down while splashes run; pressing does not shorten the splashes.
                    MouseState mouse = Microsoft.Xna.Framework.Input.Mouse.GetState();

                    if (keyboard.IsKeyDown(Keys.Escape) ||
                            mouse.LeftButton == ButtonState.Pressed)
                    {
                        mStillLoadingMessage = mMyGame.getResourceText("msg_stillLoading");
                        // Centres the text, drawn at 0.6 scale, on a frame 1280 pixels wide, with
                        // its bottom 10 pixels above 720; a string 400 pixels wide becomes 240,
                        // giving X = 640 − 120 = 520.
                        mStillLoadingMessagePos = mMyGame.StandardFont.Asset.MeasureString(mStillLoadingMessage) *
                                                    0.6f;
                        mStillLoadingMessagePos.X = 640f -
                                                    mStillLoadingMessagePos.X / 2;
                        mStillLoadingMessagePos.Y = 720f -
                                                    mStillLoadingMessagePos.Y - 10;
                    }
                }

                switch (mMainThreadAction)
                {
                    // Set by the loading thread after the subclass content has loaded; waits until
                    // mSplashAnimations reports nothing running, then fades out the last splash.
                    case MainThreadAction.HIDE_SPLASH_SCREEN:
                        {
                            if (!mSplashAnimations.isRunning())
                            {
                                mShowTimeCounter = null;

                                // Its end delegate, set in the constructor, shows the loading
                                // message and leads to FINISH_LOADING.
                                mLastSplashScreenFadeOut.start();

                                // NONE stops this case from starting the fade-out again on later
                                // frames.
                                mMainThreadAction = MainThreadAction.NONE;
                            }
                            break;
                        }

                    case MainThreadAction.FINISH_LOADING:
                        {
                            // Both conditions are needed: the game's content must be loaded by the
                            // worker thread, and even a fast load keeps the loading message up
                            // until mMinimumLoadGameDataMessage is reached.
                            if (mLoadComplete &&
                                    mShowTimeCounter.Elapsed >= mMinimumLoadGameDataMessage)
                            {
                                mShowTimeCounter = null;

                                // NONE keeps this case from firing again while the press-start
                                // delay runs.
                                mMainThreadAction = MainThreadAction.NONE;

                                TimerExpiredDelegate showMessageDelegate = delegate()
                                {
                                    mMainThreadAction = MainThreadAction.DETECT_PLAYER;
                                };

                                // Same millisecond delay pattern as the loading message; player
                                // input is watched only after the press-start message's delay has
                                // passed.
                                int delay = showPressStartToBeginMessage();
                                if (delay > 0)
                                {
                                    mDelayTimer = new GameTimer(delay / 1000f, showMessageDelegate);
                                }
                                else
                                {
                                    showMessageDelegate();
                                }
                            }
                            break;
                        }

                    case MainThreadAction.DETECT_PLAYER:
                        {
                            // mAssumePlayerDetectOnNextUpdate lets a subclass count the player as
                            // detected without any input.
                            detectPlayer(mAssumePlayerDetectOnNextUpdate, keyboard, GameBase.getMouse(), elapsedSeconds);
                            break;
                        }

                    case MainThreadAction.FADE_OUT:
                        {
                            // fadeOut is called every frame until it returns true. Disabling the
                            // component then stops further Update calls, and INIT_COMPLETE makes
                            // Draw paint nothing.
                            if (fadeOut(elapsedSeconds))
                            {
                                mMainThreadAction = MainThreadAction.INIT_COMPLETE;
                                Enabled = false;

                                initComplete();
                            }
                            break;
                        }
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            lock (SYNC)
            {
                // The state is read under the same lock as Update, so each frame draws one
                // consistent state.
                MainThreadAction action = mMainThreadAction;
                if (action != MainThreadAction.INIT_COMPLETE)
                {
                    // Clears with mColor and draws the visible splash sprites; the subclass layer
                    // is drawn on top of them.
                    base.Draw(gameTime);

                    drawForGameInit();

                    // The message shows only while splashes run, so it disappears once they stop
                    // even though the string is kept.
                    if (mSplashAnimations.isRunning() && mStillLoadingMessage != null)
                    {
                        // Display still loading message
                        mMyGame.mSpriteBatch.Begin();

                        mMyGame.mSpriteBatch.DrawString(mMyGame.StandardFont.Asset, mStillLoadingMessage,
                                                        mStillLoadingMessagePos, Microsoft.Xna.Framework.Graphics.Color.LightGray,
                                                        0, Microsoft.Xna.Framework.Vector2.Zero,
                                                        0.6f, SpriteEffects.None, 0);

                        mMyGame.mSpriteBatch.End();
                    }
                }
            }
        }

        /// <summary>
        /// Starts a worker thread that runs both content loads and moves the state forward; Update
        /// leaves the splash phase only after this thread sets HIDE_SPLASH_SCREEN.
        /// </summary>
        public void startInitialization()
        {
            mLoadingThread = new System.Threading.Thread(delegate()
            {
                loadContentAsync();

                lock (SYNC)
                {
                    // Splash hiding may begin while the game's own content is still loading;
                    // FINISH_LOADING later waits for mLoadComplete.
                    mMainThreadAction = MainThreadAction.HIDE_SPLASH_SCREEN;
                }
                // Runs outside the lock, so Update and Draw keep running during the long load.
                mMyGame.loadContentAsync();

                lock (SYNC)
                {
                    mLoadComplete = true;
                }

            });
            mLoadingThread.Start();
        }

        protected abstract void loadContentAsync();

        /// <summary>
        /// Releases the splash content manager and leaves mContent null, so nothing may load
        /// through it afterwards; overrides should call this version or the splash textures stay
        /// loaded.
        /// </summary>
        protected virtual void initComplete()
        {
            mContent.Unload();
            mContent.Dispose();
            mContent = null;
        }

        /// <summary>
        /// Returns the delay in milliseconds before player input is watched; the default of 0 moves
        /// to DETECT_PLAYER at once.
        /// </summary>
        protected virtual int showPressStartToBeginMessage() { return 0; }

        /// <summary>
        /// Stops the loading thread and leaves the game, waiting for a pending save when a save
        /// worker exists. Exceptions from each step are swallowed, so a failed abort still lets the
        /// exit run.
        /// </summary>
        protected virtual void exitGameEarly()
        {
            try
            {
                mLoadingThread.Abort();
            }
            catch { }

            try
            {
                if (mMyGame.SaveWorker != null)
                {
                    mMyGame.SaveWorker.exitGameAfterSaveComplete();
                }
                else
                {
                    mMyGame.Exit();
                }
            }
            catch { }
        }

        /// <summary>
        /// The checks short-circuit, so once one is true the later controls are not queried this
        /// frame. Detection plays the select cue when one was given and moves to FADE_OUT.
        /// </summary>
        protected virtual void detectPlayer(bool playerIsDetected, KeyboardState keyboard, MouseState mouse, float elapsedSeconds)
        {
            // Only check for a few keypresses
            if (playerIsDetected ||
                    mLeftMouseButton.isTriggered(mouse, elapsedSeconds) ||
                    mRightMouseButton.isTriggered(mouse, elapsedSeconds) ||
                    mEnterKey.isTriggered(keyboard, elapsedSeconds)) 
            {
                if (mSelectCue != null)
                {
                    mMyGame.SoundBank.PlayCue(mSelectCue);
                }

                mMainThreadAction = MainThreadAction.FADE_OUT;
            }
        }

        /// <summary>
        /// Called each frame in FADE_OUT with the frame time; returning true ends initialization,
        /// and the default ends it on the first call.
        /// </summary>
        protected virtual bool fadeOut(float elapsedSeconds) { return true; }

        protected abstract void drawForGameInit();
        /// <summary>
        /// Returns the delay in milliseconds before FINISH_LOADING begins.
        /// </summary>
        protected abstract int showLoadingGameDataMessage();

        private const int MINIMUM_MESSAGE_SHOW_TIME = 1000; // one second

        protected const float FADE_IN_FADE_OUT_DURATION = 0.5f;

        protected Microsoft.Xna.Framework.Content.ContentManager mContent;
        private string mSelectCue;
        private string mChangeCue;

        private System.Threading.Thread mLoadingThread;
        private bool mLoadComplete = false;

        private string mStillLoadingMessage;
        private Vector2 mStillLoadingMessagePos;

        private GameTimer mDelayTimer;

        private TimeCounter mShowTimeCounter;

        private GameLib.Animation.AnimationContainer mSplashAnimations;

        private GameLib.Animation.Predef.AlphaFadeOut mLastSplashScreenFadeOut;

        protected bool mAssumePlayerDetectOnNextUpdate = false;

        protected GameLib.Input.MouseButtonControl mLeftMouseButton =
            GameLib.Input.MouseButtonControl.getControl(GameLib.Input.MouseButtonControl.Bt.LEFT);
        protected GameLib.Input.MouseButtonControl mRightMouseButton =
            GameLib.Input.MouseButtonControl.getControl(GameLib.Input.MouseButtonControl.Bt.RIGHT);
        protected GameLib.Input.KeyControl mEnterKey = GameLib.Input.KeyControl.getControl(Keys.Enter);
        /// <summary>
        /// Compared with mShowTimeCounter.Elapsed in FINISH_LOADING; subclasses may change it.
        /// </summary>
        protected int mMinimumLoadGameDataMessage = MINIMUM_MESSAGE_SHOW_TIME;

        protected MainThreadAction mMainThreadAction = MainThreadAction.NONE;
        /// <summary>
        /// Guards the state shared with the loading thread; it is a separate object from the
        /// Background lock of the same name.
        /// </summary>
        private object SYNC = new object();
    }
}
