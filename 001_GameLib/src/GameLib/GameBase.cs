/*
 * Hosts a game drawn on a fixed 1280x720 logical screen over a back buffer of any size, and
 * manages audio, pausing and a group of standard components. Initialize picks a layout from the
 * real back-buffer size: drawn directly, centred inside black bars, or drawn off-screen and scaled
 * into the back buffer. Draw, the viewport backup methods and the static mouse helpers all follow
 * that choice. The first LoadContent sets up one-time state and starts the game-init component.
 * loadContentAsync then loads audio and registers standard components that can be disabled, hidden
 * or reset together.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

using GameLib.IO;
using GameLib.UI;
using GameLib.SafeAsset;

namespace GameLib {
    public abstract class GameBase : Game, System.Windows.Forms.IWin32Window {
        public const int SCREEN_WIDTH = 1280;
        public const int SCREEN_HEIGHT = 720;
        public const int SCREEN_CENTER_X = SCREEN_WIDTH / 2;
        public const int SCREEN_CENTER_Y = SCREEN_HEIGHT / 2;
        /// <summary>
        /// 1280 / 720 gives about 1.778; used for the projection aspect and for fitting the game
        /// into a smaller back buffer.
        /// </summary>
        public const float SCREEN_RATIO = (float) SCREEN_WIDTH / SCREEN_HEIGHT;

        // Resource handling
        private string mDefaultFontName;
        private string mAudioEngineName;
        private string mWaveBankName;
        private string mSoundBankName;
        private WaveBank mWaveBank;

        /// <summary>
        /// FIT means the back buffer is exactly 1280x720. SCREEN_LARGER means it is at least that
        /// in both dimensions. SCREEN_SMALLER means it is smaller in at least one dimension.
        /// </summary>
        private enum ScreenRelation { SCREEN_SMALLER, FIT, SCREEN_LARGER }

        /// <summary>
        /// Starts true, so isPaused reports true until the first Update that runs with the window
        /// active.
        /// </summary>
        protected bool mPausedBySystem = true;
        private int mGameUpdateOrder;
        /// <summary>
        /// Set by unpauseGameAfterAllButtonsReleased; Update clears it once no key or mouse button
        /// is held.
        /// </summary>
        private bool mUnpauseGameAfterAllButtonsReleased;
        private ScreenRelation mScreenRelation;
        private Viewport mFullScreenViewport;
        private Viewport mGameViewport;
        private Viewport mLetterboxViewport1;
        private Viewport mLetterboxViewport2;
        /// <summary>
        /// True when the back buffer is larger in both dimensions, so Draw clears the whole screen
        /// instead of two bands.
        /// </summary>
        private bool mHasFullBlackFrame;

        /// <summary>
        /// Only created in SCREEN_SMALLER, where the whole game is drawn into this 1280x720 target.
        /// </summary>
        private RenderTarget2D mGameRenderTarget;
        private Rectangle mGameRenderTargetRect;
        /// <summary>
        /// Largest allowed cursor position in window pixels; Update clamps the mouse to 0..this.
        /// </summary>
        private Point mMaxMousePos;
        private ResolveTexture2D mViewportBackup;

        /// <summary>
        /// The Original fields stay fixed for resetStandardComponents. mEnabled and mVisible hold
        /// the values to restore when standard components are enabled or shown again.
        /// </summary>
        private class ComponentState {
            public bool mOriginallyEnabled;
            public bool mOriginallyVisible;
            public bool mEnabled;
            public bool mVisible;
            public ComponentState(bool enabled, bool visible) {
                mEnabled = enabled;
                mVisible = visible;
                mOriginallyEnabled = enabled;
                mOriginallyVisible = visible;
            }
        }

        protected Vector3 mCameraPos;
        protected bool mPaused;
        protected bool mLoadContentWasCalledBefore;
        protected bool mDeactivated;
        public IntPtr mWindowHandle;
        protected GraphicsDeviceManager mGraphicsDeviceManager;
        protected SaveWorker mSaveWorker;
        /// <summary>
        /// Filled in DeviceResetting and emptied in DeviceReset, so only components that were
        /// visible before the reset are shown again.
        /// </summary>
        private List<DrawableGameComponent> mComponentsHiddenDuringDeviceReset = new List<DrawableGameComponent>();
        protected Vector3 mLookAt;
        protected Matrix mView;
        protected BoundingFrustum mBoundingFrustum;
        protected DialogContainer mDialogs;
        protected AudioEngine mAudioEngine;
        protected SoundBank mSoundBank;
        protected Matrix mProjection;
        public SpriteBatch mSpriteBatch;
        protected SafeSpriteFont mStandardFont;
        /// <summary>
        /// Created in the first LoadContent, so registerStandardComponent must not run before it.
        /// </summary>
        private Dictionary<GameComponent, ComponentState> mStandardComponents;
        /// <summary>
        /// While false, standardComponentEnabledStateChanged undoes outside changes to a standard
        /// component's Enabled flag.
        /// </summary>
        private bool mStandardComponentsEnabled = true;
        protected GameInitComponent mGameInitComponent;

        public GameBase(int gameUpdateOrder, string defaultFontName, string audioEngineName, string waveBankName, string soundBankName, int screenWidth, int screenHeight, bool fullScreen) {
            // The returned size becomes the preferred back-buffer size; Initialize later compares
            // the actual back buffer with 1280x720.
            Point pp = Util.determineOptimalScreenSize(screenWidth, screenHeight, fullScreen);
            mGraphicsDeviceManager = new GraphicsDeviceManager(this);
            mGraphicsDeviceManager.PreferMultiSampling = true;
            mGraphicsDeviceManager.PreferredBackBufferWidth = pp.X;
            mGraphicsDeviceManager.PreferredBackBufferHeight = pp.Y;
            mGraphicsDeviceManager.IsFullScreen = fullScreen;
            mGameUpdateOrder = gameUpdateOrder;

            mDefaultFontName = defaultFontName;
            mAudioEngineName = audioEngineName;
            mWaveBankName = waveBankName;
            mSoundBankName = soundBankName;

            SafeAssetBase<Texture2D>.init(this);
            SafeAssetBase<SpriteFont>.init(this);
            SafeAssetBase<Effect>.init(this);
        }

        protected override void Initialize() {
            mWindowHandle = Window.Handle;
            Content.RootDirectory = "Content";
            // Standard alpha blending: result = source * sourceAlpha + destination * (1 -
            // sourceAlpha).
            GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
            GraphicsDevice.RenderState.BlendFunction = BlendFunction.Add;
            GraphicsDevice.RenderState.AlphaBlendEnable = true;

            GraphicsDevice.DeviceReset += new EventHandler(DeviceReset);
            GraphicsDevice.DeviceResetting += new EventHandler(DeviceResetting);

            PresentationParameters pp = GraphicsDevice.PresentationParameters;
            // Layout choice. A 1920x1080 buffer is SCREEN_LARGER with the game viewport at (320,
            // 180). A 1024x768 buffer is SCREEN_SMALLER.
            if (pp.BackBufferWidth == SCREEN_WIDTH && pp.BackBufferHeight == SCREEN_HEIGHT) {
                mScreenRelation = ScreenRelation.FIT;
                sMouseToScreenScale = 1f;
                mMaxMousePos = new Point(SCREEN_WIDTH - 1, SCREEN_HEIGHT - 1);
            } else if (pp.BackBufferWidth >= SCREEN_WIDTH && pp.BackBufferHeight >= SCREEN_HEIGHT) {
                mScreenRelation = ScreenRelation.SCREEN_LARGER;
                sMouseToScreenScale = 1f;
                mMaxMousePos = new Point(SCREEN_WIDTH - 1, SCREEN_HEIGHT - 1);
                mFullScreenViewport = new Viewport();
                mFullScreenViewport.X = 0;
                mFullScreenViewport.Y = 0;
                mFullScreenViewport.Width = pp.BackBufferWidth;
                mFullScreenViewport.Height = pp.BackBufferHeight;
                mFullScreenViewport.MinDepth = 0f;
                mFullScreenViewport.MaxDepth = 1f;
                mGameViewport = new Viewport();
                mGameViewport.X = (pp.BackBufferWidth - SCREEN_WIDTH) / 2;
                mGameViewport.Y = (pp.BackBufferHeight - SCREEN_HEIGHT) / 2;
                mGameViewport.Width = SCREEN_WIDTH;
                mGameViewport.Height = SCREEN_HEIGHT;
                mGameViewport.MinDepth = 0f;
                mGameViewport.MaxDepth = 1f;
                // Example for 1280x1024: equal widths, so there are bands at top and bottom of
                // (1024 - 720) / 2 = 152 rows each. The lower band starts at 1024 - 152 = 872.
                if (SCREEN_WIDTH == pp.BackBufferWidth) {
                    mHasFullBlackFrame = false;
                    mLetterboxViewport1 = new Viewport();
                    mLetterboxViewport1.X = 0;
                    mLetterboxViewport1.Y = 0;
                    mLetterboxViewport1.Width = pp.BackBufferWidth;
                    mLetterboxViewport1.Height = (pp.BackBufferHeight - SCREEN_HEIGHT) / 2;
                    mLetterboxViewport1.MinDepth = 0f;
                    mLetterboxViewport1.MaxDepth = 1f;
                    mLetterboxViewport2 = new Viewport();
                    mLetterboxViewport2.X = 0;
                    mLetterboxViewport2.Y = pp.BackBufferHeight - (pp.BackBufferHeight - SCREEN_HEIGHT) / 2;
                    mLetterboxViewport2.Width = pp.BackBufferWidth;
                    mLetterboxViewport2.Height = (pp.BackBufferHeight - SCREEN_HEIGHT) / 2;
                    mLetterboxViewport2.MinDepth = 0f;
                    mLetterboxViewport2.MaxDepth = 1f;
                } else if (SCREEN_HEIGHT == pp.BackBufferHeight) {
                    mHasFullBlackFrame = false;
                    mLetterboxViewport1 = new Viewport();
                    mLetterboxViewport1.X = 0;
                    mLetterboxViewport1.Y = 0;
                    mLetterboxViewport1.Width = (pp.BackBufferWidth - SCREEN_WIDTH) / 2;
                    mLetterboxViewport1.Height = pp.BackBufferHeight;
                    mLetterboxViewport1.MinDepth = 0f;
                    mLetterboxViewport1.MaxDepth = 1f;
                    mLetterboxViewport2 = new Viewport();
                    mLetterboxViewport2.X = pp.BackBufferWidth - (pp.BackBufferWidth - SCREEN_WIDTH) / 2;
                    mLetterboxViewport2.Y = 0;
                    mLetterboxViewport2.Width = (pp.BackBufferWidth - SCREEN_WIDTH) / 2;
                    mLetterboxViewport2.Height = pp.BackBufferHeight;
                    mLetterboxViewport2.MinDepth = 0f;
                    mLetterboxViewport2.MaxDepth = 1f;
                } else {
                    mHasFullBlackFrame = true;
                }
            } else {
                mScreenRelation = ScreenRelation.SCREEN_SMALLER;
                mGameRenderTarget = new RenderTarget2D(GraphicsDevice, SCREEN_WIDTH, SCREEN_HEIGHT, 1, pp.BackBufferFormat, pp.MultiSampleType, pp.MultiSampleQuality);
                int screenWidth = pp.BackBufferWidth;
                // Fits the largest 16:9 rectangle into the buffer. For 1024x768: height =
                // (int)(1024 / 1.778 + .5) = 576. That fits within 768, so the rectangle is (0,
                // 96, 1024, 576), the mouse scale is 1280 / 1024 = 1.25, and the mouse limit is
                // (1023, 575).
                int screenHeight = (int) (screenWidth / SCREEN_RATIO + .5f);
                // If the width-derived height is too tall, it derives the width from the full
                // height instead.
                if (screenHeight > pp.BackBufferHeight) {
                    screenHeight = pp.BackBufferHeight;
                    screenWidth = (int)(screenHeight * SCREEN_RATIO + .5f);
                }
                mGameRenderTargetRect = new Rectangle((pp.BackBufferWidth - screenWidth) / 2, (pp.BackBufferHeight - screenHeight) / 2, screenWidth, screenHeight);
                sMouseToScreenScale = ((float)SCREEN_WIDTH) / screenWidth;
                mMaxMousePos = new Point(screenWidth - 1, screenHeight - 1);
            }

            // Runs LoadContent, which sets up components before the cursor is centred in the
            // allowed mouse area.
            base.Initialize();

            Mouse.SetPosition(mMaxMousePos.X / 2, mMaxMousePos.Y / 2);
        }

        protected override void LoadContent() {
            // LoadContent can run more than once; the old sprite batch is disposed before it is
            // replaced.
            if (mSpriteBatch != null) {
                mSpriteBatch.Dispose();
            }
            mSpriteBatch = new SpriteBatch(GraphicsDevice);
            mStandardFont = SafeSpriteFont.get(mDefaultFontName, Content);
            mStandardFont.Asset.DefaultCharacter = '?';

            // Later calls only recreate the sprite batch and font. Projection, save worker, the
            // standard-component table and the init component are created only once.
            if (!mLoadContentWasCalledBefore) {
                // 45-degree vertical field of view, 16:9 aspect, near plane 1 and far plane 1000.
                mProjection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), SCREEN_RATIO, 1.0f, 1000.0f);
                mSaveWorker = new SaveWorker(this);

                mStandardComponents = new Dictionary<GameComponent, ComponentState>();

                mGameInitComponent = createGameInitComponent();
                mGameInitComponent.startInitialization();
            }

            mLoadContentWasCalledBefore = true;
        }

        public void DeviceReset(Object obj, EventArgs args) {
            foreach (DrawableGameComponent comp in mComponentsHiddenDuringDeviceReset) {
                comp.Visible = true;
            }
            mComponentsHiddenDuringDeviceReset.Clear();
        }

        public void DeviceResetting(Object obj, EventArgs args) {
            // Hides each visible drawable component while the device resets and records it, so
            // DeviceReset can show exactly those again.
            foreach (GameComponent comp in Components) {
                if (comp is DrawableGameComponent && ((DrawableGameComponent)comp).Visible) {
                    ((DrawableGameComponent)comp).Visible = false;
                    mComponentsHiddenDuringDeviceReset.Add((DrawableGameComponent)comp);
                }
            }
        }

        /// <summary>
        /// Records the component's current Enabled and Visible values as both original and stored
        /// state, then adds it disabled and hidden. It stays that way until
        /// setStandardComponentsEnabled(true) or setStandardComponentsVisible(true) is called.
        /// Registering the same component twice throws, because Dictionary.Add rejects a duplicate
        /// key.
        /// </summary>
        public void registerStandardComponent(GameComponent component) {
            if (component is DrawableGameComponent) {
                mStandardComponents.Add(component, new ComponentState(component.Enabled, ((DrawableGameComponent)component).Visible));
                ((DrawableGameComponent)component).Visible = false;
            } else {
                mStandardComponents.Add(component, new ComponentState(component.Enabled, false));
            }
            component.Enabled = false;
            component.EnabledChanged += new EventHandler(standardComponentEnabledStateChanged);
            Components.Add(component);
        }

        /// <summary>
        /// While standard components are disabled, any outside change to Enabled is stored as the
        /// value to restore and then reversed. The handler is unhooked during the reversal so it
        /// does not trigger itself.
        /// </summary>
        public void standardComponentEnabledStateChanged(Object sender, EventArgs args) {
            if (!mStandardComponentsEnabled) {
                GameComponent comp = (GameComponent)sender;
                mStandardComponents[comp].mEnabled = comp.Enabled;
                comp.EnabledChanged -= standardComponentEnabledStateChanged;
                comp.Enabled = !comp.Enabled;
                comp.EnabledChanged += standardComponentEnabledStateChanged;
            }
        }

        public void setStandardComponentsEnabled(bool enabled) {
            // Set to true first so that the Enabled changes made in the loops below are not
            // reversed by standardComponentEnabledStateChanged.
            mStandardComponentsEnabled = true;
            if (enabled) {
                foreach (GameComponent comp in Components) {
                    if (mStandardComponents.ContainsKey(comp)) {
                        comp.Enabled = mStandardComponents[comp].mEnabled;
                    }
                }
            } else {
                // Stores each component's current Enabled value before disabling it. Calling this
                // twice in a row stores false, so a later enable leaves those components disabled.
                foreach (GameComponent comp in Components) {
                    if (mStandardComponents.ContainsKey(comp)) {
                        mStandardComponents[comp].mEnabled = comp.Enabled;
                        comp.Enabled = false;
                    }
                }
            }
            mStandardComponentsEnabled = enabled;
        }

        public void setStandardComponentsVisible(bool visible) {
            if (visible) {
                foreach (GameComponent comp in Components) {
                    if (comp is DrawableGameComponent && mStandardComponents.ContainsKey(comp)) {
                        ((DrawableGameComponent)comp).Visible = mStandardComponents[comp].mVisible;
                    }
                }
            } else {
                // Stores the current Visible value before hiding. A second hide in a row stores
                // false, so a later show leaves those components hidden.
                foreach (GameComponent comp in Components) {
                    if (comp is DrawableGameComponent && mStandardComponents.ContainsKey(comp)) {
                        mStandardComponents[comp].mVisible = ((DrawableGameComponent)comp).Visible;
                        ((DrawableGameComponent)comp).Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Restores the stored state to the registered originals but leaves every standard
        /// component disabled and hidden. The set methods must be called with true to apply it. The
        /// flag is set first so that disabling here is not reversed.
        /// </summary>
        public void resetStandardComponents() {
            mStandardComponentsEnabled = true;
            foreach (GameComponent comp in Components) {
                if (mStandardComponents.ContainsKey(comp)) {
                    ComponentState state = mStandardComponents[comp];
                    state.mEnabled = state.mOriginallyEnabled;
                    comp.Enabled = false;
                    if (comp is DrawableGameComponent) {
                        state.mVisible = state.mOriginallyVisible;
                        ((DrawableGameComponent)comp).Visible = false;
                    }
                }
            }
        }

        public virtual void loadContentAsync() {
            // An empty engine name skips audio, leaving mAudioEngine null; Update and the pause
            // paths check for this. A null name throws here.
            if (mAudioEngineName.Length > 0) {
                mAudioEngine = new AudioEngine("Content/Audio/" + mAudioEngineName + ".xgs");
                mWaveBank = new WaveBank(mAudioEngine, "Content/Audio/" + mWaveBankName + ".xwb");
                mSoundBank = new SoundBank(mAudioEngine, "Content/Audio/" + mSoundBankName + ".xsb");
            }

            mDialogs = new DialogContainer(getCursorTextureName(), getCursorSourceRect(), getCursorOrigin(), this);
            // Both components are registered disabled and hidden, so they take no part in Update
            // or Draw until standard components are enabled and shown.
            registerStandardComponent(mDialogs);

            registerStandardComponent(new GameAsComponentWrapper(mGameUpdateOrder, this));
        }

        protected override void Update(GameTime gameTime) {
            if (mAudioEngine != null) {
                mAudioEngine.Update();
            }
            // IsDeactivated lets the game treat itself as inactive even while its window has
            // focus.
            if (IsActive && !mDeactivated) {
                MouseState mouse = Mouse.GetState();
                int mouseX = mouse.X;
                int mouseY = mouse.Y;
                // Keeps the cursor inside the game area and writes the clamped position back. For
                // example, with a limit of (1279, 719), a cursor at (-5, 800) is moved to (0,
                // 719).
                if (mouseX < 0 || mouseX > mMaxMousePos.X || mouseY < 0 || mouseY > mMaxMousePos.Y) {
                    mouseX = Math.Max(0, Math.Min(mMaxMousePos.X, mouse.X));
                    mouseY = Math.Max(0, Math.Min(mMaxMousePos.Y, mouse.Y));
                    Mouse.SetPosition(mouseX, mouseY);
                }

                // First active frame after a system pause; this also runs once at startup because
                // mPausedBySystem starts true.
                if (mPausedBySystem) {
                    mPausedBySystem = false;
                    if (mAudioEngine != null) {
                        AudioCategory cat = mAudioEngine.GetCategory("Default");
                        cat.Resume();
                        cat = mAudioEngine.GetCategory("Music");
                        cat.Resume();
                    }
                }

                // Needs mGameInitComponent, so Update must not run before the first LoadContent.
                // Unpausing waits until no key and neither left nor right mouse button is held.
                if (!mGameInitComponent.Enabled && mPaused && mUnpauseGameAfterAllButtonsReleased) {
                    KeyboardState ks = Keyboard.GetState();
                    if (ks.GetPressedKeys().Length == 0 && mouse.LeftButton == ButtonState.Released && mouse.RightButton == ButtonState.Released) {
                        mUnpauseGameAfterAllButtonsReleased = false;
                        unpauseGame();
                    }
                }
            } else {
                updateWhilePausedBySystem(gameTime);
            }
            // Components still update while the window is inactive.
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime) {
            switch (mScreenRelation) {
                case ScreenRelation.SCREEN_LARGER:
                    // The game viewport stays set after Draw, which restoreFullViewport and
                    // updateWhilePausedBySystem depend on.
                    if (mHasFullBlackFrame) {
                        GraphicsDevice.Viewport = mFullScreenViewport;
                        GraphicsDevice.Clear(Color.Black);
                    } else {
                        GraphicsDevice.Viewport = mLetterboxViewport1;
                        GraphicsDevice.Clear(Color.Black);
                        GraphicsDevice.Viewport = mLetterboxViewport2;
                        GraphicsDevice.Clear(Color.Black);
                    }
                    GraphicsDevice.Viewport = mGameViewport;
                    base.Draw(gameTime);
                    break;
                case ScreenRelation.SCREEN_SMALLER: {
                        // The back buffer's depth-stencil buffer is smaller than the 1280x720
                        // target in at least one dimension. It is therefore detached for the
                        // off-screen pass and reattached before drawing to the back buffer.
                        DepthStencilBuffer origDepthstencilBuffer = GraphicsDevice.DepthStencilBuffer;
                        GraphicsDevice.SetRenderTarget(0, mGameRenderTarget);
                        GraphicsDevice.DepthStencilBuffer = null;
                        base.Draw(gameTime);
                        GraphicsDevice.SetRenderTarget(0, null);
                        GraphicsDevice.DepthStencilBuffer = origDepthstencilBuffer;
                        GraphicsDevice.Clear(Color.Black);
                        mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
                        // Scales the 1280x720 image into the fitted rectangle; the cleared black
                        // remains as bars around it.
                        mSpriteBatch.Draw(mGameRenderTarget.GetTexture(), mGameRenderTargetRect, Color.White);
                        mSpriteBatch.End();
                        break;
                    }
                default:
                    base.Draw(gameTime);
                    break;
            }
        }

        /// <summary>
        /// Sends drawing back to wherever the game normally draws: the off-screen target in
        /// SCREEN_SMALLER, otherwise the back buffer.
        /// </summary>
        public void restoreOriginalBackbufferRenderTarget() {
            if (mScreenRelation == ScreenRelation.SCREEN_SMALLER) {
                GraphicsDevice.SetRenderTarget(0, mGameRenderTarget);
            } else {
                GraphicsDevice.SetRenderTarget(0, null);
            }
        }

        /// <summary>
        /// Must be called before backupFullViewport in the FIT and SCREEN_LARGER layouts, which
        /// read mViewportBackup.
        /// </summary>
        public void initFullViewportBackup() {
            if (mScreenRelation != ScreenRelation.SCREEN_SMALLER) {
                mViewportBackup = new ResolveTexture2D(GraphicsDevice, GraphicsDevice.PresentationParameters.BackBufferWidth, GraphicsDevice.PresentationParameters.BackBufferHeight, 1, SurfaceFormat.Color);
            }
        }

        public Texture2D backupFullViewport() {
            // Ends drawing into the off-screen target and returns its texture. Later drawing goes
            // to the back buffer until restoreOriginalBackbufferRenderTarget is called.
            if (mScreenRelation == ScreenRelation.SCREEN_SMALLER) {
                GraphicsDevice.SetRenderTarget(0, null);
                return mGameRenderTarget.GetTexture();
            } else {
                // Copies the full back buffer, including any black bars, into the texture
                // allocated by initFullViewportBackup.
                GraphicsDevice.ResolveBackBuffer(mViewportBackup);
                return mViewportBackup;
            }
        }

        public void restoreFullViewport(Texture2D backup) {
            // The backup covers the whole back buffer, so in SCREEN_LARGER it is drawn through the
            // full viewport. The game viewport is set again afterwards.
            if (mScreenRelation == ScreenRelation.SCREEN_LARGER) {
                GraphicsDevice.Viewport = mFullScreenViewport;
            }
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            mSpriteBatch.Draw(backup, Vector2.Zero, Color.White);
            mSpriteBatch.End();
            if (mScreenRelation == ScreenRelation.SCREEN_LARGER) {
                GraphicsDevice.Viewport = mGameViewport;
            }
        }

        private void updateWhilePausedBySystem(GameTime gameTime) {
            // Acts only on the transition into a system pause: audio categories are paused once,
            // not every frame.
            if (!mPausedBySystem) {
                mPausedBySystem = true;
                if (mAudioEngine != null) {
                    AudioCategory cat = mAudioEngine.GetCategory("Default");
                    cat.Pause();
                    cat = mAudioEngine.GetCategory("Music");
                    cat.Pause();
                }
                if (mScreenRelation == ScreenRelation.SCREEN_LARGER) {
                    GraphicsDevice.Viewport = mFullScreenViewport;
                }
            }
        }

        public bool isPaused() {
            // True while the game paused itself or the window is inactive or deactivated.
            return mPaused || mPausedBySystem;
        }

        public virtual void pauseGame() {
            this.mPaused = true;
        }

        public virtual void unpauseGame() {
            this.mPaused = false;
        }

        public void unpauseGameAfterAllButtonsReleased() {
            this.mUnpauseGameAfterAllButtonsReleased = true;
        }

        public virtual void cleanupAfterCrash() {
            if (mSaveWorker != null) {
                // Any exception from aborting is caught, so cleanup after a crash does not throw
                // again from here.
                try {
                    mSaveWorker.abortImmediately();
                } catch (Exception) {
                    
                }
            }
        }

        public bool IsDeactivated {
            get {
                return mDeactivated;
            }
            set {
                mDeactivated = value;
            }
        }

        /// <summary>
        /// Implements IWin32Window; zero until Initialize stores the window handle.
        /// </summary>
        public IntPtr Handle {
            get {
                return mWindowHandle;
            }
        }

        public GraphicsDeviceManager GraphicsDeviceManager {
            get {
                return mGraphicsDeviceManager;
            }
        }

        public SaveWorker SaveWorker {
            get {
                return mSaveWorker;
            }
        }

        public Vector3 LookAt {
            get {
                return mLookAt;
            }
        }

        public Matrix View {
            get {
                return mView;
            }
        }

        public BoundingFrustum BoundingFrustum {
            get {
                return mBoundingFrustum;
            }
        }

        public DialogContainer Dialogs {
            get {
                return mDialogs;
            }
        }

        public AudioEngine AudioEngine {
            get {
                return mAudioEngine;
            }
        }

        public SoundBank SoundBank {
            get {
                return mSoundBank;
            }
        }

        public Matrix Projection {
            get {
                return mProjection;
            }
        }

        public SpriteBatch SpriteBatch {
            get {
                return this.mSpriteBatch;
            }
        }

        public SafeSpriteFont StandardFont {
            get {
                return mStandardFont;
            }
        }

        public GameInitComponent GameInitComponent {
            get {
                return mGameInitComponent;
            }
        }

        public abstract string GameName { get; }

        public abstract string getResourceText(string key);
        /// <summary>
        /// Called once, in the first LoadContent, and the result is started immediately.
        /// </summary>
        protected abstract GameInitComponent createGameInitComponent();

        /// <summary>
        /// The three cursor members are read in loadContentAsync to build the dialog container.
        /// </summary>
        protected abstract string getCursorTextureName();
        protected abstract Rectangle? getCursorSourceRect();
        protected abstract Vector2 getCursorOrigin();

        //####################################################
        // static utility functions
        //####################################################
        private static float sMouseToScreenScale;

        // this is the CRC used in ZIP files
        public static readonly uint[] FLINT = new uint[256];
        /// <summary>
        /// Fills the table once before the type is first used. For each byte value it shifts right
        /// eight times, XORing in the constant whenever the bit shifted out was set.
        /// </summary>
        static GameBase() {
            for (uint i = 0; i < 256; i++) {
                uint c = i;
                for (int j = 0; j < 8; j++) {
                    if ((c & 0x01) > 0) {
                        c = (0xedb88320 ^ (c >> 1));
                    } else {
                        c = (c >> 1);
                    }
                }
                FLINT[i] = c;
            }
        }

        public static readonly Vector2 SCREEN_SIZE = new Vector2(SCREEN_WIDTH, SCREEN_HEIGHT);
        public static readonly Vector2 SCREEN_CENTER = new Vector2(SCREEN_CENTER_X, SCREEN_CENTER_Y);
        public static readonly Vector3 SCREEN_CENTER_V3 = new Vector3(SCREEN_CENTER_X, SCREEN_CENTER_Y, 0f);
        public static readonly Rectangle SCREEN_AREA = new Rectangle(0, 0, SCREEN_WIDTH, SCREEN_HEIGHT);

        /// <summary>
        /// Converts window mouse coordinates to 1280x720 game coordinates when the game is drawn
        /// scaled down. For example, with scale 1.25, a cursor at (512, 288) becomes (640, 360). No
        /// offset for the centred rectangle is subtracted.
        /// </summary>
        public static MouseState getMouse() {
            MouseState baseMouse = Mouse.GetState();
            if (sMouseToScreenScale > 1f) {
                return new MouseState((int)Math.Round(baseMouse.X * sMouseToScreenScale),
                    (int)Math.Round(baseMouse.Y * sMouseToScreenScale),
                    baseMouse.ScrollWheelValue,
                    baseMouse.LeftButton,
                    baseMouse.MiddleButton,
                    baseMouse.RightButton,
                    baseMouse.XButton1,
                    baseMouse.XButton2);
            } else {
                return baseMouse;
            }
        }

        /// <summary>
        /// Inverse of getMouse: game coordinates are divided by the scale. For example, with scale
        /// 1.25, (640, 360) moves the cursor to (512, 288).
        /// </summary>
        public static void setMousePosition(int x, int y) {
            Mouse.SetPosition((int)Math.Round(x / sMouseToScreenScale), (int)Math.Round(y / sMouseToScreenScale));
        }
    }
}
