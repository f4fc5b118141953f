/*
 * Runs one playable level. loadDoodle builds the pixel array mDoodleData and the lice list for a
 * user doodle (index 0), a built-in level (1 to 25) or, for any other index, the free play arena,
 * and startDoodle or startUserDoodle then opens the story or intro dialogs. Update moves a state
 * machine from START through LOADING, FADE_IN and SHOWING_START_MESSAGE. In PLAY and COMPLETE it
 * handles zoom, the side buttons, pen input for the canvas and the lice simulation, which repeats
 * per frame for fast forward. Draw stacks several sprite batches, each with its own scale and
 * rotation matrix, and finishing a level records counters and achievements in the save game.
 */
using talvidor.Properties;
using talvidor.UI;
using talvidor.TopScore;
using talvidor.Studio;
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameLib;
using GameLib.Animation;
using GameLib.Input;
using GameLib.IO;
using GameLib.Scene;
using GameLib.Particle;
using GameLib.SafeAsset;
using GameLib.UI;
using MathHelper = Microsoft.Xna.Framework.MathHelper;

namespace talvidor
{
    /// <summary>
    /// Holds the per-level state on top of the base class's canvas, view and particle fields.
    /// loadDoodle resets these fields, so a restart or a switch to another level starts from the
    /// same values.
    /// </summary>
    public class Doodle : DoodleBase
    {
        /// <summary>
        /// Levels 1 to TUTORIAL_COUNT are the tutorial levels: they open the help box when play
        /// starts and show the finish help on completion.
        /// </summary>
        private const int TUTORIAL_COUNT = 4;
        /// <summary>
        /// Tilt of the pen cursor, negative while drawing and positive while erasing; Draw
        /// multiplies it by mPenRotation, which runs between -1 and 1.
        /// </summary>
        private static readonly float PEN_MAX_ROATION = MathHelper.ToRadians(10f);
        private static readonly Color WATER_COLOR = new Color(0, 150, 255, 75);
        private static readonly Color INK_DISPLAY_EMPTY_COLOR = new Color(160, 160, 160, 160);
        private const float INK_DISPLAY_ROTATION = 1.134464f;
        /// <summary>
        /// Added to mSideButtonsAlpha once per Update call, so fading from 0 to fully visible takes
        /// about 15 updates.
        /// </summary>
        private const float SIDE_BUTTON_FADE_SPEED = 0.06666667f;

        /// <summary>
        /// Atlas regions for the large louse icon in the lice count box, its aura, and the round
        /// finish button that appears once the level is complete.
        /// </summary>
        public static readonly Rectangle LARGE_LOUSE_SOURCE_RECT = new Rectangle(625, 727, 50, 50);
        public static readonly Rectangle LARGE_LOUSE_AURA_SOURCE_RECT = new Rectangle(625, 777, 92, 92);
        public static readonly Rectangle FINISH_BUTTON_SOURCE_RECT = new Rectangle(447, 614, 139, 139);

        /// <summary>
        /// Three ink gauge variants, indexed by the cursor size that Draw picks from the zoom (0, 1
        /// or 2): the rotation origin, the atlas region, and the width in pixels the gauge keeps
        /// when the ink limit is reached.
        /// </summary>
        private static readonly Vector2[] INK_DISPLAY_ORIGINS = new Vector2[] { new Vector2(0f, 6.5f), new Vector2(0f, 9f), new Vector2(0f, 10f) };
        private static readonly Rectangle[] INK_DISPLAY_SOURCES = new Rectangle[] { new Rectangle(0, 902, 136, 12), new Rectangle(0, 886, 203, 16), new Rectangle(0, 869, 270, 17) };
        private static readonly int[] INK_DISPLAY_START = new int[] { 45, 67, 91 };

        /// <summary>
        /// Lice needed in the target to complete each level, indexed by level; startUserDoodle
        /// takes the count from the user doodle instead of reading entry 0.
        /// </summary>
        private static readonly int[] WINNING_LICE_COUNTS =
            new int[] { 1, 10, 10,

                17, 9, 18, 20, 25, 40,

                30, 35, 40, 50,

                100, 150, 250, 150,

                100, 175, 500, 1,

                399, 30, 133, 1001,

                18, 1 };

        private static readonly Color WATER_LINE_COLOR = new Color(0, 128, 255, 200);
        private static readonly Color WATER_BACK_COLOR = new Color(0, 128, 255, 100);

        /// <summary>
        /// Ink allowed on screen per level, with -1 meaning no limit; a limited level draws the ink
        /// gauge next to the cursor and animates the ink shader. The array is static, and
        /// loadDoodle overwrites entry 0 with the current user doodle's limit, storing a limit of 0
        /// as -1.
        /// </summary>
        public static readonly int[] INK_LIMIT = 
            new int[] { -1, -1,

                -1, -1, -1, -1, -1, -1,

                1500, 1800, 600, 1400,

                1500, 1500, 3900, 3500,

                3000, -1, 3700, 4000,

                400, 4000, -1, 8000,

                3500, -1, -1 };

        /// <summary>
        /// Per level, true when the lice only need simpleUpdate; false levels run the full update
        /// with teleporters, barriers and the water level. loadDoodle overwrites entry 0 for each
        /// user doodle.
        /// </summary>
        private static readonly bool[] SUPPORT_SIMPLE_UPDATE =
            new bool[] { true, true, true, true, true, true, true, true, true, true,

                false, false, false, false, true, false, true, false, false, true,

                false, true, true, true, true, false, true };

        /// <summary>
        /// HUD box that shows the louse icon followed by the text "rescued/needed".
        /// </summary>
        private class LiceCountBox : HudBox
        {
            public LiceCountBox(LiceGame myGame) : base(myGame, true) { }

            /// <summary>
            /// Draws the box frame first, then places the icon and the three text pieces from left
            /// to right, advancing x by each piece's measured width. The needed count uses the
            /// emphasis colour when mustSaveAllLice is set; Draw sets it when every louse still
            /// alive is needed.
            /// </summary>
            public void draw(SpriteBatch spriteBatch, SafeTexture2D louseTexture, String liceInTarget,
                    String winningLiceCount, bool mustSaveAllLice, SafeSpriteFont font)
            {
                draw(spriteBatch);

                Vector2 innerPos = getInnerPos();
                spriteBatch.Draw(louseTexture.Asset, innerPos, LARGE_LOUSE_SOURCE_RECT, mTextureColor);

                innerPos.X += LARGE_LOUSE_SOURCE_RECT.Width;
                innerPos.Y += 5;

                spriteBatch.DrawString(font.Asset, liceInTarget, innerPos, mTextColor);
                innerPos.X += font.Asset.MeasureString(liceInTarget).X;
                spriteBatch.DrawString(font.Asset, "/", innerPos, mTextColor);
                innerPos.X += font.Asset.MeasureString("/").X;
                spriteBatch.DrawString(font.Asset, winningLiceCount, innerPos, mustSaveAllLice
                        ? mEmphasisTextColor : mTextColor);
            }

            /// <summary>
            /// Width is a padding of 50, plus the icon width, plus the text width rounded to the
            /// nearest pixel. Callers pass the whole "rescued/needed" string so both numbers fit;
            /// for example, a text 80.4 wide gives 50 + 50 + 80 = 180.
            /// </summary>
            public void setWidth(String liceInTarget, SafeSpriteFont font, bool allowShrink)
            {
                setWidth(50 + LARGE_LOUSE_SOURCE_RECT.Width
                        + (int)(font.Asset.MeasureString(liceInTarget).X + 0.5f), allowShrink);
            }
        }

        /// <summary>
        /// HUD box for the play time text, drawn without an icon.
        /// </summary>
        private class TimeCountBox : HudBox
        {
            public TimeCountBox(LiceGame myGame) : base(myGame, false) { }

            public void draw(SpriteBatch spriteBatch, String time, SpriteFont font)
            {
                draw(spriteBatch);

                Vector2 innerPos = getInnerPos();
                innerPos.Y += 5;

                spriteBatch.DrawString(font, time, innerPos, mTextColor);
            }

            /// <summary>
            /// Same sizing rule as the lice box without the icon width: 50 plus the text width
            /// rounded to the nearest pixel.
            /// </summary>
            public void setWidth(String time, SafeSpriteFont font, bool allowShrink)
            {
                setWidth(50 + (int)(font.Asset.MeasureString(time).X + 0.5f), allowShrink);
            }
        }

        /// <summary>
        /// Lifecycle of a level, in the order Update expects. Code compares states with &lt;, &lt;=
        /// and &gt;=, so the order of the members matters; for example, every state before PLAY
        /// only runs the load and intro update.
        /// </summary>
        public enum State
        {
            START, LOADING, FADE_IN, SHOWING_START_MESSAGE, PLAY, COMPLETE, FINISHED
        }

        /// <summary>
        /// Particle source that adds itself to the given source list when constructed, so callers
        /// only create it with new and keep no reference.
        /// </summary>
        private class SparkParticleSource : Particle2DSource
        {
            public SparkParticleSource(Vector2 pos, float duration, Particle2DSourceList sources, Particle2DSpawner spawner)
                : base(pos, duration, -1f, sources, spawner)
            {
                sources.add(this);
            }
        }

        /// <summary>
        /// Spawner for the blue sparks shown when a louse is painted over. Its particles fade and
        /// shrink to zero after a half-second delay, turn twice, live one second and head for a
        /// radius of 100.
        /// </summary>
        private class SparkParticleSpawner : PointParticle2DSpawner
        {
            public SparkParticleSpawner(SafeTexture2D texture, Particle2DContainer container)
                : base(3, texture, Vector2.Zero, container, new Rectangle[] { DoodleBase.SPARK_PARTICLE_IMAGE_RECT })
            {
                mColor = Color.Blue;
                mTargetAlpha.mValue = 0f;
                mTargetAlpha.mDelay = 0.5f;
                mTargetScale.mValue = 0f;
                mTargetScale.mDelay = 0.5f;
                mTargetRotation.mValue = MathHelper.TwoPi * 2;
                mParticleLifetime = 1f;
                mTargetRadius.mValue = 100f;
            }
        }

        /// <summary>
        /// Source for the flower burst around the finish button; it adds itself to the source list
        /// like the spark source does.
        /// </summary>
        private class DoodleCompleteParticleSource : Particle2DSource
        {
            public DoodleCompleteParticleSource(Vector2 pos, Particle2DSourceList sources, Particle2DSpawner spawner)
                : base(pos, -1f, -1f, sources, spawner)
            {
                sources.add(this);
            }
        }

        /// <summary>
        /// Spawner that uses the louse flower atlas regions. Its particles live three seconds, fade
        /// after half a second and move out to a radius of 80 from a start offset of 20.
        /// </summary>
        private class DoodleCompleteParticleSpawner : PointParticle2DSpawner
        {
            public DoodleCompleteParticleSpawner(SafeTexture2D texture, Particle2DContainer container)
                : base(1, texture, Vector2.Zero, container, Louse.FLOWER_SOURCE_RECTS)
            {
                mTargetAlpha.mValue = 0f;
                mTargetAlpha.mDelay = 0.5f;
                mTargetScale.mValue = 0f;
                mTargetScale.mDelay = 0f;
                mTargetRotation.mValue = MathHelper.TwoPi * 2f;
                mParticleLifetime = 3f;
                mTargetRadius.mValue = 80f;
                mTargetRadiusStartOffset = 20f;
            }

            protected override void initParticle(Particle2D particle, Vector2 pos)
            {
                mColor = new Color(251, 230, 0);
                base.initParticle(particle, pos);
            }
        }

        /// <summary>
        /// Divisor for the idle ink animation in Update; it is randomised to a value between 0.2
        /// and 1.7 each time a new idle threshold is picked.
        /// </summary>
        private float mInkAnimationIntensityAnimationSpeed = 0.25f;
        /// <summary>
        /// What the mouse buttons ask the pen to do; Update turns it into the pen tilt animation,
        /// and Draw uses it to choose the cursor sprite.
        /// </summary>
        public enum PenAction
        {
            NONE, DRAW, ERASE
        }

        public State CurrentState
        {
            get { return mState; }
        }
        public int WinningLiceCount
        {
            get { return mWinningLiceCount; }
        }
        /// <summary>
        /// Lice not yet dead, including those already in the target.
        /// </summary>
        public int RemainingLiceCount
        {
            get { return mLice.Count - mDeadLiceCount; }
        }
        public bool SecretSolvedThisTime
        {
            get { return mSecretSolvedThisTime; }
            set { mSecretSolvedThisTime = value; }
        }
        public UserDoodle UserDoodle
        {
            get { return mUserDoodle; }
        }
        private ContentManager Content { get { return mMyGame.Content; } }

        protected DoodleLoader mDoodleLoader;

        /// <summary>
        /// Every louse of the level. The last entry is flagged blue, and on level 25 it is the only
        /// louse awake at the start.
        /// </summary>
        private List<Louse> mLice;

        private SafeTexture2D mLouseLargeTexture;

        /// <summary>
        /// Taken from the user doodle; when set, Draw shows the doodle data texture instead of the
        /// large level image.
        /// </summary>
        private bool mShowDebugInk;

        private SafeEffect mInkInPenEffect;
        /// <summary>
        /// Passed to the shader as "threshold". It wraps between 0 and 1 while drawing or erasing,
        /// and is parked at 10 during the idle pause.
        /// </summary>
        private float mInkAnimationThreshold;
        private float mInkAnimationIntensity;
        /// <summary>
        /// Idle animation bookkeeping: the idle time counts up to 1 before a new random threshold
        /// is picked, and the flag alternates between a low and a high threshold range.
        /// </summary>
        private float mInkAnimationIdleTime;
        private bool mInkAnimationIdleFlag;

        private GenericAnimation mPenAnimation;
        /// <summary>
        /// Between -1 (drawing) and 1 (erasing), driven by mPenAnimation; Draw multiplies it by
        /// PEN_MAX_ROATION while the animation runs.
        /// </summary>
        private float mPenRotation;
        private PenAction mLastPenAction;
        /// <summary>
        /// Last cursor movement, reused when the cursor has not moved this update.
        /// </summary>
        private Vector2 mLastPenMoveDir;

        /// <summary>
        /// Scales for the two coordinate spaces. The canvas and cursor use canvas pixels scaled by
        /// mZoom, while the large background, particles and water use a space three times larger,
        /// scaled by mZoom / 3.
        /// </summary>
        private Matrix mZoomGrowMatrix;
        private Matrix mZoomShrinkMatrix;

        /// <summary>
        /// 1 normally and FAST_FORWARD_FACTOR in fast forward; Update repeats the simulation, the
        /// timer and the particles this many times per frame.
        /// </summary>
        private int mLiceIterations;

        private int mDeadLiceCount;
        private String mLiceInTargetText;
        private String mWinningLiceCountText;
        private LiceCountBox mLiceCountBox;
        private TimeCountBox mTimeCountBox;
        private TimeSpan mTime;
        private String mTimeText;

        private HelpBox mHelpMessage;
        private bool mShowHelpMessage = false;

        /// <summary>
        /// Water surface in large-image coordinates (three times canvas pixels). Only level 18
        /// moves it, and the lice receive it divided by 3.
        /// </summary>
        private float mWaterLevel;
        private SafeTexture2D mWaterTexture;

        /// <summary>
        /// Created only for level 23; null on every other level.
        /// </summary>
        private Hourglass mHourglass;

        /// <summary>
        /// The rotation animation runs from 0 to Pi or back. The three matrices rotate around the
        /// screen centre in the large space, the canvas space and the zoomed lice space.
        /// </summary>
        private bool mIsRotated;
        private GenericAnimation mRotationAnimation;
        private Matrix mRotationMatrixForLarge;
        private Matrix mRotationMatrixForSmall;
        private Matrix mRotationMatrixForZoom;

        private bool mSupportSimpleUpdate;

        /// <summary>
        /// Created only when the free play arena is loaded; saveFreePlayArena hands it to the save
        /// worker.
        /// </summary>
        private FreePlaySave mFreePlaySave;

        /// <summary>
        /// Finish button and its animations. Animation 1 pops the button in, 2 keeps it wobbling in
        /// a loop once 1's rotation ends, 3 shrinks it away on finish, and 4 pulses while the mouse
        /// hovers over it.
        /// </summary>
        private Sprite mDoodleFinishedButton;
        private AnimationContainer mDoodleFinishButtonAnimation1;
        private RotateAnimation2D mDoodleFinishButtonAnimation2;
        private UniformScaleAnimation mDoodleFinishButtonAnimation3;
        private UniformScaleAnimation mDoodleFinishButtonAnimation4;
        private Particle2DContainer mDoodledFinishParticleContainer;

        private UI.SideButton mFastForwardButton;
        private UI.SideButton mUndoRedoButton;
        private UI.SideButton mPauseButton;
        private UI.SideButton mMoveSideButtonsButton;
        private UI.SideButton.Type mSideButtonType;
        /// <summary>
        /// Visibility of the side buttons, from 0 to 3. Draw clamps it to 1, so values above 1 act
        /// as a hold time before the fade-out starts.
        /// </summary>
        private float mSideButtonsAlpha;
        /// <summary>
        /// Set after the side buttons move, so the click that moved them counts as over a button
        /// until the left button is released and does not draw on the canvas.
        /// </summary>
        private bool mWaitForButtonReleaseAfterSideButtonPosToggle;
        /// <summary>
        /// Play time when the first barrier was removed, or zero while none has been removed.
        /// </summary>
        private TimeSpan mTimeAtFirstBarrierRemoval;

        private State mState;
        private int mWinningLiceCount;

        private bool mSecretSolvedThisTime;

        private UserDoodle mUserDoodle;

        private KeyControl mZoomInKey1 = KeyControl.getControl(Keys.Up);
        private KeyControl mZoomInKey2 = KeyControl.getControl(Keys.W);
        private KeyControl mZoomOutKey1 = KeyControl.getControl(Keys.Down);
        private KeyControl mZoomOutKey2 = KeyControl.getControl(Keys.S);
        private KeyControl mPauseKey1 = KeyControl.getControl(Keys.Escape);
        private KeyControl mUndoKey1 = KeyControl.getControl(Keys.Left);
        private KeyControl mUndoKey2 = KeyControl.getControl(Keys.A);
        private KeyControl mFastForwardKey1 = KeyControl.getControl(Keys.Right);
        private KeyControl mFastForwardKey2 = KeyControl.getControl(Keys.D);

        /// <summary>
        /// One flag for each built-in level from 1 to 24 solved since this object was created; the
        /// flags are not saved.
        /// </summary>
        private bool[] mDoodleSolvedInThisSession = new bool[24];

        /// <summary>
        /// Creates only the objects that need no loaded content. Initialize must run before any
        /// level is loaded, because loadDoodle uses the boxes, buttons and animations made there.
        /// </summary>
        public Doodle(LiceGame myGame) : base(myGame)
        {
            mLice = new List<Louse>();
            mWaterTexture = SafeTexture2D.get("Images/white", Content);
            mRotationAnimation = new GenericAnimation();
            mDoodledFinishParticleContainer = new Particle2DContainer(mMyGame);
            mPenAnimation = new GenericAnimation();
        }

        public override void Initialize()
        {
            base.Initialize();

            mLouseLargeTexture = SafeTexture2D.get("Images/Pen Without Ink Window", Content);

            mLiceCountBox = new LiceCountBox(mMyGame);
            mTimeCountBox = new TimeCountBox(mMyGame);

            mHelpMessage = new HelpBox(mMyGame);

            // Starting from LEFT makes the first toggle put the side buttons on the right, and the
            // toggle creates all four buttons.
            mSideButtonType = UI.SideButton.Type.LEFT;
            toggleSideButtonPos();

            mDoodleFinishedButton = new Sprite("Images/Pen With Ink Window", new Vector2(1152f, 200f), FINISH_BUTTON_SOURCE_RECT,
                    Color.White, Content);

            mDoodleFinishButtonAnimation1 = new AnimationContainer();

            // Pop-in scale: the keys overshoot to 1.2, then settle through 0.9, 1.1 and 0.95 to
            // 1.0.
            UniformScaleAnimation ua1 = new UniformScaleAnimation();
            ua1.init(mDoodleFinishedButton, 0f);
            ua1.addScales(0.4f, 2f, 1.2f);
            ua1.addScales(0.04f, 2f, 0.9f);
            ua1.addScales(0.04f, 2f, 1.1f);
            ua1.addScales(0.04f, 2f, 0.95f);
            ua1.addScales(0.04f, 2f, 1.0f);
            mDoodleFinishButtonAnimation1.add(ua1);

            // Rotation that runs alongside the pop-in scale; when it ends, its EndDelegate starts
            // the looping wobble.
            RotateAnimation2D ra1 = new RotateAnimation2D();
            ra1.init(mDoodleFinishedButton, 0f);
            ra1.addRotateBy(0.56f, 0.5f, -13.194689f);
            ra1.addRotateBy(0.75f, 3, MathHelper.TwoPi / 10);

            mDoodleFinishButtonAnimation1.add(ra1);

            mDoodleFinishButtonAnimation2 = new RotateAnimation2D();
            mDoodleFinishButtonAnimation2.init(mDoodleFinishedButton, 0f);
            mDoodleFinishButtonAnimation2.addRotateBy(10, 1f, 0f);
            mDoodleFinishButtonAnimation2.addRotateBy(0.5f, 0.5f, -6.9115043f);
            mDoodleFinishButtonAnimation2.addRotateBy(0.75f, 3, MathHelper.TwoPi / 10);
            mDoodleFinishButtonAnimation2.Loop = true;

            // Chains the looping wobble to the end of the intro rotation, so the loop starts only
            // after that rotation is done.
            ra1.EndDelegate = (float totalProgress) =>
            {
                mDoodleFinishButtonAnimation2.start();
            };

            // Shrinks the button from 1 to 0 after the level is finished.
            mDoodleFinishButtonAnimation3 = new UniformScaleAnimation();
            mDoodleFinishButtonAnimation3.init(mDoodleFinishedButton, 1f);
            mDoodleFinishButtonAnimation3.addScales(0.3f, 2f, 0f);

            // Hover pulse between 0.97 and 1.03; Update stops it and resets the scale to 1 when
            // the mouse leaves the button.
            mDoodleFinishButtonAnimation4 = new UniformScaleAnimation();
            mDoodleFinishButtonAnimation4.init(mDoodleFinishedButton, 1f);
            mDoodleFinishButtonAnimation4.addScales(0.15f, 1f, 1.03f, 1f, 0.97f, 1f);
            mDoodleFinishButtonAnimation4.Loop = true;

            // The loader gets a reference to this object; startDoodle and the intro dialog pass
            // the loader on.
            mDoodleLoader = new DoodleLoader(this, mMyGame);

            mInkInPenEffect = SafeEffect.get("FX/InkInPen", Content);
            // The technique is chosen once here; Draw only sets the parameters and begins pass 0.
            mInkInPenEffect.Asset.CurrentTechnique = mInkInPenEffect.Asset.Techniques["InkInPen"];
        }

        public override void loadDoodle(int index, ContentManager content)
        {
            base.loadDoodle(index, content);

            // Resets the HUD so a restart starts from 0 lice in the target and 00:00; here the box
            // widths are set with allowShrink true, unlike the updates during play.
            mShowHelpMessage = false;
            mDeadLiceCount = 0;
            mLiceInTargetText = "0";
            mWinningLiceCountText = mWinningLiceCount.ToString();
            mLiceCountBox.setWidth(mLiceInTargetText + "/" + mWinningLiceCountText, mMyGame.StandardFont, true);

            mTime = default(TimeSpan);
            mTimeText = "00:00";
            mTimeCountBox.setWidth(mTimeText, mMyGame.StandardFont, true);

            // Hides the finish button and stops its animations and particles left over from a
            // previous completion.
            mDoodleFinishedButton.Scale = 0f;
            mDoodleFinishedButton.Rotation = 0f;
            mDoodleFinishButtonAnimation1.stop();
            mDoodleFinishButtonAnimation2.stop();
            mDoodleFinishButtonAnimation3.stop();
            mDoodledFinishParticleContainer.reset();

            // Rebuilds the view and scale matrices from the current view position and zoom.
            mViewTranslateMatrix = Matrix.CreateTranslation(mViewPos);
            mZoomGrowMatrix = Matrix.CreateScale(mZoom);
            mZoomShrinkMatrix = Matrix.CreateScale(mZoom / 3f);

            // User doodle. The stored data may still mark cells as occupied by lice, so those
            // cells are first turned back into their plain colours. Lice are then created at the
            // final positions of the studio lice, and the cells under them are marked again,
            // counting lice that start on a target colour.
            if (index == 0)
            {
                mDoodleData = mUserDoodle.DoodleData;
                for (int i = 0; i < mDoodleData.Length; i++)
                {
                    if (mDoodleData[i] == LOUSE_ON_HONEY)
                    {
                        mDoodleData[i] = TARGET_YELLOW;
                    }
                    else if (mDoodleData[i] == LOUSE_ON_CYAN)
                    {
                        mDoodleData[i] = NO_DRAW_CYAN;
                    }
                    else if (mDoodleData[i] == LOUSE_ON_WHITE)
                    {
                        mDoodleData[i] = CANVAS_WHITE;
                    }
                }
                mLice.Clear();
                Louse.recycleLice();
                foreach (StudioLouse sl in mUserDoodle.getLice())
                {
                    Point p = sl.getFinalPos();
                    mLice.Add(Louse.getLouse(p, mDoodleData[posToIndex(p.X, p.Y)], mMyGame));
                }
                // Flags the last louse as blue. The list must hold at least one louse here, or
                // indexing Count - 1 fails.
                mLice[mLice.Count - 1].BlueLouse = true;

                foreach (Louse l in mLice)
                {
                    Vector2 pos = l.Pos;
                    int i = posToIndex((int)pos.X, (int)pos.Y);
                    if (isTargetColor(mDoodleData[i]))
                    {
                        mDoodleData[i] = LOUSE_ON_HONEY;
                        mLiceInTargetCount++;
                    }
                    else if (isNoDraw(i))
                    {
                        mDoodleData[i] = LOUSE_ON_CYAN;
                    }
                    else
                    {
                        mDoodleData[i] = LOUSE_ON_WHITE;
                    }
                }

                mLiceInTargetText = mLiceInTargetCount.ToString();
                mLiceCountBox.setWidth(mLiceInTargetText + "/" + mWinningLiceCountText, mMyGame.StandardFont, true);

                // These static tables keep per-level settings, and entry 0 is rewritten for each
                // user doodle. An ink limit of 0 means none and is stored as -1.
                SUPPORT_SIMPLE_UPDATE[0] = mUserDoodle.supportsSimpleUpdate();
                INK_LIMIT[0] = mUserDoodle.InkLimit == 0 ? -1 : mUserDoodle.InkLimit;
            }
            else if (index < 26)
            {
                // Built-in level: a louse starts on every cell marked LOUSE_ON_WHITE or
                // LOUSE_ON_CYAN, and each louse gets the plain colour under it.
                mDoodleData = content.Load<Color[]>("Images/Doodles/Doodle" + index);
                LargeTexture.sDoodleTexture.init("Images/Doodles/Doodle" + index + "Large", mMyGame);

                mLice.Clear();
                Louse.recycleLice();
                for (int i = 0; i < COUNT; i++)
                {
                    if (mDoodleData[i] == LOUSE_ON_WHITE)
                    {
                        mLice.Add(Louse.getLouse(indexToPos(i), DoodleBase.CANVAS_WHITE, mMyGame));
                    }
                    else if (mDoodleData[i] == LOUSE_ON_CYAN)
                    {
                        mLice.Add(Louse.getLouse(indexToPos(i), DoodleBase.NO_DRAW_CYAN, mMyGame));
                    }
                }

                // Level 25 starts with every louse asleep except the last one; wakeUpSleepingLice
                // wakes the lice it comes near.
                if (mIndex == 25)
                {
                    for (int i = 0; i < mLice.Count - 1; i++)
                    {
                        mLice[i].Sleeping = true;
                    }
                }

                //always (re)set the flag in case this is a doodle restart + the last louse just got added.
                mLice[mLice.Count - 1].BlueLouse = true;
            }
            else
            {
                // Any other index is the free play arena; its lice come from loadFreePlayLice or
                // initFreePlayLice.
                LargeTexture.sDoodleTexture.init("Images/Doodles/Free Play Arena Large", mMyGame);
                mFreePlaySave = new FreePlaySave(mMyGame);
            }

            // Minimum wait between louse sounds. For a user doodle it grows with the louse count;
            // for example, 1000 lice give 1000 / 2000 * 70 + 10 = 45. From here on the checks read
            // mIndex, not the parameter.
            if (mIndex == 0)
            {
                Louse.sWaitUntilNextSoundDuration = mLice.Count / 2000f * 70f + 10f;
            }
            else if (mIndex == 25)
            {
                Louse.sWaitUntilNextSoundDuration = 10f;
            }
            //some doodles contain a lot of lice, so play the sound very rarely
            else if (mIndex == 19)
            {
                Louse.sWaitUntilNextSoundDuration = 15f;
            }
            else if (mIndex == 24)
            {
                Louse.sWaitUntilNextSoundDuration = 40f;
            }
            else if (mIndex == 26)
            {
                Louse.sWaitUntilNextSoundDuration = 360f;
            }
            else
            {
                Louse.sWaitUntilNextSoundDuration = 10f;
            }

            // Teleporters and barriers are looked up by level; the teleporter lists are only
            // replaced when initTeleporters returns true.
            if (Teleporter.initTeleporters(mIndex, mMyGame))
            {
                mTeleportEntries = Teleporter.sTeleportEntries;
                mTeleportExits = Teleporter.sTeleportExits;
            }
            mBarriers = Barrier.initBarriers(mIndex, this, mMyGame);

            // Level 18 starts its water at 1944 in large coordinates, which is 648 canvas pixels;
            // elsewhere 3000 puts it below the 2160-high large image.
            if (mIndex == 18)
            {
                mWaterLevel = 1944f;
            }
            else
            {
                mWaterLevel = 3000f;
            }

            if (mIndex == 23)
            {
                mHourglass = new Hourglass(mMyGame);
            }
            else
            {
                mHourglass = null;
            }

            mIsRotated = false;
            mRotationMatrixForLarge = Matrix.Identity;
            mRotationMatrixForSmall = Matrix.Identity;
            mRotationMatrixForZoom = Matrix.Identity;
            // Read after entry 0 may have been rewritten above.
            mSupportSimpleUpdate = SUPPORT_SIMPLE_UPDATE[mIndex];

            mSecretSolvedThisTime = false;

            // Fast forward is switched off and the undo icon reset for each load or reload.
            mLiceIterations = 1;
            mFastForwardButton.setBackgroundColor(LiceGameDialog.BUTTON_COLOR_1);
            mUndoRedoButton.setIconMirrored(false);
            setAutoScrollSpeed(mMyGame.LocalSaveData.AutoScrollSpeed);
            mSideButtonsAlpha = 1f;

            mLastPenMoveDir = Vector2.UnitX;
            mLastPenAction = PenAction.NONE;
            mPenRotation = 0f;
            mPenAnimation.stop();
            mTimeAtFirstBarrierRemoval = TimeSpan.Zero;
        }

        /// <summary>
        /// Starts a built-in level: the winning count comes from WINNING_LICE_COUNTS, and any
        /// previous user doodle is dropped. A restart goes straight to the load and intro dialog;
        /// otherwise the story dialog opens first and receives the loader.
        /// </summary>
        public void startDoodle(int index, bool isRestart, bool comingFromLevelSelect)
        {
            Visible = true;
            Enabled = true;

            mState = State.START;
            mWinningLiceCount = WINNING_LICE_COUNTS[index];
            mUserDoodle = null;
            mShowDebugInk = false;

            if (isRestart)
            {
                showLoadAndIntroMessage(index, true, true);
            }
            else
            {
                mMyGame.Dialogs.showDialog(new StoryDialog(mDoodleLoader, index, false, !comingFromLevelSelect, mMyGame));
            }
        }

        /// <summary>
        /// Starts a user doodle as level 0. The winning count and the debug-ink flag come from the
        /// doodle, and loading always starts.
        /// </summary>
        public void startUserDoodle(UserDoodle doodle, bool isRestart)
        {
            Visible = true;
            Enabled = true;

            mState = State.START;
            mUserDoodle = doodle;
            mWinningLiceCount = mUserDoodle.WinningLiceCount;
            mShowDebugInk = mUserDoodle.ShowDebugInk;

            showLoadAndIntroMessage(0, true, isRestart);
        }

        public void stopDoodle()
        {
            Visible = false;
            Enabled = false;
        }

        /// <summary>
        /// Only asks the loader's worker thread to exit once a loader exists, which is after
        /// Initialize.
        /// </summary>
        public void stopDoodleLoader()
        {
            if (mDoodleLoader != null)
            {
                mDoodleLoader.exitWorkerThread();
            }
        }

        public void loadingHasStarted()
        {
            mState = State.LOADING;
        }

        /// <summary>
        /// The dialog gets the loader only when it must start loading. When the dialog closes, play
        /// begins: the start sound depends on the level, and the current mouse is stored as the
        /// cursor, last mouse and wheel value, so the first PLAY update sees no stale movement or
        /// wheel change that would pan or zoom.
        /// </summary>
        public void showLoadAndIntroMessage(int index, bool mustStartLoading, bool startMessageInDimState)
        {
            IDialog dialog = new UI.DoodleLoadAndIntroMessage(mustStartLoading ? mDoodleLoader : null,
                    index, mWinningLiceCount, startMessageInDimState, mMyGame, delegate(int choice)
                    {
                        if (mIndex < 25)
                        {
                            mMyGame.SoundBank.PlayCue("Level Start");
                        }
                        else
                        {
                            mMyGame.SoundBank.PlayCue("Wake Up");
                        }

                        mState = State.PLAY;
                        MouseState mouse = GameBase.getMouse();
                        mCursorPos = new Vector2(mouse.X, mouse.Y);
                        mLastMouse = mouse;
                        mScrollWheelValue = mouse.ScrollWheelValue;

                        // Tutorial levels 1 to 4 open their help box as soon as play starts.
                        if (mIndex > 0 && mIndex <= TUTORIAL_COUNT)
                        {
                            showHelpMessage(false);
                        }
                    });

            mMyGame.Dialogs.showDialog(dialog);
        }

        /// <summary>
        /// True only after the fade-in has finished and before the intro dialog switches to PLAY.
        /// </summary>
        public bool isReadyForPlay()
        {
            return mState == State.SHOWING_START_MESSAGE;
        }

        /// <summary>
        /// Reopens the help box so it is laid out in the new language, keeping the finish text if
        /// the level is complete.
        /// </summary>
        public void languageWasChanged()
        {
            if (mShowHelpMessage && mState < State.FINISHED)
            {
                showHelpMessage(mState == State.COMPLETE);
            }
        }

        /// <summary>
        /// Advances the states before play. Once the loader reports it is done, the screen fades in
        /// by 10 alpha per update, so 255 reaches 0 after 26 updates (the last step clamps -5 to
        /// 0), and the start message may then be shown.
        /// </summary>
        private void updateDuringLoadAndIntro()
        {
            switch (mState)
            {
                case State.LOADING:
                    if (!mDoodleLoader.Loading)
                    {
                        mFadeInAndOutAlpha = 255;
                        mState = State.FADE_IN;
                    }
                    break;
                case State.FADE_IN:
                    mFadeInAndOutAlpha = (byte)Math.Max(mFadeInAndOutAlpha - 10, 0);
                    if (mFadeInAndOutAlpha == 0)
                    {
                        mState = State.SHOWING_START_MESSAGE;
                    }
                    break;
            }
        }

        /// <summary>
        /// Order of work in play: zoom or rotation animation, input and side buttons, cursor and
        /// pen, ink animation, HUD placement and finish button, then the simulation repeated
        /// mLiceIterations times, and last the win, lose and timer checks.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (mState < State.PLAY)
            {
                updateDuringLoadAndIntro();
                return;
            }

            // While the game is paused nothing advances, not even the play timer.
            if (mMyGame.isPaused())
            {
                return;
            }

            KeyboardState key = Keyboard.GetState();
            MouseState mouse = GameBase.getMouse();

            // The rotation and zoom animations exclude each other and block all canvas input; at
            // most one of them updates per frame.
            bool isRotating = mRotationAnimation.isRunning();
            bool isZooming = mZoomAnimation.isRunning();
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (mPenAnimation.isRunning())
            {
                mPenAnimation.update(elapsed);
            }

            if (isRotating)
            {
                mRotationAnimation.update(elapsed);
            }
            else if (isZooming)
            {
                mZoomAnimation.update(elapsed);
            }
            else if (mZoomOutKey1.isTriggered(key, elapsed) || mZoomOutKey2.isTriggered(key, elapsed)
                    || mouse.ScrollWheelValue < mScrollWheelValue)
            {
                // Scrolling the wheel down or pressing a zoom-out key lowers the zoom by one step.
                changeZoom(-1);
            }
            else if (mZoomInKey1.isTriggered(key, elapsed) || mZoomInKey2.isTriggered(key, elapsed)
                    || mouse.ScrollWheelValue > mScrollWheelValue)
            {
                changeZoom(1);
            }
            // The wheel value is stored every frame, so only a change since the previous frame
            // zooms.
            mScrollWheelValue = mouse.ScrollWheelValue;

            if (!isRotating && !isZooming)
            {
                if (mState == State.PLAY || mState == State.COMPLETE)
                {
                    // While a stroke is in progress the side buttons are neither updated nor
                    // clickable, and they fade out.
                    bool isDrawing = mCanvas.Drawing;
                    bool undoTriggered = false;
                    bool isOverSideButton = false;

                    if (!isDrawing)
                    {
                        UI.SideButton.State sideButtonState = mPauseButton.update(mouse, elapsed);
                        isOverSideButton |= sideButtonState != UI.SideButton.State.OUTSIDE;
                        // Opening the pause dialog ends this update early and skips the simulation
                        // for this frame.
                        if (sideButtonState == UI.SideButton.State.CLICKED || mPauseKey1.isTriggered(key, elapsed))
                        {
                            mMyGame.SoundBank.PlayCue("Dialog Select");
                            mMyGame.Dialogs.showDialog(new PauseDialog(this, mMyGame));
                            return;
                        }
                        sideButtonState = mFastForwardButton.update(mouse, elapsed);
                        isOverSideButton |= sideButtonState != UI.SideButton.State.OUTSIDE;
                        if (sideButtonState == UI.SideButton.State.CLICKED || mFastForwardKey1.isTriggered(key, elapsed)
                                || mFastForwardKey2.isTriggered(key, elapsed))
                        {
                            toggleFastForward(true);
                        }
                        sideButtonState = mUndoRedoButton.update(mouse, elapsed);
                        isOverSideButton |= sideButtonState != UI.SideButton.State.OUTSIDE;
                        // Undo does not run here; the flag goes to the canvas update below.
                        undoTriggered = sideButtonState == UI.SideButton.State.CLICKED || mUndoKey1.isTriggered(key, elapsed)
                                || mUndoKey2.isTriggered(key, elapsed);
                        sideButtonState = mMoveSideButtonsButton.update(mouse, elapsed);
                        isOverSideButton |= sideButtonState != UI.SideButton.State.OUTSIDE;
                        if (sideButtonState == UI.SideButton.State.CLICKED)
                        {
                            mMyGame.SoundBank.PlayCue("Dialog Change");
                            toggleSideButtonPos();
                        }

                        // Fades in while not drawing. Once the alpha passes 1 it jumps to 3, and
                        // because Draw clamps it to 1, the buttons then stay fully visible for (3
                        // - 1) / 0.0667 = 30 drawing updates before the fade-out begins.
                        if (mSideButtonsAlpha < 3f)
                        {
                            mSideButtonsAlpha += SIDE_BUTTON_FADE_SPEED;
                            if (mSideButtonsAlpha > 1f)
                            {
                                mSideButtonsAlpha = 3f;
                            }
                        }
                    }
                    else if (mSideButtonsAlpha > 0f)
                    {
                        mSideButtonsAlpha = Math.Max(0f, mSideButtonsAlpha - SIDE_BUTTON_FADE_SPEED);
                    }

                    // Until the left button is released after moving the side buttons, the cursor
                    // counts as over a button, so that click cannot draw.
                    if (mWaitForButtonReleaseAfterSideButtonPosToggle)
                    {
                        mWaitForButtonReleaseAfterSideButtonPosToggle = mouse.LeftButton == ButtonState.Pressed;
                        isOverSideButton |= mWaitForButtonReleaseAfterSideButtonPosToggle;
                    }

                    // In COMPLETE the finish button reacts within 60 pixels of its position. A
                    // fresh left press finishes the level and ends this update; hovering with no
                    // button held starts the pulse.
                    if (mState == State.COMPLETE)
                    {
                        Vector2 mousePos = new Vector2(mouse.X, mouse.Y);

                        if ((mousePos - mDoodleFinishedButton.Pos).Length() <= 60f)
                        {
                            isOverSideButton = true;
                            if (mLastMouse.LeftButton == ButtonState.Released && mouse.LeftButton == ButtonState.Pressed)
                            {
                                doodleFinished(false);
                                return;
                            }
                            else if (mouse.LeftButton == ButtonState.Released && mouse.RightButton == ButtonState.Released
                                    && !mDoodleFinishButtonAnimation4.isRunning())
                            {
                                mDoodleFinishButtonAnimation4.start();
                                mMyGame.SoundBank.PlayCue("Button Mouse Over");
                            }
                        }
                        else if (mDoodleFinishButtonAnimation4.isRunning())
                        {
                            mDoodleFinishButtonAnimation4.stop();
                            mDoodleFinishedButton.Scale = 1f;
                        }
                    }

                    // Space plus a mouse button pans by the mouse movement instead of drawing; at
                    // zoom 1 there is nothing to pan.
                    if (key.IsKeyDown(Keys.Space) && (mouse.LeftButton == ButtonState.Pressed || mouse.RightButton == ButtonState.Pressed))
                    {
                        if (mZoom > 1f)
                        {
                            panCanvas(mouse.X - mLastMouse.X, mouse.Y - mLastMouse.Y);
                        }
                    }
                    else
                    {
                        //update the mCursorPos and notify the canvas about it, so it can extend its update area
                        //if necessary once it updates its texture (we can't update the texture now because we're
                        //in the middle of a begin/end block.

                        Vector2 oldCursorPos = mCursorPos;
                        // Cursor in canvas pixels; for example, a view x of -100, mouse x 300 and
                        // zoom 2 give (100 + 300) / 2 = 200.
                        mCursorPos.X = (-mViewPos.X + mouse.X) / mZoom;
                        mCursorPos.Y = (-mViewPos.Y + mouse.Y) / mZoom;
                        // While drawing, isOverSideButton is passed as false, so a stroke
                        // continues across the buttons.
                        mCanvas.update(mCursorPos, oldCursorPos, mIsRotated, key, mouse, isDrawing ? false : isOverSideButton, undoTriggered, elapsed);
                        if (!isOverSideButton)
                        {
                            // Edge auto-scroll, halved while a mouse button is held. The factor
                            // (int)mZoom - 1 is 0 for zooms below 2, 1 at zoom 2 and 2 at zoom 3,
                            // so scrolling starts only at zoom 2 and is twice as fast at zoom 3.
                            if (mZoom > 1f)
                            {
                                float moveX = 0f;
                                float moveY = 0f;

                                if (mouse.X < AUTO_SCROLL_BORDER)
                                {
                                    moveX = mAutoScrollSpeed * AUTO_SCROLL_STEP * (((int)mZoom) - 1)
                                            / (mouse.LeftButton == ButtonState.Pressed || mouse.RightButton == ButtonState.Pressed ? 2
                                            : 1);
                                }
                                else if (mouse.X > WIDTH - (isOverSideButton ? AUTO_SCROLL_BORDER_IN_BUTTONS : AUTO_SCROLL_BORDER))
                                {
                                    moveX = -mAutoScrollSpeed * AUTO_SCROLL_STEP * (((int)mZoom) - 1)
                                            / (mouse.LeftButton == ButtonState.Pressed || mouse.RightButton == ButtonState.Pressed ? 2
                                            : 1);
                                }
                                if (mouse.Y < AUTO_SCROLL_BORDER)
                                {
                                    moveY = mAutoScrollSpeed * AUTO_SCROLL_STEP * (((int)mZoom) - 1)
                                            / (mouse.LeftButton == ButtonState.Pressed || mouse.RightButton == ButtonState.Pressed ? 2
                                            : 1);
                                }
                                else if (mouse.Y > HEIGHT - AUTO_SCROLL_BORDER)
                                {
                                    moveY = -mAutoScrollSpeed * AUTO_SCROLL_STEP * (((int)mZoom) - 1)
                                            / (mouse.LeftButton == ButtonState.Pressed || mouse.RightButton == ButtonState.Pressed ? 2
                                            : 1);
                                }

                                panCanvas((int)moveX, (int)moveY);
                            }

                            // The left button draws unless a Shift key is held, which makes it
                            // erase; the right button always erases.
                            PenAction action;
                            if (mouse.LeftButton == ButtonState.Pressed)
                            {
                                action = key.IsKeyUp(Keys.LeftShift) && key.IsKeyUp(Keys.RightShift) ? PenAction.DRAW : PenAction.ERASE;
                            }
                            else if (mouse.RightButton == ButtonState.Pressed)
                            {
                                action = PenAction.ERASE;
                            }
                            else
                            {
                                action = PenAction.NONE;
                            }

                            Vector2 moveDir;
                            if (oldCursorPos != mCursorPos)
                            {
                                moveDir = mCursorPos - oldCursorPos;
                            }
                            else
                            {
                                moveDir = mLastPenMoveDir;
                            }

                            // A changed action animates the pen tilt from its current value to the
                            // new target (0 upright, -1 drawing, 1 erasing). The second argument
                            // grows with the distance; for example, it is 0.3 when switching
                            // straight from drawing to erasing.
                            if (action != mLastPenAction)
                            {
                                float targetRotation;

                                switch (action)
                                {
                                    case PenAction.NONE:
                                        targetRotation = 0f;
                                        break;
                                    case PenAction.DRAW:
                                        targetRotation = -1f;
                                        break;
                                    case PenAction.ERASE:
                                    default:
                                        targetRotation = 1f;
                                        break;
                                }

                                mPenAnimation.change(delegate(float currentValue) { mPenRotation = currentValue; },
                                        Math.Abs(mPenRotation - targetRotation) * 0.15f, 0.5f, mPenRotation, targetRotation);

                                mLastPenAction = action;
                            }

                            mLastPenMoveDir = moveDir;
                        }

                        // Ink shader animation, used only on levels with an ink limit.
                        if (INK_LIMIT[mIndex] != -1)
                        {
                            // Drawing moves the threshold down by 2 per second and wraps it into 0
                            // to 1; coming from the idle value 10, the clamp brings it to 1 first.
                            if (mouse.LeftButton == ButtonState.Pressed)
                            {
                                if (!isOverSideButton)
                                {
                                    mInkAnimationThreshold -= elapsed / 0.5f;
                                    if (mInkAnimationThreshold < 0f)
                                    {
                                        mInkAnimationThreshold += 1;
                                    }
                                    if (mInkAnimationThreshold > 1f)
                                    {
                                        mInkAnimationThreshold = 1f;
                                    }
                                    mInkAnimationIntensity = 1f;
                                    mInkAnimationIdleTime = 0f;
                                }
                            }
                            else if (mouse.RightButton == ButtonState.Pressed)
                            {
                                // Erasing moves the threshold up by 2 per second and wraps it by
                                // subtracting 1.
                                if (!isOverSideButton)
                                {
                                    mInkAnimationThreshold += elapsed / 0.5f;
                                    mInkAnimationIntensity = 1f;
                                    mInkAnimationIdleTime = 0f;
                                    if (mInkAnimationThreshold > 1f)
                                    {
                                        mInkAnimationThreshold -= 1f;
                                    }
                                }
                            }
                            else
                            {
                                // Idle cycle. While the idle time rises to 1, at a random speed,
                                // the threshold is held at 10. A threshold is then picked,
                                // alternately from 0.1–0.5 and 0.5–0.9, and scaled by the share of
                                // ink still unused; for example, 750 of 1500 used halves it. The
                                // intensity then rises by 4 per second, and once it passes 2 the
                                // cycle starts over.
                                if (mInkAnimationIdleTime < 1f)
                                {
                                    mInkAnimationIdleTime += elapsed / mInkAnimationIntensityAnimationSpeed;
                                    mInkAnimationThreshold = 10f;
                                }
                                else if (mInkAnimationThreshold == 10f)
                                {
                                    if (mInkAnimationIdleFlag)
                                    {
                                        mInkAnimationThreshold = (float)LiceGame.sRandom.NextDouble() * 0.4f + 0.1f;
                                    }
                                    else
                                    {
                                        mInkAnimationThreshold = (float)LiceGame.sRandom.NextDouble() * 0.4f + 0.5f;
                                    }
                                    mInkAnimationThreshold *= 1f - (float)mCanvas.InkOnScreen / (float)INK_LIMIT[mIndex];
                                    mInkAnimationIdleFlag = !mInkAnimationIdleFlag;

                                    mInkAnimationIntensity = 0f;
                                    mInkAnimationIntensityAnimationSpeed = (float)LiceGame.sRandom.NextDouble() * 1.5f + 0.2f;
                                }
                                else
                                {
                                    mInkAnimationIntensity += elapsed / 0.25f;
                                    if (mInkAnimationIntensity > 2f)
                                    {
                                        mInkAnimationIdleTime = 0f;
                                    }
                                }
                            }
                        }
                    }
                    // mLastMouse is only updated in PLAY and COMPLETE; the pause path above
                    // returns before this line.
                    mLastMouse = mouse;
                }
                else
                {
                    // Outside PLAY and COMPLETE the canvas still updates its lava and its texture.
                    mCanvas.updateLavaAndTexture(false);
                }
            }

            mLiceCountBox.update(elapsed);
            mTimeCountBox.update(elapsed);
            if (mShowHelpMessage)
            {
                mHelpMessage.updateAnimations(elapsed);
            }

            if (mState == State.PLAY || mState == State.COMPLETE)
            {
                // Screen y of the cursor. The boxes move to the bottom when the cursor goes above
                // 157 and return to the top only below 560, so they do not flip back and forth
                // around a single line.
                float mouseY = (int)mCursorPos.Y * mZoom + mViewPos.Y;

                if (mLiceCountBox.PosIsTop && mouseY < 157f)
                {
                    mLiceCountBox.PosIsTop = false;
                    mTimeCountBox.PosIsTop = false;
                    if (mShowHelpMessage)
                    {
                        mHelpMessage.PosIsTop = false;
                    }
                }
                else if (!mLiceCountBox.PosIsTop && mouseY > 560f)
                {
                    mLiceCountBox.PosIsTop = true;
                    mTimeCountBox.PosIsTop = true;
                    if (mShowHelpMessage)
                    {
                        mHelpMessage.PosIsTop = true;
                    }
                }
            }

            if (mState == State.COMPLETE)
            {
                mDoodleFinishButtonAnimation1.update(elapsed);
                mDoodleFinishButtonAnimation2.update(elapsed);
                mDoodleFinishButtonAnimation4.update(elapsed);
                mDoodledFinishParticleContainer.update(elapsed);
            }
            else if (mState == State.FINISHED)
            {
                mDoodleFinishButtonAnimation3.update(elapsed);
            }

            // These old values let the HUD texts be rebuilt only when the count or the shown
            // second has changed.
            int oldLiceInTargetCount = mLiceInTargetCount;
            int oldSeconds = mTime.Seconds;

            // Simple levels only update lice; the first iteration passes true as the second
            // argument, and the extra fast forward iterations pass false.
            if (mSupportSimpleUpdate)
            {
                for (int i = 0; i < mLiceIterations; i++)
                {
                    foreach (Louse l in mLice)
                    {
                        l.simpleUpdate(elapsed, i == 0);
                    }
                }
            }
            else
            {
                // Full update in canvas coordinates. Each iteration updates teleporters, barriers
                // and lice; level 18 then raises its water by 1/180 of a large pixel, so 180
                // iterations raise it one pixel, and level 25 wakes lice near the last louse.
                float aboveWaterLevel = mWaterLevel / 3f;

                for (int i = 0; i < mLiceIterations; i++)
                {
                    if (mTeleportEntries != null)
                    {
                        foreach (Teleporter t in mTeleportEntries)
                        {
                            t.update(elapsed);
                        }
                        foreach (Teleporter t in mTeleportExits)
                        {
                            t.update(elapsed);
                        }
                    }

                    if (mBarriers != null)
                    {
                        foreach (Barrier b in mBarriers)
                        {
                            b.update(elapsed);
                        }
                    }

                    foreach (Louse l in mLice)
                    {
                        l.complexUpdate(elapsed, mTeleportEntries, mBarriers, aboveWaterLevel);
                    }

                    if (mIndex == 18)
                    {
                        mWaterLevel -= 1f / 180f;
                    }
                    else if (mIndex == 25)
                    {
                        wakeUpSleepingLice();
                    }
                }
            }

            // The timer also advances once per iteration, so in fast forward the play time grows
            // FAST_FORWARD_FACTOR times faster; it advances only in PLAY.
            for (int i = 0; i < mLiceIterations; i++)
            {
                if (mState == State.PLAY)
                {
                    mTime = mTime.Add(gameTime.ElapsedGameTime);
                }
                mParticleContainer.update(elapsed);
                mParticleSources.update(elapsed);
            }

            // Win and lose are only checked outside zoom and rotation animations. Winning needs
            // mLiceInTargetCount to reach the winning count; losing happens once fewer lice are
            // alive than are needed.
            if (!isRotating && !isZooming)
            {
                if (mState == State.PLAY)
                {
                    if (mLiceInTargetCount >= mWinningLiceCount)
                    {
                        doodleComplete();
                    }
                    else if ((mLice.Count - mDeadLiceCount) < mWinningLiceCount)
                    {
                        mState = State.FINISHED;

                        IDialog dialog = new UI.DoodleLostMessage(mMyGame);
                        mMyGame.Dialogs.showDialog(dialog);

                        mMyGame.SoundBank.PlayCue("Level Lose");
                    }

                    // The time text is rebuilt when the seconds field changes, showing hours only
                    // when non-zero; 1 h 2 min 5 s gives "01:02:05", and 2 min 5 s gives "02:05".
                    if (oldSeconds != mTime.Seconds)
                    {
                        mTimeText = mTime.Hours > 0 ? mTime.Hours.ToString("D2") + ":" : "";
                        mTimeText += mTime.Minutes.ToString("D2") + ":" + mTime.Seconds.ToString("D2");
                        mTimeCountBox.setWidth(mTimeText, mMyGame.StandardFont, false);

                        if (mHourglass != null)
                        {
                            mHourglass.notifyNewSeconds(mTime.Seconds);
                        }
                    }
                }

                if (mState == State.PLAY || mState == State.COMPLETE)
                {
                    if (oldLiceInTargetCount != mLiceInTargetCount)
                    {
                        mLiceInTargetText = mLiceInTargetCount.ToString();
                        mLiceCountBox.setWidth(mLiceInTargetText + "/" + mWinningLiceCountText, mMyGame.StandardFont, false);
                    }
                }
            }
        }

        /// <summary>
        /// Draws back to front: the large image (skipped in debug ink mode), teleporters and
        /// barriers, the hourglass, the canvas texture, particles, lice, level 18's water, side
        /// buttons, the finish button and its particles, the pen cursor, then the HUD boxes, help
        /// and fade. Until loading is done, only the clear colour shows.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // A black clear shows around the image while it rotates; otherwise the background is
            // white.
            if (mRotationAnimation.isRunning())
            {
                GraphicsDevice.Clear(Color.Black);
            }
            else
            {
                GraphicsDevice.Clear(Color.White);
            }

            if (mState <= State.LOADING)
            {
                return;
            }

            // Large-space batch: rotate around three times the screen centre, scale by mZoom / 3,
            // then translate by the view.
            mMyGame.mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None,
                    mRotationMatrixForLarge * mZoomShrinkMatrix * mViewTranslateMatrix);

            // A negative bias on sampler 0 makes the shrunk large image use sharper mip levels.
            mMyGame.mSpriteBatch.GraphicsDevice.SamplerStates[0].MipMapLevelOfDetailBias = -0.5f;

            if (!mShowDebugInk)
            {
                LargeTexture.sDoodleTexture.draw(mMyGame.mSpriteBatch);
            }

            if (mTeleportEntries != null)
            {
                foreach (Teleporter t in mTeleportEntries)
                {
                    t.draw(mMyGame.mSpriteBatch);
                }
                foreach (Teleporter t in mTeleportExits)
                {
                    t.draw(mMyGame.mSpriteBatch);
                }
            }

            if (mBarriers != null)
            {
                foreach (Barrier b in mBarriers)
                {
                    b.draw(mMyGame.mSpriteBatch);
                }
            }

            mMyGame.mSpriteBatch.End();

            // The hourglass gets the same large-space transform and handles its own drawing with
            // it.
            if (mHourglass != null)
            {
                mHourglass.draw(mMyGame.mSpriteBatch, mTime.Seconds, mTime.Milliseconds, mIsRotated, mRotationMatrixForLarge * mZoomShrinkMatrix * mViewTranslateMatrix);
            }

            // Canvas-space batch, scaled by mZoom.
            mMyGame.mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None,
                    mRotationMatrixForSmall * mZoomGrowMatrix * mViewTranslateMatrix);

            if (mShowDebugInk)
            {
                mMyGame.mSpriteBatch.Draw(UserDoodle.sDoodleDataTexture, Vector2.Zero, Color.White);
            }
            //draw canvas
            mMyGame.mSpriteBatch.Draw(mCanvas.mDrawTexture, Vector2.Zero, Color.White);

            mMyGame.mSpriteBatch.End();

            // Particles live in the large space; for example, the spark source is placed at the
            // louse position times 3.
            mMyGame.mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None,
                    mRotationMatrixForLarge * mZoomShrinkMatrix * mViewTranslateMatrix);

            //draw effects
            mParticleContainer.draw(mMyGame.mSpriteBatch);

            mMyGame.mSpriteBatch.End();

            // Lice are drawn with the rotation around the zoomed screen centre and no scale
            // matrix; each louse's draw receives mZoom instead.
            if (mState >= State.PLAY)
            {
                mMyGame.mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None,
                        mRotationMatrixForZoom * mViewTranslateMatrix);

                //draw lice
                foreach (Louse l in mLice)
                {
                    l.draw(mMyGame.mSpriteBatch, mZoom);
                }

                mMyGame.mSpriteBatch.End();
            }

            // Level 18 water: a translucent, unrotated rectangle from the water level down to the
            // bottom of the 3840 x 2160 large image.
            if (mIndex == 18)
            {
                mMyGame.mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None,
                        mZoomShrinkMatrix * mViewTranslateMatrix);

                mMyGame.mSpriteBatch.Draw(mWaterTexture.Asset, new Rectangle(0, (int)mWaterLevel, 3840,
                        2160 - (int)mWaterLevel), WATER_COLOR);

                mMyGame.mSpriteBatch.End();
            }

            mMyGame.mSpriteBatch.Begin();

            // Values above 1 are only the hold time of the fade, as set in Update.
            float uiAlpha = Math.Min(1f, mSideButtonsAlpha);

            mFastForwardButton.draw(mMyGame.mSpriteBatch, uiAlpha);
            mUndoRedoButton.draw(mMyGame.mSpriteBatch, uiAlpha);
            mPauseButton.draw(mMyGame.mSpriteBatch, uiAlpha);
            mMoveSideButtonsButton.draw(mMyGame.mSpriteBatch, uiAlpha);

            if (mState >= State.COMPLETE)
            {
                if (mState == State.COMPLETE)
                {
                    // The finish particles appear once the first part of the pop-in has passed
                    // half its progress or is no longer running.
                    if (!mDoodleFinishButtonAnimation1.isRunning(0) || mDoodleFinishButtonAnimation1.getTotalProgress(0)
                            >= 0.5f)
                    {
                        mDoodledFinishParticleContainer.draw(mMyGame.mSpriteBatch);
                    }
                }
                mDoodleFinishedButton.draw(mMyGame.mSpriteBatch);
            }

            mMyGame.mSpriteBatch.End();

            //draw ink line and mouse cursor
            if (mState >= State.PLAY && mState <= State.COMPLETE && !mCanvas.IsMagicMirrorActive && !mMyGame.Dialogs.isCurrentlyShowingAny())
            {
                // The cursor is drawn in screen space, with its canvas position snapped to whole
                // pixels and then scaled. zoomWholeNumber picks sprite set 0, 1 or 2 for zoom 1, 2
                // or 3; during a zoom animation, when the zoom is fractional, set 2 is scaled by
                // 0.5 + (zoom - 1) * 0.25, for example 0.625 at zoom 1.5.
                Vector2 drawPos = new Vector2((int)mCursorPos.X * mZoom, (int)mCursorPos.Y * mZoom);
                int zoomWholeNumber = (int)(mZoom + 0.5f) - 1;
                float cursorScale = 1f;

                float remainder = mZoom - (int)mZoom;
                if (remainder > 0f)
                {
                    zoomWholeNumber = 2;
                    cursorScale = 0.5f + (mZoom - 1f) * 0.25f;
                }

                // Cursor sprite offsets: 3 is the upright pen, 0 the pen tilted for drawing and 6
                // the pen tilted for erasing. While the tilt animation runs, the upright sprite is
                // rotated instead; once it settles, the tilted sprite is used, and the ink gauge
                // gets the matching offset of plus or minus 10 degrees.
                int penSourceOffset = 3;
                float penAdditionalRotation = 0f;
                float penAdditionalOrigin = 0f;

                if (mPenAnimation.isRunning())
                {
                    penAdditionalRotation = mPenRotation * PEN_MAX_ROATION;
                }
                else if (mLastPenAction == PenAction.DRAW)
                {
                    penSourceOffset = 0;
                    penAdditionalOrigin = -PEN_MAX_ROATION;
                }
                else if (mLastPenAction == PenAction.ERASE)
                {
                    penSourceOffset = 6;
                    penAdditionalOrigin = PEN_MAX_ROATION;
                }

                // With no ink limit, only the pen and its tip are drawn, from cursor texture 0.
                if (INK_LIMIT[mIndex] == -1)
                {
                    mMyGame.mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None,
                            mViewTranslateMatrix);

                    mMyGame.mSpriteBatch.Draw(mCursorTexture[0].Asset, drawPos, DrawableLiceGameComponent.CURSOR_SOURCES[penSourceOffset
                            + zoomWholeNumber], Color.White, penAdditionalRotation, DrawableLiceGameComponent.CURSOR_ORIGIN, cursorScale,
                            SpriteEffects.None, 0f);

                    mMyGame.mSpriteBatch.Draw(mCursorTexture[0].Asset, drawPos, DrawableLiceGameComponent.CURSOR_TIP_SOURCES[zoomWholeNumber],
                            Color.White, 0f, DrawableLiceGameComponent.CURSOR_TIP_ORIGINS[zoomWholeNumber], cursorScale, SpriteEffects.None, 0f);

                    mMyGame.mSpriteBatch.End();
                }
                else
                {
                    // The gauge width shrinks from the full source width down to INK_DISPLAY_START
                    // as ink use nears the limit; with set 0 (width 136, start 45) and 750 of 1500
                    // used, it is 136 - (int)(91 * 0.5) = 91.
                    Rectangle displaySource = INK_DISPLAY_SOURCES[zoomWholeNumber];
                    int displayTargetWidth = displaySource.Width - (int)((float)(displaySource.Width - INK_DISPLAY_START[zoomWholeNumber])
                            * (float)mCanvas.InkOnScreen / INK_LIMIT[mIndex]);

                    mInkInPenEffect.Asset.Parameters["threshold"].SetValue(mInkAnimationThreshold);
                    mInkInPenEffect.Asset.Parameters["intensity"].SetValue(mInkAnimationIntensity);

                    // The effect, batch and pass are begun in this order and ended in reverse
                    // order around four sprites, all from cursor texture 1: the grey empty gauge,
                    // the blue filled part of width displayTargetWidth, the pen and the tip.
                    mInkInPenEffect.Asset.Begin();
                    
                    mMyGame.mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None,
                            mViewTranslateMatrix);
                    
                    EffectPass pass = mInkInPenEffect.Asset.CurrentTechnique.Passes[0];
                    pass.Begin();

                    mMyGame.mSpriteBatch.Draw(mCursorTexture[1].Asset, drawPos, INK_DISPLAY_SOURCES[zoomWholeNumber],
                            INK_DISPLAY_EMPTY_COLOR, INK_DISPLAY_ROTATION + penAdditionalRotation + penAdditionalOrigin, INK_DISPLAY_ORIGINS[zoomWholeNumber],
                            cursorScale, SpriteEffects.None, 0f);

                    mMyGame.mSpriteBatch.Draw(mCursorTexture[1].Asset, drawPos, new Rectangle(displaySource.X, displaySource.Y,
                            displayTargetWidth, displaySource.Height), Color.Blue, INK_DISPLAY_ROTATION + penAdditionalRotation + penAdditionalOrigin,
                            INK_DISPLAY_ORIGINS[zoomWholeNumber], cursorScale, SpriteEffects.None, 0f);
                    
                    mMyGame.mSpriteBatch.Draw(mCursorTexture[1].Asset, drawPos, DrawableLiceGameComponent.CURSOR_SOURCES[penSourceOffset
                            + zoomWholeNumber], Color.White, penAdditionalRotation, DrawableLiceGameComponent.CURSOR_ORIGIN, cursorScale,
                            SpriteEffects.None, 0f);

                    mMyGame.mSpriteBatch.Draw(mCursorTexture[1].Asset, drawPos, DrawableLiceGameComponent.CURSOR_TIP_SOURCES[zoomWholeNumber],
                            Color.White, 0f, DrawableLiceGameComponent.CURSOR_TIP_ORIGINS[zoomWholeNumber], cursorScale, SpriteEffects.None, 0f);
                    
                    pass.End();
                    
                    mMyGame.mSpriteBatch.End();
                    
                    mInkInPenEffect.Asset.End();
                }
            }

            mMyGame.mSpriteBatch.Begin();

            // The HUD boxes are not drawn in the free play arena.
            if (mIndex < 26)
            {
                // The needed count is emphasised when the lice still alive are exactly as many as
                // are needed.
                mLiceCountBox.draw(mMyGame.mSpriteBatch, mLouseLargeTexture, mLiceInTargetText, mWinningLiceCountText,
                        mWinningLiceCount == (mLice.Count - mDeadLiceCount), mMyGame.StandardFont);

                mTimeCountBox.draw(mMyGame.mSpriteBatch, mTimeText, mMyGame.StandardFont.Asset);
            }
            if (mShowHelpMessage && !mMyGame.isPaused() && mState < State.FINISHED)
            {
                mHelpMessage.draw();
            }

            drawFadeInOut();

            mMyGame.mSpriteBatch.End();
        }

        /// <summary>
        /// Switches between 1 and FAST_FORWARD_FACTOR iterations and recolours the button to match;
        /// doodleComplete calls it without sound to leave fast forward.
        /// </summary>
        private void toggleFastForward(bool playSound)
        {
            mLiceIterations = mLiceIterations == 1 ? FAST_FORWARD_FACTOR : 1;

            mFastForwardButton.setBackgroundColor(mLiceIterations == FAST_FORWARD_FACTOR
                    ? LiceGameDialog.CLOSE_BUTTON_COLOR : LiceGameDialog.BUTTON_COLOR_1);
            if (playSound)
            {
                mMyGame.SoundBank.PlayCue(mLiceIterations == FAST_FORWARD_FACTOR ? "Start Fast Forward" : "Stop Fast Forward");
            }
        }

        /// <summary>
        /// Called after each undo or redo. The icon's mirrored state alternates each time, and
        /// resetUndoBufferPerformed sets it back to unmirrored.
        /// </summary>
        public void undoRedoPerformed()
        {
            mUndoRedoButton.setIconMirrored(!mUndoRedoButton.isIconMirrored());
            mMyGame.SoundBank.PlayCue("Dialog Change");
        }

        public void resetUndoBufferPerformed()
        {
            mUndoRedoButton.setIconMirrored(false);
        }

        /// <summary>
        /// The target is the current zoom plus or minus 1, clamped to 1..3; at a limit nothing
        /// animates. Update never calls this while a zoom animation is running.
        /// </summary>
        private void changeZoom(int changeBy)
        {
            float newZoomTarget = Math.Max(1f, Math.Min(3f, mZoom + changeBy));

            if (newZoomTarget != mZoom)
            {
                mZoomAnimation.change(zoomAnimationDelegate, 0.3f, 0.3f, mZoom, newZoomTarget);
            }
        }

        /// <summary>
        /// Called on each animation step. After the base class applies the value, the scale
        /// matrices are rebuilt and the rotation matrices are recomputed at the settled angle,
        /// because the zoomed rotation matrix depends on mZoom.
        /// </summary>
        protected override void zoomAnimationDelegate(float currentValue)
        {
            base.zoomAnimationDelegate(currentValue);

            mZoomGrowMatrix = Matrix.CreateScale(mZoom);
            mZoomShrinkMatrix = Matrix.CreateScale(mZoom / 3f);

            rotationAnimationDelegate(mIsRotated ? MathHelper.Pi : 0f);
        }

        /// <summary>
        /// Flips the orientation and animates from 0 to Pi or back; every louse is told at once,
        /// before the animation finishes.
        /// </summary>
        public void rotate()
        {
            mIsRotated = !mIsRotated;

            if (mIsRotated)
            {
                mRotationAnimation.change(rotationAnimationDelegate, 0.5f, 1f, 0f, MathHelper.Pi);
            }
            else
            {
                mRotationAnimation.change(rotationAnimationDelegate, 0.5f, 1f, MathHelper.Pi, 0f);
            }

            foreach (Louse l in mLice)
            {
                l.setDoodleWasRotated();
            }
        }

        /// <summary>
        /// Each matrix moves its space's screen centre to the origin, rotates, then moves it back.
        /// The large space uses three times the centre, the canvas space the centre itself, and the
        /// lice space the centre times mZoom. An angle of exactly 0 restores the identity.
        /// </summary>
        public void rotationAnimationDelegate(float currentValue)
        {
            if (currentValue == 0f)
            {
                mRotationMatrixForLarge = Matrix.Identity;
                mRotationMatrixForSmall = Matrix.Identity;
                mRotationMatrixForZoom = Matrix.Identity;
            }
            else
            {
                mRotationMatrixForLarge = Matrix.CreateTranslation(-GameBase.SCREEN_CENTER_V3 * 3f)
                        * Matrix.CreateRotationZ(currentValue)
                        * Matrix.CreateTranslation(GameBase.SCREEN_CENTER_V3 * 3f);

                mRotationMatrixForSmall = Matrix.CreateTranslation(-GameBase.SCREEN_CENTER_V3)
                        * Matrix.CreateRotationZ(currentValue)
                        * Matrix.CreateTranslation(GameBase.SCREEN_CENTER_V3);

                mRotationMatrixForZoom = Matrix.CreateTranslation(-GameBase.SCREEN_CENTER_V3 * mZoom)
                        * Matrix.CreateRotationZ(currentValue)
                        * Matrix.CreateTranslation(GameBase.SCREEN_CENTER_V3 * mZoom);
            }
        }

        /// <summary>
        /// Lava is any strongly red pixel with almost no green or blue.
        /// </summary>
        public override bool isLava(int index)
        {
            Color c = mDoodleData[index];
            return c.R > 128 && c.G < 10 && c.B < 10;
        }

        /// <summary>
        /// No-draw cells are the cyan louse marker, or any pixel with near-zero red, equal green
        /// and blue, and blue above 80, such as (0, 200, 200).
        /// </summary>
        public override bool isNoDraw(int index)
        {
            Color c = mDoodleData[index];
            return c == LOUSE_ON_CYAN || (c.R < 10 && c.G == c.B && c.B > 80);
        }

        /// <summary>
        /// Besides counting the death, marks the level as having a dead louse in the save. The
        /// all-levels achievement is skipped for user doodles (index 0), and the save is queued
        /// only when achievementUnlocked returns true.
        /// </summary>
        public void notifyDeadLouse(float louseX)
        {
            mDeadLiceCount++;

            playLimitedLouseSound("Dying Louse", louseX);

            SaveGame saveGame = mMyGame.SaveGame;

            saveGame.setBugKilledInLevel(mIndex);
            if (mIndex > 0 && saveGame.isBugKilledInAllLevels())
            {
                if (saveGame.achievementUnlocked(Achievement.BUG_KILLER, 1f))
                {
                    mMyGame.SaveWorker.addSaveClient(saveGame);
                }
            }
        }

        /// <summary>
        /// Shows the help box on the side where the HUD currently is; showFinishHelp chooses the
        /// completion text.
        /// </summary>
        public void showHelpMessage(bool showFinishHelp)
        {
            mShowHelpMessage = true;
            mHelpMessage.showMessage(mLiceCountBox.PosIsTop, showFinishHelp);
        }

        /// <summary>
        /// Places a spark effect at the louse in large coordinates (canvas position * 3). The first
        /// time this happens, the game pauses for a warning dialog, which unpauses the game and
        /// records the warning as shown when closed. Every paint-over is counted in the save, and
        /// from 100 on the achievement is requested.
        /// </summary>
        public override void paintOverLouse(int louseX, int louseY)
        {
            playLouseSound("Paint Over Louse", louseX);

            SafeTexture2D sparkTexture = SafeTexture2D.get("Images/Pen With Ink Window", Content);
            new SparkParticleSource(new Vector2(louseX * 3, louseY * 3), 0.1f,
                mParticleSources, new SparkParticleSpawner(sparkTexture, mParticleContainer));

            SaveGame saveGame = mMyGame.SaveGame;
            if (!saveGame.StuckInInkWarningShown)
            {
                mMyGame.pauseGame();
                mMyGame.Dialogs.showDialog(new LiceGameConfirmDialog(Resources.paintOverLouseDialog_title,
                   Resources.paintOverLouseDialog_msg, false, false, mMyGame, delegate(int choice)
                   {
                       mMyGame.unpauseGame();
                       saveGame.StuckInInkWarningShown = true;
                   }));
            }

            saveGame.CountOfBugsPaintedOver += 1;
            if (saveGame.CountOfBugsPaintedOver >= 100)
            {
                if (saveGame.achievementUnlocked(Achievement.PAINT_OVER_100, 1f))
                {
                    mMyGame.SaveWorker.addSaveClient(saveGame);
                }
            }
        }

        /// <summary>
        /// For level 25: the last louse wakes every sleeping louse within 10 canvas pixels of it;
        /// this runs once per simulation iteration.
        /// </summary>
        private void wakeUpSleepingLice()
        {
            Vector2 pinkLousePos = mLice[mLice.Count - 1].Pos;

            for (int i = 0; i < mLice.Count - 1; i++)
            {
                Louse l = mLice[i];
                if (l.Sleeping)
                {
                    if ((pinkLousePos - l.Pos).Length() <= 10f)
                    {
                        l.Sleeping = false;
                    }
                }
            }
        }

        /// <summary>
        /// Switches to COMPLETE: the finish button pops in, fast forward is turned off silently,
        /// tutorials show the finish help, a flower burst is placed at the button and achievements
        /// are checked. Play goes on until the button is clicked.
        /// </summary>
        private void doodleComplete()
        {
            mState = State.COMPLETE;

            mDoodleFinishButtonAnimation1.start();
            mMyGame.SoundBank.PlayCue("Level Complete");
            if (mLiceIterations > 1)
            {
                toggleFastForward(false);
            }

            if (mIndex > 0 && mIndex <= TUTORIAL_COUNT)
            {
                showHelpMessage(true);
            }

            new DoodleCompleteParticleSource(mDoodleFinishedButton.Pos,
                mParticleSources, new DoodleCompleteParticleSpawner(SafeTexture2D.get("Images/Pen With Ink Window", Content),
                mDoodledFinishParticleContainer));

            checkDoodleCompleteAchievements();
        }

        /// <summary>
        /// Ends the level and passes startFinishDialogInDimState on to the completion dialog. All
        /// lice count as rescued only when the target count equals the size of the whole list, dead
        /// lice included.
        /// </summary>
        public void doodleFinished(bool startFinishDialogInDimState)
        {
            mState = State.FINISHED;
            mMyGame.SoundBank.PlayCue("Dialog Select");

            mMyGame.Dialogs.showDialog(new UI.DoodleCompleteMessage(mTime, mTimeText, startFinishDialogInDimState, mMyGame));
            mDoodleFinishButtonAnimation3.start();

            SaveGame saveGame = mMyGame.SaveGame;

            // Rescued lice add up across levels, and 10000 in total unlocks the achievement.
            saveGame.CountOfRescuedBugs += mLiceInTargetCount;
            if (saveGame.CountOfRescuedBugs >= 10000)
            {
                saveGame.achievementUnlocked(Achievement.RESCUE_10000, 1f);
            }

            if (mLiceInTargetCount == mLice.Count)
            {
                saveGame.setAllBugsRescued(mIndex);

                if (saveGame.isAllBugsRescuedInAllDoodles())
                {
                    saveGame.achievementUnlocked(Achievement.RESCUE_ALL, 1f);
                }
            }
        }

        /// <summary>
        /// Only the free play arena (index 26) can be saved, and the call returns false everywhere
        /// else; the data object is handed to the save worker.
        /// </summary>
        public bool saveFreePlayArena()
        {
            if (mIndex == 26)
            {
                mMyGame.SaveWorker.addSaveClient(mFreePlaySave);
                return true;
            }
            return false;
        }

        public void resetFreePlayArena()
        {
            if (mIndex == 26)
            {
                FreePlaySave.deleteFreePlayData();
            }
        }

        /// <summary>
        /// Format: the louse count, then each louse's own data in list order; loadFreePlayLice
        /// reads it back in the same order.
        /// </summary>
        public void saveFreePlayLice(TypedWriter writer)
        {
            writer.write(mLice.Count);
            foreach (Louse l in mLice)
            {
                l.save(writer);
            }
        }

        /// <summary>
        /// Reloads the arena's pixel data before placing the lice, so only the loaded lice mark
        /// their cells as LOUSE_ON_WHITE.
        /// </summary>
        public void loadFreePlayLice(TypedReader reader)
        {
            mDoodleData = mDoodleLoader.Content.Load<Color[]>("Images/Doodles/Free Play Arena");

            mLice.Clear();
            Louse.recycleLice();

            int liceCount = reader.readInt();
            for (int i = 0; i < liceCount; i++)
            {
                Louse l = Louse.getLouse(reader, mMyGame);
                Vector2 lpos = l.Pos;
                mDoodleData[posToIndex((int)lpos.X, (int)lpos.Y)] = LOUSE_ON_WHITE;
                mLice.Add(l);
            }
        }

        /// <summary>
        /// Fresh arena: 1000 lice for x from 141 to 1140 at y = 644 - x % 4, forming four staggered
        /// rows; for example, x 141 sits at y 643. The last louse is flagged blue.
        /// </summary>
        public void initFreePlayLice()
        {
            mDoodleData = mDoodleLoader.Content.Load<Color[]>("Images/Doodles/Free Play Arena");

            mLice.Clear();
            Louse.recycleLice();

            for (int x = 141; x <= 1140; x++)
            {
                Point pos = new Point(x, 644 - x % 4);
                Louse l = Louse.getLouse(pos, DoodleBase.CANVAS_WHITE, mMyGame);
                mDoodleData[posToIndex(pos.X, pos.Y)] = LOUSE_ON_WHITE;
                mLice.Add(l);
            }

            mLice[mLice.Count - 1].BlueLouse = true;
        }

        /// <summary>
        /// Moves the side buttons to the other side by recreating all four; the fast forward colour
        /// follows the current mode, and loadDoodle sets that colour again explicitly.
        /// </summary>
        private void toggleSideButtonPos()
        {
            if (mSideButtonType == UI.SideButton.Type.LEFT)
            {
                mSideButtonType = UI.SideButton.Type.RIGHT;
            }
            else
            {
                mSideButtonType = UI.SideButton.Type.LEFT;
            }

            mFastForwardButton = new UI.SideButton(UI.SideButton.Icon.FAST_FORWARD, null, mSideButtonType,
                    UI.SideButton.Size.LARGE, 288,
                    mLiceIterations == 1 ? LiceGameDialog.BUTTON_COLOR_1 : LiceGameDialog.CLOSE_BUTTON_COLOR, mMyGame);
            mUndoRedoButton = new UI.SideButton(UI.SideButton.Icon.UNDO, null, mSideButtonType, UI.SideButton.Size.LARGE, CENTER_Y,
                    LiceGameDialog.BUTTON_COLOR_3, mMyGame);
            mPauseButton = new UI.SideButton(UI.SideButton.Icon.PAUSE, null, mSideButtonType, UI.SideButton.Size.LARGE,
                    432, LiceGameDialog.BUTTON_COLOR_5, mMyGame);
            mMoveSideButtonsButton = new UI.SideButton(mSideButtonType == UI.SideButton.Type.LEFT ?
                    UI.SideButton.Icon.ARROW_RIGHT : UI.SideButton.Icon.ARROW_LEFT,
                    null, mSideButtonType, UI.SideButton.Size.SMALL, 492,
                    LiceGameDialog.CLOSE_BUTTON_COLOR, mMyGame);
            mWaitForButtonReleaseAfterSideButtonPosToggle = true;
        }

        /// <summary>
        /// Keeps only the first removal time; level 15's achievement measures from it.
        /// </summary>
        public void barrierRemoved()
        {
            if (mTimeAtFirstBarrierRemoval == TimeSpan.Zero)
            {
                mTimeAtFirstBarrierRemoval = mTime;
            }
        }

        /// <summary>
        /// Checks level-specific achievements first, then adds to the total play time, then checks
        /// the speed campaign and the single-session campaign.
        /// </summary>
        private void checkDoodleCompleteAchievements()
        {
            SaveGame saveGame = mMyGame.SaveGame;

            switch (mIndex)
            {
                case 0:
                    // A user doodle counts only when the player created it.
                    if (mUserDoodle.CreatorGuid == saveGame.PlayerGuid)
                    {
                        if (saveGame.achievementUnlocked(Achievement.CREATE_AND_SOLVE, 3f))
                        {
                            mMyGame.SaveWorker.addSaveClient(saveGame);
                        }
                    }
                    break;
                case 5:
                    if (mCanvas.StrokeCount == 1)
                    {
                        saveGame.achievementUnlocked(Achievement.SINGLE_STROKE_NO5, 3f);
                    }
                    break;
                case 11:
                    if (!mCanvas.InkWasEmpty)
                    {
                        saveGame.achievementUnlocked(Achievement.NEVER_EMPTY_NO11, 3f);
                    }
                    break;
                case 13:
                    if (mTime < TimeSpan.FromSeconds(214))
                    {
                        saveGame.achievementUnlocked(Achievement.BEAT_DEVELOPER_TIME, 3f);
                    }
                    break;
                case 14:
                    if (!mCanvas.EraserUsed)
                    {
                        saveGame.achievementUnlocked(Achievement.NO_ERASE_NO14, 3f);
                    }
                    break;
                case 15:
                    // Time since the first barrier was removed; if none was removed, this is the
                    // whole play time.
                    if ((mTime - mTimeAtFirstBarrierRemoval) <= TimeSpan.FromMinutes(2))
                    {
                        saveGame.achievementUnlocked(Achievement.QUICK_SOLVE_NO15, 3f);
                    }
                    break;
                case 17:
                    if (mTime < TimeSpan.FromSeconds(268))
                    {
                        saveGame.achievementUnlocked(Achievement.BEAT_DEVELOPER_TIME, 3f);
                    }
                    break;
                case 18:
                    if (mTime < TimeSpan.FromSeconds(198))
                    {
                        saveGame.achievementUnlocked(Achievement.BEAT_DEVELOPER_TIME, 3f);
                    }
                    break;
                case 20:
                    if (mDeadLiceCount == 0)
                    {
                        saveGame.achievementUnlocked(Achievement.NO_KILL_NO20, 3f);
                    }
                    break;
            }

            //Long Play Time
            saveGame.TotalLevelPlayTime += mTime;
            if (saveGame.TotalLevelPlayTime >= TimeSpan.FromHours(10))
            {
                saveGame.achievementUnlocked(Achievement.LONG_PLAY, 1f);
            }

            //Fast Campaign
            TimeSpan TimeNeeded = TimeSpan.Zero;
            bool timeForAllLevelsSet = true;
            // Speed campaign: adds up the best times for levels 1 to 24 (top score slots 0 to 23),
            // using this run's time for the current level when it is faster or when no time is
            // stored. Any other level without a time ends the check, and the total must be at most
            // 3 hours.
            for (int i = 0; i < 24; i++)
            {
                LiceGameTopScoreEntry entry = (LiceGameTopScoreEntry)mMyGame.TopScores.getBestEntry(i);
                if (entry != null)
                {
                    if ((mIndex - 1) == i && mTime < entry.Time)
                    {
                        TimeNeeded = TimeNeeded.Add(mTime);
                    }
                    else
                    {
                        TimeNeeded = TimeNeeded.Add(entry.Time);
                    }
                }
                else if ((mIndex - 1) == i)
                {
                    TimeNeeded = TimeNeeded.Add(mTime);
                }
                else
                {
                    timeForAllLevelsSet = false;
                    break;
                }
            }
            if (timeForAllLevelsSet)
            {
                if (TimeNeeded <= TimeSpan.FromHours(3))
                {
                    saveGame.achievementUnlocked(Achievement.SPEED_CAMPAIGN, 3f);
                }
            }

            //Single Session Campaign
            if (mIndex >= 1 && mIndex <= 24)
            {
                // The session flags exist only in this object, and all 24 must be set for the
                // achievement.
                mDoodleSolvedInThisSession[mIndex - 1] = true;
                bool allDoodlesSolved = true;
                foreach (bool b in mDoodleSolvedInThisSession)
                {
                    if (b == false)
                    {
                        allDoodlesSolved = false;
                        break;
                    }
                }
                if (allDoodlesSolved)
                {
                    saveGame.achievementUnlocked(Achievement.SINGLE_SESSION_CAMPAIGN, 3f);
                }
            }
        }
    }
}
