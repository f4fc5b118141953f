/*
 * Drives the level-select screen: a doodle backdrop with 27 hotspots (doodles 1 to 25, a free-play
 * arena and the doodle studio), blue ink for solved secrets, a blue louse simulation and options
 * and exit buttons. show prepares the greyscale level and the ink from the save game. After that,
 * Update runs each frame: it handles fades, unlock dialogs, button and key input, hover detection
 * through checkIfCursorOverIcon, and clicks that fade out into play, open the doodle browser or
 * show a locked notice. mCurrentDoodleIndex is shared by hover, click and outside readers; it
 * holds the icon index plus one, with 0 meaning no icon. Draw layers the greyscale backdrop, the
 * ink canvas, scaled particles, the louse, the hovered icon with its text, and the cursor, while a
 * pending UserDoodlePreparer takes over both Update and Draw until it finishes.
 */
#region

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameLib;
using GameLib.Input;
using GameLib.SafeAsset;
using GameLib.Scene;
using GameLib.Animation;
using GameLib.UI;
using GameLib.Particle;
using talvidor.Studio;
using talvidor.Properties;

#endregion

namespace talvidor.UI {
    public class LevelSelect : DoodleBase {
        #region Constants

        /// <summary>
        /// ANIMATION_SPEED and ANIMATION_FACTOR go to every mIconAnimation.change call, so hover
        /// fade-in and fade-out share one timing.
        /// </summary>
        private const float ANIMATION_SPEED = 0.3f;
        private const float ANIMATION_FACTOR = 0.5f;
        /// <summary>
        /// Horizontal pixels the hover text slides while it fades in. It is also added into the
        /// text offset in checkIfCursorOverIcon so the slide ends next to the icon, and it is
        /// passed to the exit button.
        /// </summary>
        private const int TEXT_ANIMATION_DISTANCE = 50;
        /// <summary>
        /// Seconds between the blue louse reaching its target and the bonus icon's greyscale
        /// change, sound and spear particles.
        /// </summary>
        private const float DELAY_FOR_SECRET_UNLOCKED = 2.5f;

        private static readonly Vector2 MASTER_DOODLER_BADGE_POS = new Vector2(1087, 520);

        public static readonly Rectangle MASTER_DOODLER_BADGE_SOURCE_RECT = new Rectangle(447, 614, 178, 200);

        /// <summary>
        /// Particles are drawn through this one-third scale, so their positions and sizes are kept
        /// at three times screen scale; see the spawn position in Update and the particle scale in
        /// SpearParticleSpawner.
        /// </summary>
        private static readonly Matrix PARTICLE_TRANSFORM_MATRIX = Matrix.CreateScale(1.0f/3.0f);

        /// <summary>
        /// One value per completion count from 0 to 25, stepping down by 0.03 from 0.99 to 0.24.
        /// setGreyscaleThreshold passes the value to the shader's threshold parameter, so a
        /// LastCompleteLevel of 3 selects 0.9.
        /// </summary>
        private static readonly float[] GREYSCALE_THRESHOLDS = {
                                                                   0.99f, 0.96f, 0.93f, 0.9f,
                                                                   0.87f, 0.84f, 0.81f, 0.78f,
                                                                   0.75f, 0.72f, 0.69f, 0.66f,
                                                                   0.63f, 0.6f, 0.57f, 0.54f,
                                                                   0.51f, 0.48f, 0.45f, 0.42f,
                                                                   0.39f, 0.36f, 0.33f, 0.3f,
                                                                   0.27f, 0.24f
                                                               };

        /// <summary>
        /// Screen-space centre of each icon hotspot: indices 0 to 24 are doodles 1 to 25, 25 is the
        /// free-play arena and 26 is the doodle studio. The cursor counts as over an icon within 30
        /// pixels of its centre.
        /// </summary>
        private static readonly Vector2[] LEVEL_POSITIONS = {
                                                                new Vector2(309, 201), new Vector2(413, 225),
                                                                new Vector2(527, 230), new Vector2(641, 214),
                                                                new Vector2(775, 179), new Vector2(903, 157),
                                                                new Vector2(1020, 109), new Vector2(1144, 132),
                                                                new Vector2(1169, 262), new Vector2(1076, 318),
                                                                new Vector2(950, 334), new Vector2(819, 337),
                                                                new Vector2(681, 377), new Vector2(558, 385),
                                                                new Vector2(418, 383), new Vector2(293, 373),
                                                                new Vector2(166, 409), new Vector2(115, 495),
                                                                new Vector2(174, 590), new Vector2(293, 619),
                                                                new Vector2(428, 614), new Vector2(571, 590),
                                                                new Vector2(697, 567), new Vector2(812, 535),
                                                                new Vector2(1084, 528), new Vector2(1030, 622),
                                                                new Vector2(852, 617),
                                                            };

        /// <summary>
        /// Canvas point where each of the 25 ink images loaded in loadDoodle is transferred; index
        /// i matches ink file Ink(i+1).
        /// </summary>
        private static readonly Point[] BLUE_INK_POSITIONS = {
                                                                 new Point(193, 132), new Point(332, 159),
                                                                 new Point(430, 182), new Point(548, 158),
                                                                 new Point(653, 95), new Point(787, 68),
                                                                 new Point(908, 39), new Point(1038, 55),
                                                                 new Point(1143, 89), new Point(1059, 253),
                                                                 new Point(935, 248), new Point(798, 263),
                                                                 new Point(680, 287), new Point(564, 336),
                                                                 new Point(400, 309), new Point(265, 298),
                                                                 new Point(142, 344), new Point(77, 419),
                                                                 new Point(128, 505), new Point(190, 541),
                                                                 new Point(311, 534), new Point(448, 510),
                                                                 new Point(589, 490), new Point(717, 448),
                                                                 new Point(818, 482)
                                                             };

        /// <summary>
        /// Source rectangle of each frame in the icon sheet, in the same order as LEVEL_POSITIONS,
        /// so the frame index equals the icon index.
        /// </summary>
        public static readonly Rectangle[] LEVEL_ICON_SOURCE_RECTS = {
                                                                         new Rectangle(0, 0, 90, 88), new Rectangle(90, 0, 79, 64),
                                                                         new Rectangle(169, 0, 88, 87), new Rectangle(257, 0, 79, 74),
                                                                         new Rectangle(0, 277, 81, 98), new Rectangle(336, 0, 99, 129),
                                                                         new Rectangle(435, 0, 87, 124), new Rectangle(0, 88, 98, 80),
                                                                         new Rectangle(98, 87, 84, 94), new Rectangle(182, 87, 74, 106),
                                                                         new Rectangle(522, 92, 84, 91), new Rectangle(81, 286, 85, 113),
                                                                         new Rectangle(257, 74, 64, 122), new Rectangle(0, 168, 68, 77),
                                                                         new Rectangle(166, 286, 66, 113), new Rectangle(68, 181, 87, 96),
                                                                         new Rectangle(155, 193, 90, 93), new Rectangle(321, 129, 100, 57),
                                                                         new Rectangle(321, 186, 70, 101), new Rectangle(245, 196, 74, 80),
                                                                         new Rectangle(232, 287, 111, 112), new Rectangle(522, 0, 69, 92),
                                                                         new Rectangle(391, 203, 84, 82), new Rectangle(435, 124, 76, 79),
                                                                         new Rectangle(511, 183, 91, 91), new Rectangle(343, 287, 134, 123),
                                                                         new Rectangle(477, 274, 162, 147)
                                                                     };

        /// <summary>
        /// Cycled by SpearParticleSpawner, with each colour used for two particles in a row.
        /// </summary>
        private static readonly Color[] PARTICLE_COLORS_SECRET = {
                                                                     new Color((byte) 73, (byte) 88, (byte) 255),
                                                                     new Color((byte) 171, (byte) 255, (byte) 250),
                                                                     new Color((byte) 37, (byte) 168, (byte) 255),
                                                                     Color.Yellow, Color.Red
                                                                 };

        /// <summary>
        /// Doubles as the count of doodle icons and ink images (25) and as the free-play icon's
        /// index.
        /// </summary>
        private const int FREE_PLAY_ICON_INDEX = 25;
        private const int DOODLE_STUDIO_ICON_INDEX = 26;

        #endregion

        #region Attributes

        private LevelSelectBlueLouse mBlueLouse;
        private MouseButtonControl mLeftMouseButton = MouseButtonControl.getControl(MouseButtonControl.Bt.LEFT);
        private GameLib.Scene.MultiSprite mLevelIcon;
        private LineContainer mLevelText;
        private UIBackground mLevelTextBackground;
        private Vector2 mLevelTextPos;
        private GenericAnimation mIconAnimation;
        private LineContainer mFreePlayLabel;
        private LineContainer mDoodleStudioLabel;
        private KeyControl mSpaceKey = KeyControl.getControl(Keys.Space);
        private KeyControl mEscKey = KeyControl.getControl(Keys.Escape);
        /// <summary>
        /// Pixel data of each ink image, read once in loadDoodle so initLevelsAndInk can copy it
        /// onto the canvas without reading textures again; mBlueInkSizes holds the matching width
        /// and height.
        /// </summary>
        private Color[][] mBlueInk;
        private Point[] mBlueInkSizes;
        /// <summary>
        /// Non-null only while the delayed bonus-unlock effects are pending; Update advances it and
        /// drops it once it has expired.
        /// </summary>
        private GameTimer mSecretUnlockedTimer;
        private SafeEffect mGreyscaleEffect;
        /// <summary>
        /// Set by doodleComplete. Update turns it into a half-second timer and then into the
        /// free-play-unlocked dialog, clearing both the flag and the timer.
        /// </summary>
        private bool mFreePlayUnlocked;
        private GameTimer mFreePlayUnlockedTimer;
        private SafeTexture2D mMasterDoodlerBadge;

        /// <summary>
        /// While true, Update opens the doodle browser instead of handling hover, and show
        /// preselects the studio icon. It is cleared only when the browser closes with a choice
        /// other than 1 or 2.
        /// </summary>
        private bool mEnterDoodleBrowser;
        private SafeTexture2D mThumbnail;

        private LineContainer mTitle;
        private SideButton mExitButton;
        private SideButton mOptionsButton;
        /// <summary>
        /// Icon index plus one for the hovered icon, or 0 when none. DOODLE_STUDIO_ICON_INDEX + 1
        /// is the studio, and DOODLE_STUDIO_ICON_INDEX itself is the free-play icon.
        /// </summary>
        private int mCurrentDoodleIndex;
        private Guid mCurrentUserDoodleGuid;
        public int CurrentDoodleIndex {
            get { return mCurrentDoodleIndex; }
        }
        public Guid CurrentUserDoodleGuid {
            get { return mCurrentUserDoodleGuid; }
        }
        /// <summary>
        /// While non-null, Update does nothing and Draw only calls prepare on it until it reports
        /// completion.
        /// </summary>
        private UserDoodlePreparer mUserDoodlePreparer;
        private UserDoodle mUserDoodle;
        public UserDoodle UserDoodle {
            get { return mUserDoodle; }
        }

        #endregion
        #region Constructor

        public LevelSelect(LiceGame myGame) : base(myGame) {
            // Frame texture handed to every DoodleBrowser opened from this screen.
            mThumbnail = SafeTexture2D.get(@"Images/Studio/ThumbnailFrame", myGame.Content);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Allows the game component to perform any initialization it needs to before starting
        /// to run.  This is where it can query for any required services and load content.
        /// </summary>
        public override void Initialize() {
            base.Initialize();
            // Both buttons are built here rather than in loadDoodle; languageWasChanged later
            // rewrites their tool tips.
            mExitButton = new SideButton(SideButton.Icon.EXIT, Resources.levelSelect_toolTip_exitGame,
                                         SideButton.Type.LEFT,
                                         SideButton.Size.LARGE, TEXT_ANIMATION_DISTANCE, LiceGameDialog.BUTTON_COLOR_1,
                                         mMyGame);
            mOptionsButton = new SideButton(SideButton.Icon.PAUSE, Resources.levelSelect_toolTip_options,
                                            SideButton.Type.LEFT, SideButton.Size.LARGE,
                                            122,
                                            LiceGameDialog.BUTTON_COLOR_3, mMyGame);
        }

        /// <summary>
        /// Load/Initialize Level Select.
        /// </summary>
        /// <param name="index">Index is ignored, as it's not applicable.</param>
        /// <param name="content">Content to take assets from.</param>
        public override void loadDoodle(int index, ContentManager content) {
            base.loadDoodle(index, content);
            mSmallDoodleTexture = SafeTexture2D.get(@"Images/Doodles/Level Select Small", content);

            // Load source data of blue ink on the bottom.
            mBlueInk = new Color[FREE_PLAY_ICON_INDEX][];
            mBlueInkSizes = new Point[FREE_PLAY_ICON_INDEX];
            Texture2D inkTexture;
            // Ink image i is file Ink(i+1). Its pixels are copied into an array sized width times
            // height, so a 40 by 30 image gives 1200 colours.
            for (int i = 0; i < FREE_PLAY_ICON_INDEX; i++) {
                inkTexture = content.Load<Texture2D>(@"Images/Level Select Ink/Ink" + (i + 1));
                mBlueInk[i] = new Color[inkTexture.Width*inkTexture.Height];
                mBlueInkSizes[i] = new Point(inkTexture.Width, inkTexture.Height);
                inkTexture.GetData(mBlueInk[i]);
            }

            mGreyscaleEffect = SafeEffect.get(@"FX/Greyscale", content);
            // The technique must be chosen before Draw begins the effect, which uses pass 0 of it.
            mGreyscaleEffect.Asset.CurrentTechnique = mGreyscaleEffect.Asset.Techniques["Greyscale"];
            mLevelIcon = new GameLib.Scene.MultiSprite();
            // One layer holds all 27 icon frames, and checkIfCursorOverIcon switches its frame to
            // the hovered icon.
            mLevelIcon.addLayer("icons", SafeTexture2D.get(@"Images/Level Select Icons", content), LEVEL_ICON_SOURCE_RECTS);
            mLevelText = new LineContainer();
            mLevelTextBackground = LiceGameDialog.createBackground(15, mMyGame);
            mIconAnimation = new GenericAnimation();
            mFreePlayLabel = new LineContainer();
            mFreePlayLabel.setTextAttributes(mMyGame.StandardFont, 0.5f, LiceGame.TEXT_COLOR, Align.CENTER);
            mFreePlayLabel.addText(Resources.levelSelect_msg_freePlayArena);
            mFreePlayLabel.setPos(new Vector2(1030, 664));
            mDoodleStudioLabel = new LineContainer();
            mDoodleStudioLabel.setTextAttributes(mMyGame.StandardFont, 0.5f, LiceGame.TEXT_COLOR, Align.CENTER);
            mDoodleStudioLabel.addText(Resources.levelSelect_msg_doodleStudio);
            mDoodleStudioLabel.setPos(new Vector2(852, 664));
            mBlueLouse = new LevelSelectBlueLouse(mMyGame);
            mMasterDoodlerBadge = SafeTexture2D.get(@"Images/Pen Without Ink Window", content);
            // The title has two lines: the game name, then the subtitle. languageWasChanged relies
            // on the subtitle being the last text of the last line.
            mTitle = new LineContainer();
            mTitle.setTextAttributes(mMyGame.StandardFont, 1, LiceGame.TEXT_COLOR, Align.CENTER);
            mTitle.addText(Resources.gameName);
            mTitle.addBreak();
            mTitle.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.EMPHASIS_COLOR, Align.CENTER);
            mTitle.addText(Resources.levelSelect_msg_selectADoodle);
            mTitle.setPos(new Vector2(735, 25));
        }
        /// <summary>
        /// Only the last text of each container is rewritten, so the title's game-name line is left
        /// alone. Hover text is not touched here; it is rebuilt the next time the hovered icon
        /// changes.
        /// </summary>
        public void languageWasChanged() {
            mFreePlayLabel.getLastLine().getLastText().Text = Resources.levelSelect_msg_freePlayArena;
            mDoodleStudioLabel.getLastLine().getLastText().Text = Resources.levelSelect_msg_doodleStudio;
            mTitle.getLastLine().getLastText().Text = Resources.levelSelect_msg_selectADoodle;
            mExitButton.ToolTip = Resources.levelSelect_toolTip_exitGame;
            mOptionsButton.ToolTip = Resources.levelSelect_toolTip_options;
        }
        /// <summary>
        /// Make level select become the current doodle.
        /// </summary>
       public void show() {
            Visible = true;
            Enabled = true;
            startFadeIn();
            initCursorPos();
            initLevelsAndInk();
            Louse.sWaitUntilNextSoundDuration = 10.0f;
            // Stopping the animation and zeroing icon, text and background alpha keeps a hover
            // left over from the previous visit from showing.
            mIconAnimation.stop();
            mLevelIcon.Alpha = 0;
            mLevelText.Alpha = 0;
            mLevelTextBackground.Alpha = 0;
            // Returning with the browser flag still set selects the studio icon, so Update reopens
            // the doodle browser at once; otherwise nothing is hovered.
            mCurrentDoodleIndex = mEnterDoodleBrowser ? DOODLE_STUDIO_ICON_INDEX + 1 : 0;
            // Clearing the preparer lets Update and Draw run normally again.
            mUserDoodlePreparer = null;
        }

        /// <summary>
        /// Hide everything
        /// </summary>
        public void hide() {
            Visible = false;
            Enabled = false;
        }

        public void initPlayerData() {
            // The loaded Color[] replaces mDoodleData. The cell at the position returned by the
            // blue louse is then marked LOUSE_ON_WHITE through posToIndex.
            mDoodleData = mMyGame.Content.Load<Color[]>(@"Images/Doodles/Level Select");
            Point pos = mBlueLouse.initAfterPlayerDataLoad();
            mDoodleData[posToIndex(pos.X, pos.Y)] = LOUSE_ON_WHITE;
        }

        /// <summary>
        /// Set either white or blue ink depending on what levels were completed.
        /// </summary>
        private void initLevelsAndInk() {
            // Runs on every show, so greyscale and ink always follow the current save. The canvas
            // is reset before any ink is transferred.
            mCanvas.reset(false, false);
            SaveGame save = mMyGame.SaveGame;
            int levelsComplete = save.LastCompleteLevel;
            // At 24 completions the threshold depends on the bonus: index 25 when
            // BonusLevelEnabled, else index 24. Any other count indexes the table directly; for
            // example, 10 gives 0.69.
            if (levelsComplete != 24) {
                setGreyscaleThreshold(levelsComplete);
            } else {
                if (mMyGame.SaveGame.BonusLevelEnabled) {
                    setGreyscaleThreshold(FREE_PLAY_ICON_INDEX);
                } else {
                    setGreyscaleThreshold(24);
                }
            }
            // Ink images 0 to 23 each need secret i+1 solved; a solved secret 5, for example,
            // transfers image 4 at BLUE_INK_POSITIONS[4].
            for (int i = 0; i < 24; i++) {
                if (save.isSecretSolved(i + 1)) {
                    mCanvas.transferInk(mBlueInk[i], BLUE_INK_POSITIONS[i], mBlueInkSizes[i]);
                }
            }
            // The last ink image, index 24, is added only when secret 24 is solved and
            // LastCompleteLevel is at least 24.
            if (save.isSecretSolved(24) && levelsComplete >= 24) {
                mCanvas.transferInk(mBlueInk[24], BLUE_INK_POSITIONS[24], mBlueInkSizes[24]);
            }
        }

        /// <summary>
        /// Update the Doodle.
        /// </summary>
        /// <param name="gameTime">Current Game time.</param>
        public override void Update(GameTime gameTime) {
            // A pending user-doodle preparation freezes all input and simulation here, because
            // Draw drives it.
            if (mUserDoodlePreparer != null) {
                return;
            }
            // While fading, or while a fade-out end processor is set, nothing else updates, so a
            // second click cannot start another transition.
            if (updateFadeInOut() || mFadeOutEndProcessor != null) {
                return;
            }
            // Several dialogs opened here pause the game and unpause it from their close
            // callbacks; until then the screen ignores input and the louse stands still.
            if (mMyGame.isPaused()) {
                return;
            }
            float deltaTime = (float) gameTime.ElapsedGameTime.TotalSeconds;
            // The first frame with the flag only creates a 0.5 second timer, and later frames
            // advance it. On expiry the flag and timer are cleared before the game is paused and
            // the dialog is shown, so the dialog appears once.
            if (mFreePlayUnlocked) {
                if (mFreePlayUnlockedTimer == null) {
                    mFreePlayUnlockedTimer = new GameTimer(0.5f);
                } else {
                    mFreePlayUnlockedTimer.update(deltaTime);
                    if (mFreePlayUnlockedTimer.isExpired()) {
                        mFreePlayUnlockedTimer = null;
                        mFreePlayUnlocked = false;
                        mMyGame.pauseGame();
                        mMyGame.Dialogs.showDialog(
                            new LiceGameConfirmDialog(Resources.levelSelect_msg_freePlayArenaUnlocked, null, false, false, mMyGame,
                                                      delegate {
                                                          mMyGame.unpauseGame();
                                                          initCursorPos();
                                                      }));
                        return;
                    }
                }
            }
            if (mIconAnimation.isRunning()) {
                mIconAnimation.update(deltaTime);
            }
            if (mSecretUnlockedTimer != null) {
                mSecretUnlockedTimer.update(deltaTime);
                if (mSecretUnlockedTimer.isExpired()) {
                    mSecretUnlockedTimer = null;
                }
            }
            KeyboardState keyboardState = Keyboard.GetState();
            MouseState cursor = GameBase.getMouse();
            // Stored for the hit tests in checkIfCursorOverIcon and for drawing the cursor in
            // Draw.
            mCursorPos = new Vector2(cursor.X, cursor.Y);
            // The space key opens options just like the button; this dialog is shown without
            // pausing the game here.
            if (mOptionsButton.update(cursor, deltaTime) == SideButton.State.CLICKED || mSpaceKey.isTriggered(keyboardState, deltaTime)) {
                mMyGame.SoundBank.PlayCue("Dialog Select");
                mMyGame.Dialogs.showDialog(new OptionsDialog(mMyGame));
                return;
            }
            // Escape acts like the exit button. The dialog is told whether the phase is PLAY and
            // whether the current doodle's index is DOODLE_STUDIO_ICON_INDEX, and the game is
            // paused after it is shown.
            if (mExitButton.update(cursor, deltaTime) == SideButton.State.CLICKED || mEscKey.isTriggered(keyboardState, deltaTime)) {
                mMyGame.SoundBank.PlayCue("Dialog Select");
                mMyGame.Dialogs.showDialog(new ExitGameYesNoDialog(mMyGame.Phase == Phase.PLAY, mMyGame.Doodle.Index == DOODLE_STUDIO_ICON_INDEX, true, mMyGame));
                mMyGame.pauseGame();
                return;
            }
            SaveGame save = mMyGame.SaveGame;
            int highestLevelsComplete = save.LastCompleteLevel;
            // A click acts only while an icon is hovered. Hover already limits the doodles to
            // reachable ones (see the loop below), so only the studio and free-play icons need
            // lock checks here.
            if (mLeftMouseButton.isTriggered(cursor, deltaTime) && mCurrentDoodleIndex > 0) {
                mMyGame.SoundBank.PlayCue("Dialog Select");
                // The studio opens once LastCompleteLevel is at least 4. Setting the flag lets the
                // check further down open the browser in this same frame.
                if (mCurrentDoodleIndex == DOODLE_STUDIO_ICON_INDEX + 1) {
                    if (highestLevelsComplete >= 4) {
                        mEnterDoodleBrowser = true;
                    } else {
                        showNotification(Resources.levelSelect_title_doodleStudioStillLocked, 
                                         Resources.levelSelect_msg_doodleStudioStillLocked);
                        return;
                    }
                } else {
                    // Here DOODLE_STUDIO_ICON_INDEX is the free-play icon in index-plus-one form
                    // (25 + 1 = 26), which stays locked until LastCompleteLevel reaches 24.
                    if (mCurrentDoodleIndex == DOODLE_STUDIO_ICON_INDEX && highestLevelsComplete < 24) {
                        showNotification(Resources.levelSelect_title_freePlayArenaStillLocked, 
                                         Resources.levelSelect_msg_freePlayArenaStillLocked);
                        return;
                    }
                    // Any other hovered icon fades out into PLAY, and the chosen doodle stays in
                    // mCurrentDoodleIndex for CurrentDoodleIndex readers.
                    startFadeOut(delegate
                                     {
                                         mMyGame.switchPhase(Phase.PLAY);
                                     });
                    return;
                }
            }
            // showDoodleBrowser pauses the game, so later frames stop at the pause check until the
            // browser's choice handler runs.
            if (mEnterDoodleBrowser) {
                showDoodleBrowser();
                return;
            }
            bool iconFound = false;
            bool bonusLevelEnabled = save.BonusLevelEnabled;
            // Doodle icons are hoverable up to and including LastCompleteLevel; a value of 3, for
            // example, enables icons 0 to 3 (doodles 1 to 4). Icon 24 also needs the bonus, and 25
            // is skipped here so it is checked after the studio. The first hit ends the search.
            for (int i = 0; i <= highestLevelsComplete; i++) {
                if (!(i == 24 && !bonusLevelEnabled)  // Only consider level index 24 when the bonus level is enabled.
                    && i != FREE_PLAY_ICON_INDEX) { // Index 25 is free play mode.
                    iconFound = checkIfCursorOverIcon(i);
                    if (iconFound) {
                        break;
                    }
                }
            }
            // Check if Doodle studio icon hit.
            if (!iconFound) {
                iconFound = checkIfCursorOverIcon(DOODLE_STUDIO_ICON_INDEX);
            }
            if (!iconFound) {
                iconFound = checkIfCursorOverIcon(FREE_PLAY_ICON_INDEX);
            }
            // Leaving every icon clears the selection and plays the hover animation backwards,
            // from 1 to 0.
            if (!iconFound && mCurrentDoodleIndex > 0) {
                mCurrentDoodleIndex = 0;
                mIconAnimation.change(animateIcon, ANIMATION_SPEED, ANIMATION_FACTOR, 1, 0);
            }
            // Holding the right arrow key or D speeds up the blue louse.
            int liceInTargetCount = mLiceInTargetCount;
            // The count saved just above comes from before these steps, so the bonus check below
            // can tell whether this frame moved the first louse into the target. While
            // fast-forwarding, FAST_FORWARD_FACTOR cycles run per frame, and only the first passes
            // true to simpleUpdate.
            int numLiceCycles = (keyboardState.IsKeyDown(Keys.Right) || keyboardState.IsKeyDown(Keys.D)) ? FAST_FORWARD_FACTOR : 1;
            for (int i = 0; i < numLiceCycles; i++) {
                mBlueLouse.simpleUpdate(deltaTime, (i == 0));
                mParticleContainer.update(deltaTime);
                mParticleSources.update(deltaTime);
            }
            // Check for bonus level
            if (mLiceInTargetCount == 1 && liceInTargetCount == 0 && !bonusLevelEnabled) {
                // Fires once, when the in-target count rises from 0 to 1 while the bonus is still
                // disabled. The flag, the achievement and the save happen at once; the visible
                // unlock waits DELAY_FOR_SECRET_UNLOCKED seconds.
                mMyGame.SaveGame.BonusLevelEnabled = true;
                mMyGame.SaveGame.achievementUnlocked(Achievement.UNLOCK_BONUS_DOODLE, 5.5f);
                mMyGame.SaveWorker.addSaveClient(mMyGame.SaveGame);
                mMyGame.SoundBank.PlayCue("Level Win");
                mSecretUnlockedTimer = new GameTimer(DELAY_FOR_SECRET_UNLOCKED, delegate
                                                                                    {
                                                                                        setGreyscaleThreshold(
                                                                                            FREE_PLAY_ICON_INDEX);
                                                                                        mMyGame.SoundBank.PlayCue(
                                                                                            "Secret Unlocked");
                                                                                        SafeTexture2D penWithInk = SafeTexture2D.get(
                                                                                            @"Images/Pen With Ink Window",
                                                                                            Game.Content);
                                                                                        // The position is tripled because particles are
                                                                                        // drawn with the one-third transform: icon 24 at
                                                                                        // (1084, 528) becomes (3252, 1584), which draws back
                                                                                        // onto the icon. The source adds itself to
                                                                                        // mParticleSources in its constructor, so no
                                                                                        // reference is kept.
                                                                                        new SpearParticleSource(
                                                                                            LEVEL_POSITIONS[24]*3,
                                                                                            mParticleSources,
                                                                                            new SpearParticleSpawner(
                                                                                                penWithInk,
                                                                                                mParticleContainer));
                                                                                    });
            }
        }

        /// <summary>
        /// Actual method for drawing.
        /// </summary>
        /// <param name="gameTime">Current Game time.</param>
        public override void Draw(GameTime gameTime) {
            // prepare is called once per frame, and nothing else is drawn meanwhile. When it
            // returns true, the preparer is dropped and the game enters PLAY.
            if (mUserDoodlePreparer != null) {
                if (mUserDoodlePreparer.prepare(mMyGame.mSpriteBatch)) {
                    mUserDoodlePreparer = null;
                    mMyGame.switchPhase(Phase.PLAY);
                }
                return;
            }
            GraphicsDevice.Clear(Color.White);
            // Levels
            mGreyscaleEffect.Asset.Begin();
            // Immediate sort mode sends each draw at once, so the pass begun below affects only
            // the backdrop. The ink canvas is drawn afterwards in a normal batch and keeps its
            // colour.
            mMyGame.mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None);
            EffectPass pass = mGreyscaleEffect.Asset.CurrentTechnique.Passes[0];
            pass.Begin();
            mMyGame.mSpriteBatch.Draw(mSmallDoodleTexture.Asset, Vector2.Zero, Color.White);
            pass.End();
            mMyGame.mSpriteBatch.End();
            mGreyscaleEffect.Asset.End();
            mMyGame.mSpriteBatch.Begin();
            mMyGame.mSpriteBatch.Draw(mCanvas.mDrawTexture, Vector2.Zero, Color.White);
            mTitle.draw(mMyGame.mSpriteBatch);
            mOptionsButton.draw(mMyGame.mSpriteBatch, 1);
            mExitButton.draw(mMyGame.mSpriteBatch, 1);
            mOptionsButton.drawToolTip(mMyGame.mSpriteBatch);
            mExitButton.drawToolTip(mMyGame.mSpriteBatch);
            mMyGame.mSpriteBatch.End();
            // Particle positions and scale were set at three times screen size to suit this
            // matrix.
            mMyGame.mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None,
                                       PARTICLE_TRANSFORM_MATRIX);
            mParticleContainer.draw(mMyGame.mSpriteBatch);
            mMyGame.mSpriteBatch.End();
            mMyGame.mSpriteBatch.Begin();
            mBlueLouse.draw(mMyGame.mSpriteBatch, mZoom);
            mDoodleStudioLabel.draw(mMyGame.mSpriteBatch);
            mFreePlayLabel.draw(mMyGame.mSpriteBatch);
            // Draw Level Icon
            mLevelIcon.draw(mMyGame.mSpriteBatch);
            mLevelTextBackground.draw(mMyGame.mSpriteBatch);
            mLevelText.draw(mMyGame.mSpriteBatch);
            int levelsComplete = mMyGame.SaveGame.LastCompleteLevel;
            // Draw master doodler badge if all doodles are complete.
            if (levelsComplete == FREE_PLAY_ICON_INDEX) {
                mMyGame.mSpriteBatch.Draw(mMasterDoodlerBadge.Asset, MASTER_DOODLER_BADGE_POS,
                                          MASTER_DOODLER_BADGE_SOURCE_RECT,
                                          Color.White);
            }
            // Mouse.
            drawFadeInOut();
            // The cursor is hidden while any dialog shows. Its rotation is the fractional part of
            // mZoom times two pi, so an mZoom of 1.25 gives a quarter turn, and its position is
            // truncated to whole pixels.
            if (!mMyGame.Dialogs.isCurrentlyShowingAny()) {
                Vector2 cursorDrawPos = new Vector2((int) mCursorPos.X, (int) mCursorPos.Y);
                mMyGame.mSpriteBatch.Draw(mCursorTexture[0].Asset, cursorDrawPos, CURSOR_SOURCES[4],
                                     Color.White, (mZoom - (int) mZoom)*MathHelper.TwoPi, CURSOR_ORIGIN, 1.0f, SpriteEffects.None,
                                     0);
            }
            mMyGame.mSpriteBatch.End();
        }

        /// <summary>
        /// Check if the cursor is hovering over the given icon and update stuff if it is.
        /// </summary>
        /// <param name="iconIndex">Index of the icon to check.</param>
        /// <returns>True if cursor over icon. False if not.</returns>
        private bool checkIfCursorOverIcon(int iconIndex) {
            // Work is done only when this icon differs from the current one, so staying on an icon
            // does not restart the animation or replay the sound each frame; the method still
            // returns true.
            if ((mCursorPos - LEVEL_POSITIONS[iconIndex]).Length() < 30.0f) {
                if (mCurrentDoodleIndex != iconIndex + 1) {
                    mCurrentDoodleIndex = iconIndex + 1;
                    mLevelIcon.getLayer("icons").CurrentFrame = iconIndex;
                    mLevelIcon.Pos = LEVEL_POSITIONS[iconIndex];
                    mLevelText.clearLines();
                    // Icons right of x 640 get right-aligned text placed to their left; all others
                    // get left-aligned text placed to their right.
                    Align rightOrLeft = LEVEL_POSITIONS[iconIndex].X > 640 ? Align.RIGHT : Align.LEFT;
                    mLevelText.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR, rightOrLeft);
                    // The "Doodle n:" heading is shown only for doodle icons (index below 25). The
                    // title key is levelTitle_ plus the icon index plus one, so icon 25 reads
                    // levelTitle_26.
                    if (iconIndex < FREE_PLAY_ICON_INDEX) {
                        mLevelText.addText(Resources.levelSelect_msg_doodle + " " + (iconIndex + 1) + ":");
                        mLevelText.addBreak();
                    }
                    mLevelText.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.EMPHASIS_COLOR);
                    mLevelText.addText(Resources.ResourceManager.GetString("levelTitle_" + (iconIndex + 1), Resources.Culture));
                    mLevelText.addVertPadding(10);
                    mLevelText.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR);
                    // The footer is chosen by icon: the doodles, then the free-play arena, then
                    // the studio as the remaining index 26.
                    if (iconIndex < FREE_PLAY_ICON_INDEX) {
                        mLevelText.addText(Resources.levelSelect_msg_clickToStartDoodling);
                    } else if (iconIndex == FREE_PLAY_ICON_INDEX) {
                        mLevelText.addText(Resources.levelSelect_msg_clickToStartPlaying);
                    } else {
                        mLevelText.addText(Resources.levelSelect_msg_clickToEnter);
                    }
                    mLevelText.calcBounds();
                    // The offset is half the current frame's bounds X, plus 30, plus
                    // TEXT_ANIMATION_DISTANCE. If bounds X were 90 for icon 0 at x 309, the offset
                    // is 45 + 30 + 50 = 125 and the text starts at x 434; it is centred vertically
                    // by subtracting half the text height.
                    int offset =
                        ((int) (mLevelIcon.getLayer("icons").getCurrentBounds().X/2.0f)) + 30 + TEXT_ANIMATION_DISTANCE;
                    Vector2 textBounds = mLevelText.Bounds;
                    mLevelTextPos = new Vector2(
                        LEVEL_POSITIONS[iconIndex].X + ((LEVEL_POSITIONS[iconIndex].X > 640) ? -offset - textBounds.X : offset),
                        LEVEL_POSITIONS[iconIndex].Y - (textBounds.Y/2.0f));
                    mLevelText.setPos(mLevelTextPos);
                    mLevelTextBackground.setDestination(mLevelTextPos, textBounds);
                    mLevelText.Alpha = 0;
                    // Text alpha starts at 0 and the animation runs from 0 to 1, fading in the new
                    // icon and text.
                    mIconAnimation.change(animateIcon, ANIMATION_SPEED, ANIMATION_FACTOR, 0, 1);
                    mMyGame.SoundBank.PlayCue("Level Select");
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows the Doodle Browser.
        /// </summary>
        private void showDoodleBrowser() {
            // Choice 1 and any unrecognised choice unpause the game right here, while choice 2
            // leaves unpausing to playUserDoodle and its callbacks.
            mMyGame.pauseGame();
            DoodleBrowser dialog = new DoodleBrowser(mThumbnail, mMyGame);
            mMyGame.Dialogs.showDialog(dialog);
            dialog.setChoiceProcessor(delegate(int choice) {
                initCursorPos();
                // Choice 1 edits the selected doodle: its Guid is kept in CurrentUserDoodleGuid
                // and the screen fades to CREATE, leaving the browser flag set so it reopens
                // afterwards. Choice 2 plays the doodle with the DLC flag from its DoodleTOC
                // entry. Any other choice clears the flag so the browser is not reopened.
                if (choice == 1) {
                    mMyGame.unpauseGame();
                    mCurrentUserDoodleGuid = dialog.SelectedDoodleGuid;
                    startFadeOut(delegate
                                 {
                                     mMyGame.switchPhase(Phase.CREATE);
                                 });
                } else if (choice == 2) {
                    DoodleTOCEntry entry = mMyGame.DoodleTOC.getEntry(dialog.SelectedDoodleGuid);
                    playUserDoodle(dialog.SelectedDoodleGuid, entry.mIsDoodleFromDLCFolder);
                } else {
                    mMyGame.unpauseGame();
                    mEnterDoodleBrowser = false;
                }
            });
        }
        /// <summary>
        /// Show a simple notification message.
        /// </summary>
        /// <param name="title">Title of the notification window.</param>
        /// <param name="message">Message to be shown.</param>
        private void showNotification(string title, string message) {
            // Pauses before showing the dialog, whose close callback unpauses and re-initialises
            // the cursor.
            mMyGame.pauseGame();
            mMyGame.Dialogs.showDialog(new LiceGameConfirmDialog(title, message, false, false, mMyGame,
                                                                 delegate {
                                                                     mMyGame.unpauseGame();
                                                                     initCursorPos();
                                                                 }));
        }

        /// <summary>
        /// Animate the icon. Called by the icon animation.
        /// </summary>
        public void animateIcon(float currentValue) {
            // currentValue runs from 0 (hidden) to 1 (shown), and scale grows from 0.538461 to
            // 1.0. The text slides TEXT_ANIMATION_DISTANCE toward the icon: text for right-side
            // icons moves right by 50 times the value, and text for left-side icons moves left.
            mLevelIcon.Alpha = currentValue;
            mLevelIcon.Scale = 0.538461f + currentValue*0.461539f;
            mLevelText.Alpha = currentValue;
            mLevelTextBackground.Alpha = currentValue;
            Vector2 pos = new Vector2(mLevelTextPos.X + TEXT_ANIMATION_DISTANCE*(mLevelIcon.Pos.X > 640 ? currentValue : -currentValue), mLevelTextPos.Y);
            mLevelText.setPos(pos);
            mLevelTextBackground.setDestination(pos, mLevelText.Bounds);
        }
        /// <summary>
        /// LastCompleteLevel is read before setLevelComplete, so mFreePlayUnlocked is true only
        /// when this completion, index 24, follows a value of 23. The save is queued each time, and
        /// top scores only when a new entry is accepted.
        /// </summary>
        public void doodleComplete(int index, TimeSpan time) {
            SaveGame save = mMyGame.SaveGame;
            mFreePlayUnlocked = save.LastCompleteLevel == 23 && index == 24;
            save.setLevelComplete(index);
            mMyGame.SaveWorker.addSaveClient(save);
            if (mMyGame.TopScores.addTopscoreEntry(save.PlayerName, time)) {
                mMyGame.SaveWorker.addSaveClient(mMyGame.TopScores);
            }
        }
        /// <summary>
        /// Records the secret, grants the blue bug achievement and queues a save. The ink itself
        /// appears on the next show, through initLevelsAndInk.
        /// </summary>
        public void secretSolved(int index) {
            SaveGame save = mMyGame.SaveGame;
            save.setSecretSolved(index);
            save.achievementUnlocked(Achievement.BLUE_BUG_SECRET, 3.0f);
            mMyGame.SaveWorker.addSaveClient(save);
        }
        /// <summary>
        /// index must lie between 0 and 25, the bounds of GREYSCALE_THRESHOLDS.
        /// </summary>
        private void setGreyscaleThreshold(int index) {
            mGreyscaleEffect.Asset.Parameters["threshold"].SetValue(GREYSCALE_THRESHOLDS[index]);
        }
        /// <summary>
        /// A new UserDoodle is built for each play. If DoodleStudio.play reports success, the game
        /// unpauses and fades out, after which a UserDoodlePreparer is created for Draw to run; the
        /// callback given to play re-initialises the cursor and unpauses.
        /// </summary>
        private void playUserDoodle(Guid guid, bool isDoodleFromDLCFolder) {
            mUserDoodle = new UserDoodle(guid, isDoodleFromDLCFolder, mMyGame);
            bool success = DoodleStudio.play(false, mUserDoodle, mMyGame, delegate(int choice) {
                initCursorPos();
                mMyGame.unpauseGame();
            });
            if (success) {
                mMyGame.unpauseGame();
                startFadeOut(delegate
                             {
                                 mUserDoodlePreparer = new UserDoodlePreparer(mUserDoodle, mMyGame);
                             });
            }
        }
        #endregion

        #region Nested types

        /// <summary>
        /// A particle source fixed at one position. It registers itself in its constructor, so
        /// creating it is enough to start it, as Update does without keeping a reference.
        /// </summary>
        class SpearParticleSource : Particle2DSource {
            public SpearParticleSource(Vector2 pos, Particle2DSourceList sources, Particle2DSpawner spawner) : base(pos, 2, -1, sources, spawner) {
                sources.add(this);
            }
        }

        /// <summary>
        /// Spear particles for the bonus unlock. Lifetime, target radius, alpha and scale set below
        /// shape the burst; the colours come from PARTICLE_COLORS_SECRET.
        /// </summary>
        class SpearParticleSpawner : PointParticle2DSpawner {
            private int mColorIndex;
            private Color[] mColors;
            public SpearParticleSpawner(SafeTexture2D texture, Particle2DContainer container) : base(15, texture, Vector2.Zero, container, Louse.SPEAR_PARTICLE_IMAGE_RECTS) {
                mColors = PARTICLE_COLORS_SECRET;
                mParticleLifetime = 2;
                mTargetRadius.mValue = 1300;
                mTargetAlpha.mValue = 0;
                mTargetAlpha.mDelay = 0.5f;
                mTargetScale.mValue = 0;
                mTargetScale.mDelay = 0.25f;
                mTargetRadiusStartOffset = 130;
            }

            /// <summary>
            /// The colour index is halved, then taken modulo the 5 colours: particles 0 and 1 get
            /// colour 0, particles 2 and 3 colour 1, and particle 10 wraps back to colour 0.
            /// Rotation follows the move angle, and scale 3 offsets the one-third draw transform.
            /// </summary>
            protected override void initParticle(Particle2D particle, Vector2 pos) {
                mColor = mColors[(mColorIndex/2)%mColors.Length];
                mColorIndex++;
                base.initParticle(particle, pos);
                particle.Rotation = particle.MoveAngle;
                particle.Scale = 3;
            }
        }
        #endregion
    }
}
