/*
 * Holds one doodle's per-pixel colour map and answers collision questions for lice moving over it,
 * on top of the scrolling and zooming from PlayfieldBase. Pixel colours in mDoodleData carry the
 * meaning: getObstacle hands translucent pixels to the shared DrawCanvas and reads opaque ones as
 * louse, lava, gravity inversion, barrier or wall. setLouseAt and removeLouseAt swap louse colours
 * in and out of the map. Initialize must run first to fetch the canvas, and then loadDoodle resets
 * per-doodle state. Louse sounds are panned by the louse's x offset from the view centre, and
 * playLimitedLouseSound caps them per cue name.
 */
using System.Collections.Generic;
using GameLib;
using GameLib.IO;
using GameLib.Particle;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using talvidor.Studio;
using GameLib.SafeAsset;
using System;
using Microsoft.Xna.Framework.Input;

namespace talvidor
{
    // ドゥードル１個の管理
    public class DoodleBase : PlayfieldBase
    {
        // 早送りの倍率
        protected const int FAST_FORWARD_FACTOR = 4;

        // ドゥードルの小画像
        protected SafeTexture2D mSmallDoodleTexture;

        // ドゥードル図形の色管理用の、全画素の管理
        protected Color[]       mDoodleData;

        // ダニのゴール判定に使用
        protected int           mLiceInTargetCount;

        // テレポート
        protected List<Teleporter>      mTeleportEntries;
        protected List<Teleporter>      mTeleportExits;

        // バリア
        protected List<Barrier>         mBarriers;

        // 同時発音数を制限するダニの音
        private Dictionary<string, List<Cue>> mLimitedLouseSounds;

        // パンニング処理　ダニ音を左右から聞こえるようにする
        private AudioEmitter    mAudioEmitter;
        private AudioListener   mAudioListener;

        /// <summary>
        /// The three canvas colours have alpha below 128, while the louse colours are opaque;
        /// getObstacle uses that split to send translucent pixels to the canvas and to classify
        /// opaque ones itself.
        /// </summary>
        public static readonly Color CANVAS_WHITE   = Color.TransparentBlack;
        public static readonly Color TARGET_YELLOW  = new Color(255, 255,   0, 122);
        public static readonly Color NO_DRAW_CYAN   = new Color(  0, 255, 255, 122);

        /// <summary>
        /// Each louse colour records what lies under the louse: setLouseAt picks LOUSE_ON_CYAN for
        /// no-draw pixels, LOUSE_ON_HONEY for target-coloured ones and LOUSE_ON_WHITE otherwise.
        /// </summary>
        public static readonly Color LOUSE_ON_WHITE = Color.Magenta;
        public static readonly Color LOUSE_ON_CYAN  = new Color(133, 122, 255, 255);
        public static readonly Color LOUSE_ON_HONEY = new Color(199, 199,   3, 255);

        protected static readonly Rectangle SPARK_PARTICLE_IMAGE_RECT = new Rectangle(558, 839, 9, 9);

        // ドゥードル　番号
        public int Index
        {
            get { return mIndex; }
        }
        protected int mIndex;


        // 描画キャンバス
        public DrawCanvas Canvas
        {
            get { return mCanvas; }
        }
        protected DrawCanvas mCanvas;

        // パーティクル
        public Particle2DContainer ParticleContainer
        {
            get { return mParticleContainer; }
        }
        protected Particle2DContainer mParticleContainer;

        // Emitterで作られる一定時間出力を続けるパーティクルの元締め
        public Particle2DSourceList ParticleSources
        {
            get { return mParticleSources; }
        }
        protected Particle2DSourceList mParticleSources;

        protected DoodleBase(LiceGame myGame)
            : base(myGame)
        {
            // パンニング処理　ダニ音を左右から聞こえるようにする
            mAudioEmitter = new AudioEmitter();
            mAudioListener = new AudioListener();

            mParticleSources = new Particle2DSourceList();
            mParticleContainer = new Particle2DContainer(mMyGame);
            mLimitedLouseSounds = new Dictionary<string,List<Cue>>();
        }

        public override void Initialize()
        {
            base.Initialize();

            mCanvas = DrawCanvas.getSingleton(this, mMyGame);
        }

        /// <summary>
        /// Clears view, zoom, target count and the teleporter and barrier lists, then resets canvas
        /// and particles; mCanvas must already be set by Initialize.
        /// </summary>
        public virtual void loadDoodle(int index, ContentManager content)
        {
            mIndex = index;

            mCursorPos = GameBase.SCREEN_CENTER;

            mViewPos = Vector3.Zero;
            mZoom = 1;
            mLiceInTargetCount = 0;

            mTeleportEntries = null;
            mTeleportExits = null;
            mBarriers = null;

            mCanvas.reset(mIndex == 22, mIndex == 21);
            mParticleContainer.reset();
            mParticleSources.reset();
        }

        /// <summary>
        /// Undoes the view offset and zoom to turn the mouse's screen position into doodle
        /// coordinates; e.g. zoom 2, mViewPos.X -640 and mouse X 100 give (640 + 100) / 2 = 370.
        /// </summary>
        public void initCursorPos()
        {
            MouseState m = GameBase.getMouse();
            mCursorPos.X = (-mViewPos.X + m.X) / mZoom;
            mCursorPos.Y = (-mViewPos.Y + m.Y) / mZoom;
        }

        // 溶岩かどうか（派生クラスで上書き）
        public virtual bool isLava(int index)
        {
            return false;
        }

        // ダニがいるかどうか
        public bool isLouse(int index)
        {
            return mDoodleData[ index ] == LOUSE_ON_WHITE || mDoodleData[ index ] == LOUSE_ON_CYAN || mDoodleData[ index ] == LOUSE_ON_HONEY;
        }

        // 描画禁止領域かどうか（派生クラスで上書き）
        public virtual bool isNoDraw(int index)
        {
            return false;
        }

        // ダニの上を塗る（派生クラスで上書き）
        public virtual void paintOverLouse(int louseX, int louseY)
        {
        }

        // 指定位置の障害物を判定
        public Obstacle getObstacle(int x, int y)
        {
            // There is no bounds check: x must lie in 0..WIDTH-1, or the index falls on another
            // row or outside the array.
            int     index = posToIndex(x, y);
            Color col   = mDoodleData[ index ];

            if (col.A < 128)
            {
                return mCanvas.getObstacle(index);
            }

            if (col == LOUSE_ON_WHITE || col == LOUSE_ON_CYAN || col == LOUSE_ON_HONEY)
            {
                return Obstacle.LOUSE;
            }

            if (col.R > 128 && col.G < 10 && col.B < 10)
            {
                return Obstacle.LAVA;
            }

            // 重力反転
            if (col.R < col.G && col.R > 50 && col.G > 128 && col.B < 10)
            {
                return Obstacle.GRAVITY_INVERT;
            }

            // バリア
            if (col.G == 0)
            {
                int pos = -1;
                if (col.R == 255 && col.B == 246)
                {
                    if (col.A == 244)
                    {
                        pos = 0;
                    }
                    else if (col.A == 237)
                    {
                        pos = 1;
                    }
                    else if (col.A == 229)
                    {
                        pos = 2;
                    }
                    else if (col.A == 221)
                    {
                        pos = 3;
                    }
                }

                if (pos >= 0)
                {
                    // loadDoodle leaves mBarriers null, so it must hold at least four entries
                    // whenever these colours occur. An open barrier falls back to the canvas, like
                    // a translucent pixel.
                    if (mBarriers[ pos ].Closed)
                    {
                        return Obstacle.WALL;
                    }
                    return mCanvas.getObstacle(index);
                }
            }

            return Obstacle.WALL;
        }

        // ダニを取り除き、背景の色に戻す
        public void removeLouseAt(Point pos, Color background)
        {
            mDoodleData[ posToIndex(pos.X, pos.Y) ] = background;
        }

        // ダニを配置し、元の色を返す
        public Color setLouseAt(Point pos)
        {
            // No-draw is tested before target colour, so a pixel passing both tests gets
            // LOUSE_ON_CYAN; the returned old colour is what removeLouseAt needs to restore the
            // pixel.
            int     index = posToIndex(pos.X, pos.Y);
            Color   oldCol = mDoodleData[ index ];

            if (isNoDraw(index))
            {
                mDoodleData[ index ] = LOUSE_ON_CYAN;
            }
            else if (isTargetColor(mDoodleData[ index ]))
            {
                mDoodleData[ index ] = LOUSE_ON_HONEY;
            }
            else
            {
                mDoodleData[ index ] = LOUSE_ON_WHITE;
            }

            return oldCol;
        }

        // ゴールに入ったダニを数える
        public void addLouseToTarget()
        {
            mLiceInTargetCount++;
        }

        // ゴールから出たダニを数える
        public void removeLouseFromTarget()
        {
            mLiceInTargetCount--;
        }

        // ダニの位置に応じて左右に定位した音を鳴らす
        public Cue playLouseSound(string cueName, float louseX)
        {
            float xIn1280 = louseX - (-mViewPos.X + CENTER_X) / mZoom;         // 画面中央からのダニのx座標

            float angle;
            // The offset is normalized to about 0..1 and mapped to an angle that falls as the
            // louse moves right; e.g. zoom 1, view 0, louse at 900: offset 260, (260 + 512) / 1024
            // ≈ 0.754, angle ≈ 2.356 - 1.184 = 1.172. Any zoom not exactly 1 or 2, including
            // values during the zoom animation, takes the last branch.
            if (mZoom == 1)
            {
                xIn1280 = (xIn1280 + 512f) / 1024f;
                angle = 2.3561945f - xIn1280 * 1.5707964f;
            }
            else if (mZoom == 2)
            {
                xIn1280 = (xIn1280 + 768f) / 1536f;
                angle = 3.1415927f - xIn1280 * 3.1415927f;
            }
            else
            {
                xIn1280 = (xIn1280 + 853.4f) / 1707f;
                angle = 3.926991f - xIn1280 * 4.712389f;
            }

            // Places the emitter on a unit circle in the X-Z plane: angle about 1.571 gives (0, 0,
            // -1), smaller angles move it to positive X and larger ones to negative X.
            mAudioEmitter.Position = new Vector3((float) System.Math.Cos(angle), 0, -(float) System.Math.Sin(angle));
            Cue cue = mMyGame.SoundBank.GetCue(cueName);
            cue.Apply3D(mAudioListener, mAudioEmitter);
            cue.Play();
            return cue;
        }

        // 同じ音が5つ以上鳴っているときは新しく鳴らさない
        public void playLimitedLouseSound(string cueName, float louseX)
        {
            List<Cue> cueList;
            if (mLimitedLouseSounds.ContainsKey(cueName))
            {
                cueList = mLimitedLouseSounds[cueName];
            }
            else
            {
                cueList = new List<Cue>();
                mLimitedLouseSounds[cueName] = cueList;
            }

            // At most one stopped cue is pruned per call, and the break keeps RemoveAt from
            // shifting the next item past the loop index.
            for (int pos = 0; pos < cueList.Count; pos++ )
            {
                if (cueList[ pos ].IsStopped)
                {
                    cueList.RemoveAt( pos );
                    break;
                }
            }

            if (cueList.Count < 5)
            {
                cueList.Add(playLouseSound(cueName, louseX));
            }
        }

        // インデックスと座標の変換
        public static Point indexToPos(int index)
        {
            // Integer division gives the row; e.g. index 1281 gives h 1 and x 1281 - 1280 = 1, the
            // inverse of posToIndex(1, 1).
            int h = index / WIDTH;
            return new Point(index - h * WIDTH, h);
        }
        public static int posToIndex(int x, int y)
        {
            return y * WIDTH + x;
        }

        // ゴールの色か
        public static bool isTargetColor(Color col)
        {
            // TARGET_YELLOW passes this test, and so does LOUSE_ON_HONEY (199, 199, 3).
            return col.R > 128 && col.R == col.G && col.B < 10;
        }

        // シークレットの色か
        public static bool isSecretColor(Color col)
        {
            return col.R == 0 && col.G == 0 && col.B > 200;
        }
    }
}
