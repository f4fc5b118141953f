/*
 * Draws one texture at a position with a tint whose alpha can change, for use as a screen
 * background. It implements the 2D move and alpha animation target interfaces, and update advances
 * whichever animations have been attached. The drawing state is just the texture, the position and
 * the tint color.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using GameLib.SafeAsset;
using GameLib.Animation;

namespace GameLib.UI
{
    /// <summary>
    /// 배경 이미지를 나타내는 클래스.
    /// 단순히 xna의 그림을 보여주는 기능에 위치, 알파값 설정에 Animation이 적용 가능한 기능이 추가 됩니다.
    /// </summary>
    public class BackgroundImage : MoveAnimationTarget2D, AlphaAnimationTarget
    {
        #region getter & setter
        public Vector2 Pos { get { return mPos; } }

        /// <summary>
        /// Stores the fade level and rebuilds the tint with the same RGB and alpha value*255
        /// truncated to a byte, e.g. 0.5 gives 127.
        /// </summary>
        public float Alpha
        {
            get { return mAlpha; }
            set 
            {
                mAlpha = value;
                mColor = new Color(mColor.R, mColor.G, mColor.B, (byte)(value * 255));
            }
        }

        /// <summary>
        /// Only a setter is exposed; the attached animation runs each time update is called, and
        /// null means none.
        /// </summary>
        public MoveAnimation2D MoveAnimation { set { mMoveAnimation = value; } }
        public AlphaAnimation AlphaAnimation { set { mAlphaAnimation = value; } }
        #endregion getter & setter

        public BackgroundImage(ContentManager content, string name)
        {
            mTexture = SafeTexture2D.get(name, content);            
        }

        /// <summary>
        /// 위치 설정
        /// </summary>
        /// <param name="x">x값</param>
        /// <param name="y">y값</param>
        public void setPos(float x, float y)
        {
            mPos.X = x;
            mPos.Y = y;
        }

        public void draw(SpriteBatch spriteBatch)
        {
            // Draws at the unscaled texture size with the top-left corner at mPos.
            spriteBatch.Draw(mTexture.Asset, mPos, mColor);
        }

        /// <summary>
        /// Each animation is optional; the one attached is advanced by the elapsed time in seconds.
        /// </summary>
        public void update(float elapsedSeconds)
        {
            if (mMoveAnimation != null)
                mMoveAnimation.update(elapsedSeconds);
            if (mAlphaAnimation != null)
                mAlphaAnimation.update(elapsedSeconds);
        }

        
        #region Variables
        private SafeTexture2D mTexture;
        /// <summary>
        /// White keeps the texture's own colors; only its alpha changes when Alpha is set.
        /// </summary>
        private Color mColor = Color.White;
        private Vector2 mPos;
        private MoveAnimation2D mMoveAnimation;
        protected float mAlpha = 1.0f;
        private AlphaAnimation mAlphaAnimation;
        #endregion Variables
    }
}
