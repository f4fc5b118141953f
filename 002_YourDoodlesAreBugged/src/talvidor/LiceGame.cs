/*
 * Runs the game: it loads shared textures, creates the doodle, studio, palette, level-select and
 * notifier components, then the save, score and table-of-contents data, and applies the stored
 * volumes. switchPhase moves between phases by tearing down the old phase, storing the new one,
 * then starting it with the previous phase as context. After a repeat LoadContent, Draw spends two
 * frames first showing a notice and then rebuilding device-bound textures. Resource texts follow a
 * culture chosen from the saved language and the culture captured at construction.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using GameLib;
using System.Runtime.InteropServices;
using GameLib.Input;
using talvidor.UI;
using System.Globalization;
using talvidor.Studio;
using talvidor.Properties;
using GameLib.IO;

namespace talvidor
{
    public class LiceGame : GameLib.GameBase
    {
        /// <summary>
        /// A single generator held in a static field and shared by all code that uses it.
        /// </summary>
        public static System.Random sRandom = new System.Random();
        public static readonly Color TEXT_COLOR = Color.Black;
        public static readonly Color EMPHASIS_COLOR = new Color(255, 72, 1);
        public static readonly Vector3 ORIGINAL_CAMERA_POS = new Vector3(0.0f, 6.0f, 15.0f);
        public static readonly Vector3 ORIGINAL_LOOKAT = new Vector3(0.0f, 6.0f, 0.0f);

        /// <summary>
        /// Changed only by switchPhase, which needs the old value still in place while leavePhase
        /// runs.
        /// </summary>
        private Phase mPhase;

        private Doodle mDoodle;
        private Palette mPalette;
        private DoodleStudio mStudio;
        private LevelSelect mLevelSelect;
        private SoundManager mSoundManager;
        private SaveGame mSaveGame;
        private LocalSaveData mLocalSaveData;
        private DoodleTOC mDoodleTOC;
        private AchievementNotifier mAchievementNotifier;
        private TopScore.LiceGameTopScoreListContainer mTopScores;
        private KeyboardFilter mKeyboardFilter;
        private LanguageSave mLanguageSave;
        /// <summary>
        /// Null until exitGame runs; Update advances it every frame once it is set.
        /// </summary>
        private GameTimer mExitTimer;

        /// <summary>
        /// Captured once in the constructor so setLanguage can compare against the user's own
        /// culture and restore it.
        /// </summary>
        private CultureInfo mOriCulture;

        /// <summary>
        /// 0: Content should not be reloaded
        /// 1: Perform reload of some data and display a message
        /// 2: Do the actual reload
        /// </summary>
        private int mReloadContentAfterDeviceResetIndex;

        #region SteamWorks Methods

        /// <summary>
        /// Native entry point in the SteamWrapper library; Update calls it at the start of every
        /// frame.
        /// </summary>
        [DllImport("SteamWrapper", EntryPoint = "steam_runCallbacks")]
        public static extern void steam_runCallbacks();

        #endregion //!SteamWorks Methods

        /// <summary>
        /// A 2048x2048 colour target created in loadContentAsync and created again in LoadContent
        /// whenever a reload is pending.
        /// </summary>
        public static Microsoft.Xna.Framework.Graphics.RenderTarget2D sRenderTarget;

        public override string GameName { get { return Resources.gameName; } }
        public Phase Phase { get { return mPhase; } }
        public Doodle Doodle { get { return mDoodle; } }
        public Palette Palette { get { return mPalette; } }
        public DoodleStudio Studio { get { return mStudio; } }
        public LevelSelect LevelSelect { get { return mLevelSelect; } }
        public SoundManager SoundManager { get { return mSoundManager; } }
        public SaveGame SaveGame { get { return mSaveGame; } }
        public LocalSaveData LocalSaveData { get { return mLocalSaveData; } }
        public DoodleTOC DoodleTOC { get { return mDoodleTOC; } }
        public AchievementNotifier AchievementNotifier { get { return mAchievementNotifier; } }
        public TopScore.LiceGameTopScoreListContainer TopScores { get { return mTopScores; } }
        public KeyboardFilter KeyboardFilter { get { return mKeyboardFilter; } }
        public talvidor.UI.Language Language { get { return mLanguageSave.Language; } }

        /// <summary>
        /// Only the culture is recorded here; components and data are created later in
        /// loadContentAsync.
        /// </summary>
        public LiceGame() : base(500, "Fonts/DoodleFont", "YourDoodlesHaveLice", "Wave Bank", "Sound Bank", 1280, 720, Program.sFullScreen)
        {
            mOriCulture = CultureInfo.CurrentCulture;
        }

        protected override void Initialize()
        {
            base.Initialize();
            mKeyboardFilter = new KeyboardFilter();
        }

        protected override void LoadContent()
        {
            // Any repeat call to LoadContent starts the two-frame reload sequence in Draw; the
            // index stays nonzero until Draw finishes that sequence.
            if (mLoadContentWasCalledBefore)
            {
                mReloadContentAfterDeviceResetIndex = 1;
            }
            base.LoadContent();
            if (mReloadContentAfterDeviceResetIndex != 0)
            {
                // These steps run only on a reload, because loadContentAsync already creates the
                // viewport backup and render target on the first run.
                mStandardFont.setRequireReload();
                initFullViewportBackup();

                sRenderTarget = new RenderTarget2D(GraphicsDevice, 2048, 2048, 0, SurfaceFormat.Color);
            }
            // Runs on every call, so the spacing is set again after a reload.
            mStandardFont.Asset.Spacing = -1.5f;
        }

        /// <summary>
        /// Order matters here: the sound manager exists before the volumes are applied,
        /// LocalSaveData exists before its volumes are read, and player data is initialised only
        /// after every save object has been created.
        /// </summary>
        public override void loadContentAsync()
        {
            base.loadContentAsync();

            //* Load common resources *
            mSoundManager = new SoundManager(this);
            Components.Add(mSoundManager);
            // The returned textures are discarded; ContentManager caches assets by name, so later
            // Load calls with these names get the cached texture.
            Content.Load<Texture2D>("Images/Barrier Key");
            Content.Load<Texture2D>("Images/Blue Louse and Speech Bubble");
            Content.Load<Texture2D>("Images/Icons");
            Content.Load<Texture2D>("Images/Hourglass");
            Content.Load<Texture2D>("Images/Level Select Icons");
            Content.Load<Texture2D>("Images/Message Background");

            Content.Load<Texture2D>("Images/Pen With Ink Window");
            Content.Load<Texture2D>("Images/Pen Without Ink Window");
            Content.Load<Texture2D>("Images/Speed Run Dialog");
            Content.Load<Texture2D>("Images/Teleport Spiral");
            Content.Load<Texture2D>("Images/white");

            Content.Load<Texture2D>("Images/Studio/LinesPalette");
            Content.Load<Texture2D>("Images/Studio/HoneyPots");
            Content.Load<Texture2D>("Images/Studio/Pen Sprite Sheet - Louse-Pen");
            Content.Load<Texture2D>("Images/Studio/ThumbnailFrame");

            // These three depend on the GraphicsDevice and are rebuilt by the reload step in Draw.
            sRenderTarget = new RenderTarget2D(GraphicsDevice, 2048, 2048, 0, SurfaceFormat.Color);
            LargeTexture.initStaticTextures(GraphicsDevice);
            UserDoodle.initDepthBuffer(GraphicsDevice);

            initFullViewportBackup();

            mDoodle = new Doodle(this);
            registerStandardComponent(mDoodle);
            mStudio = new DoodleStudio(this);
            registerStandardComponent(mStudio);
            mPalette = new Palette(this);
            registerStandardComponent(mPalette);
            mLevelSelect = new LevelSelect(this);
            registerStandardComponent(mLevelSelect);
            mLevelSelect.loadDoodle(0, Content);
            mAchievementNotifier = new AchievementNotifier(this);
            registerStandardComponent(mAchievementNotifier);

            // These objects are created after the components; LocalSaveData must exist before the
            // two volume lines below read from it.
            mTopScores = new TopScore.LiceGameTopScoreListContainer(this);
            mLocalSaveData = new LocalSaveData(this);
            mSaveGame = new SaveGame(this);
            mDoodleTOC = new DoodleTOC(this);

            mSoundManager.SoundFXVolume = mLocalSaveData.SoundFXVolume;
            mSoundManager.setMusicVolumeAfterLoad(mLocalSaveData.MusicVolume);

            mLevelSelect.initPlayerData();
            mSaveGame.initPlayerGuidAfterLoad();
        }

        protected override GameInitComponent createGameInitComponent()
        {
            // The saved language is loaded and applied to Resources.Culture before the init
            // component is built, so resource lookups from then on use that culture.
            mLanguageSave = new LanguageSave(this);
            setLanguage(mLanguageSave.Language);
            return new LiceGameInitComponent(this);
        }

        public override string getResourceText(string key)
        {
            // Uses Resources.Culture rather than the thread culture, so a changeLanguage call
            // takes effect for later lookups.
            return Resources.ResourceManager.GetString(key, Resources.Culture);
        }

        protected override string getCursorTextureName()
        {
            return "Images/Pen Without Ink Window";
        }

        protected override Rectangle? getCursorSourceRect()
        {
            return DrawableLiceGameComponent.CURSOR_SOURCES[4];
        }

        protected override Vector2 getCursorOrigin()
        {
            return DrawableLiceGameComponent.CURSOR_ORIGIN;
        }

        public override void cleanupAfterCrash()
        {
            base.cleanupAfterCrash();
            // mDoodle is still null if the crash happened before loadContentAsync created it; any
            // exception from stopping the loader is swallowed so cleanup can carry on.
            if (mDoodle != null)
            {
                try
                {
                    mDoodle.stopDoodleLoader();
                }
                catch (Exception)
                {
                }
            }
        }

        #region Language

        /// <summary>
        /// Example: ENGLISH with an original culture of de-AT gives en-US, and with en-GB it keeps
        /// en-GB; GERMAN with de-CH keeps de-CH, and with en-US it gives de-DE. Any other language
        /// value leaves the culture as it is.
        /// </summary>
        private void setLanguage(talvidor.UI.Language language)
        {
            if (language == talvidor.UI.Language.ENGLISH)
            {
                if (mOriCulture.TwoLetterISOLanguageName != "de")
                {
                    Resources.Culture = mOriCulture;
                }
                else
                {
                    Resources.Culture = new CultureInfo("en-US");
                }
            }
            else if (language == talvidor.UI.Language.GERMAN)
            {
                if (mOriCulture.TwoLetterISOLanguageName == "de")
                {
                    Resources.Culture = mOriCulture;
                }
                else
                {
                    Resources.Culture = new CultureInfo("de-DE");
                }
            }
        }

        /// <summary>
        /// Does nothing if the language is unchanged; otherwise it sets the culture first so the
        /// dialogs, level select, doodle and palette pick up the new texts.
        /// </summary>
        public void changeLanguage(talvidor.UI.Language language)
        {
            if (language != mLanguageSave.Language)
            {
                setLanguage(language);
                mDialogs.languageWasChanged();
                mLevelSelect.languageWasChanged();
                mDoodle.languageWasChanged();
                mPalette.languageWasChanged();
                // Assigned before the save client is queued, so the save worker writes the new
                // value.
                mLanguageSave.Language = language;
                mSaveWorker.addSaveClient(mLanguageSave);
            }
        }

        #endregion //Language

        protected override void Update(GameTime gameTime)
        {
            steam_runCallbacks();
            // mSaveGame is null until loadContentAsync creates it, so early frames skip the sync.
            if (mSaveGame != null)
            {
                mSaveGame.syncAchievementsWithSteam();
            }
            if (mExitTimer != null)
            {
                mExitTimer.update((float)gameTime.ElapsedGameTime.TotalSeconds);
            }

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            // Trace: index 1 draws the notice, sets 2 and returns; on the next frame index 2
            // resets to 0 and rebuilds the textures. base.Draw is not called on either frame.
            if (mReloadContentAfterDeviceResetIndex != 0)
            {
                if (mReloadContentAfterDeviceResetIndex == 1)
                {
                    // Advanced before returning so the notice is drawn only once and the rebuild
                    // runs on the following frame.
                    mReloadContentAfterDeviceResetIndex = 2;
                    mSpriteBatch.Begin();
                    mSpriteBatch.DrawString(mStandardFont.Asset, Resources.msg_reloadAfterDeviceReset, new Vector2(20.0f, 20.0f), Color.White, 0.0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0.0f);
                    mSpriteBatch.End();
                    return;
                }
                else
                {
                    mReloadContentAfterDeviceResetIndex = 0;
                    mDoodle.Canvas.reInitTexture();
                    UserDoodle.reInitAfterDeviceReset(GraphicsDevice);
                    LargeTexture.reInitAfterDeviceReset(this);
                    // The handler is called directly with null arguments once the textures have
                    // been rebuilt.
                    DeviceReset(null,null);
                }
            }
            else
            {
                base.Draw(gameTime);
            }
        }

        /// <summary>
        /// Stopping the loader counts toward a fixed 0.7 s delay after the farewell cue. Example:
        /// if stopping takes 0.2 s, the timer is set to 0.5 s.
        /// </summary>
        public void exitGame()
        {
            mSoundBank.PlayCue("Bye Bye");
            System.Diagnostics.Stopwatch timer = new System.Diagnostics.Stopwatch();

            timer.Start();
            mDoodle.stopDoodleLoader();
            timer.Stop();

            // When the timer fires, the save worker is asked to exit once saving is complete.
            mExitTimer = new GameTimer(0.7f - (float)timer.Elapsed.TotalSeconds, delegate { mSaveWorker.exitGameAfterSaveComplete(); });
        }

        /// <summary>
        /// leavePhase runs while mPhase still holds the old phase, and enterPhase runs after it
        /// holds the new one, so each switch sees the right case.
        /// </summary>
        public void switchPhase(Phase nextPhase)
        {
            leavePhase(nextPhase);
            Phase oldPhase = mPhase;
            mPhase = nextPhase;
            enterPhase(oldPhase);
        }

        private void leavePhase(Phase nextPhase)
        {
            // Phases not listed here have no teardown.
            switch (mPhase)
            {
                case Phase.LEVEL_SELECT:
                    mLevelSelect.hide();
                    break;
                case Phase.PLAY:
                    mDoodle.stopDoodle();
                    break;
                case Phase.CREATE:
                    mStudio.hide();
                    break;
            }
        }

        private void enterPhase(Phase previousPhase)
        {
            switch (mPhase)
            {
                case Phase.LEVEL_SELECT:

                    mLevelSelect.show();
                    break;

                case Phase.PLAY:

                    // Coming from START always begins doodle 1, whatever the level select has
                    // chosen.
                    if (previousPhase == Phase.START)
                    {
                        mDoodle.startDoodle(1, false, true);
                    }
                    else
                    {
                        // Indices below 27 start a built-in doodle by index; any other index plays
                        // the user doodle held by the level select.
                        if (mLevelSelect.CurrentDoodleIndex < 27)
                        {
                            mDoodle.startDoodle(mLevelSelect.CurrentDoodleIndex, false, true);
                        }
                        else
                        {
                            mDoodle.startUserDoodle(mLevelSelect.UserDoodle, false);
                        }
                    }
                    break;

                case Phase.CREATE:

                    // The studio opens on the user doodle that is currently chosen in the level
                    // select.
                    mStudio.startStudio(mLevelSelect.CurrentUserDoodleGuid);
                    break;
            }
        }
    }
}
