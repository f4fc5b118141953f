/*
 * Tracks the view offset and zoom of a 1280x720 playfield. panCanvas and zoomAnimationDelegate
 * both clamp mViewPos to the doodle's bounds and rebuild mViewTranslateMatrix.
 * zoomAnimationDelegate applies each zoom value while keeping the cursor's doodle point under the
 * mouse.
 */
using GameLib;
using GameLib.Animation;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace talvidor
{
    // プレイフィールドの基本部分（スクロール・ズーム）
    public class PlayfieldBase : DrawableLiceGameComponent
    {
        public const int WIDTH  = 1280;
        public const int HEIGHT =  720;
        public const int COUNT  = WIDTH * HEIGHT;                                   // 921,600

        protected const int TITLE_SAFE_WIDTH  = 128;
        protected const int TITLE_SAFE_HEIGHT =  72;

        protected const int CENTER_X          = WIDTH  / 2;                                 // 640
        protected const int CENTER_Y          = HEIGHT / 2;                                 // 360

        protected const int AUTO_SCROLL_STEP             =  6;
        protected const int AUTO_SCROLL_BORDER           = 10;
        protected const int AUTO_SCROLL_BORDER_IN_BUTTONS =  5;

        // 表示位置（ドゥードルの左上角が画面上のどこにあるか）
        protected Vector3 mViewPos;

        protected Matrix  mViewTranslateMatrix;

        protected float mZoom;

        // ズーム時のマウスの位置
        protected MouseState mLastMouse;

        // ズームのアニメーション
        protected GenericAnimation mZoomAnimation;

        // 自動スクロールの速度
        protected float mAutoScrollSpeed;

        protected int mScrollWheelValue;

        public PlayfieldBase(LiceGame myGame)
            : base(myGame)
        {
            mZoomAnimation = new GenericAnimation();
        }

        // 表示位置を移動する（範囲内に収める）
        protected void panCanvas(int deltaX, int deltaY)
        {
            if (deltaX != 0 || deltaY != 0)
            {
                mViewPos.X = System.Math.Max(-WIDTH  * (mZoom - 1), System.Math.Min(0, mViewPos.X + deltaX));
                mViewPos.Y = System.Math.Max(-HEIGHT * (mZoom - 1), System.Math.Min(0, mViewPos.Y + deltaY));
                mViewTranslateMatrix = Matrix.CreateTranslation(mViewPos);
            }
        }


        // ズームアニメーションの更新
        protected virtual void zoomAnimationDelegate(float currentValue)
        {
            mZoom = currentValue;

            if (mZoom == 1f)
            {
                mViewPos = Vector3.Zero;
            }
            else
            {
                // カーソル位置がマウスの位置に来るようにする
                mViewPos.X = -(mCursorPos.X * mZoom - mLastMouse.X);
                mViewPos.Y = -(mCursorPos.Y * mZoom - mLastMouse.Y);

                // 範囲内に収める
                mViewPos.X = System.Math.Max(-WIDTH  * (mZoom - 1), System.Math.Min(0, mViewPos.X));
                mViewPos.Y = System.Math.Max(-HEIGHT * (mZoom - 1), System.Math.Min(0, mViewPos.Y));
            }

            // ズームが整数になったらマウスを合わせる
            if ((int) mZoom == mZoom)
            {
                GameBase.setMousePosition((int) System.Math.Round(mCursorPos.X * mZoom + mViewPos.X), (int) System.Math.Round(mCursorPos.Y * mZoom + mViewPos.Y));
            }
            mViewTranslateMatrix = Matrix.CreateTranslation(mViewPos);
        }

        // 自動スクロールの速度
        public void setAutoScrollSpeed(int speed)
        {
            // Speed 1 maps to 1 and each further step adds 1 / 1.4; e.g. 8 gives 7 / 1.4 + 1 = 6,
            // and 0 turns auto-scroll off.
            mAutoScrollSpeed = (speed == 0) ? 0 : (speed - 1) / 1.4f + 1;
        }
    }
}
