/*
 * Image element of the GUI: draws a texture, or a source rectangle from it, scaled into a
 * destination rectangle, and can carry any number of text blocks pinned to points on the image.
 * Constructors load or take the texture and decide the display size, from the texture itself, a
 * source rectangle or explicit numbers. Positioning goes through calculatePos or setPos, and both
 * refresh the destination rectangle and then place the attached texts. draw renders the image
 * first and then each attached text, so the texts appear on top.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using GameLib.SafeAsset;

namespace GameLib.UI
{
    /// <summary>
    /// GUI 요소 중 비트맵 이미지 타입.
    /// </summary>
    public class ImageElem : AtomicElem
    {
        /// <summary>
        /// Besides fading the image through the base class, passes the same alpha to every attached
        /// text block, so text and image fade together.
        /// </summary>
        public override float Alpha
        {
            set
            {
                base.Alpha = value;
                if (mTexts != null)
                {
                    foreach (TextInfo info in mTexts)
                    {
                        info.mText.Alpha = value;
                    }
                }
            }
        }

        /// <summary>
        /// Flip mode passed to SpriteBatch.Draw; None by default.
        /// </summary>
        public SpriteEffects SpriteEffects
        {
            set { mSpriteEffects = value; }
            get { return mSpriteEffects; }
        }

#region 구성

        /// <summary>
        /// 텍스쳐로 구성합니다.
        /// </summary>
        /// <param name="textureName">텍스쳐 이름.</param>
        /// <param name="color">이미지의 색.</param>
        /// <param name="content">비트맵을 읽기 위한 ContentManager.</param>
        public ImageElem(string textureName, Color color, ContentManager content) :
            this(SafeTexture2D.get(textureName, content), color)
        {
        }

        /// <summary>
        /// 텍스처 하나를 택해 구성합니다.
        /// </summary>
        /// <param name="textureName">텍스쳐 이름.</param>
        /// <param name="sourceRect">텍스쳐에서 뽑아낼 대역.</param>
        /// <param name="color">이미지의 색.</param>
        /// <param name="content">비트맵을 읽기 위한 ContentManager.</param>
        public ImageElem(string textureName, Rectangle sourceRect,
            Color color, ContentManager content) :
            this(SafeTexture2D.get(textureName, content), sourceRect, color)
        {
        }

        /// <summary>
        /// 텍스쳐 크기/색상을 지정하여 구성합니다.
        /// </summary>
        /// <param name="textureName">텍스쳐 이름.</param>
        /// <param name="width">표시될 가로.</param>
        /// <param name="height">표시될 세로.</param>
        /// <param name="color">이미지의 색.</param>
        /// <param name="content">비트맵을 읽기 위한 ContentManager.</param>
        public ImageElem(string textureName, float width, float height,
            Color color, ContentManager content) :
            this(SafeTexture2D.get(textureName, content),
            width, height, color)
        {
        }

        /// <summary>
        /// 텍스쳐 하나를 택해 구성합니다.
        /// </summary>
        /// <param name="texture">텍스쳐.</param>
        /// <param name="color">이미지의 색.</param>
        public ImageElem(SafeTexture2D texture, Color color) :
            this(texture, -1, -1, color)
        {
        }

        /// <summary>
        /// 텍스처 하나를 택해 구성합니다.
        /// </summary>
        /// <param name="texture">텍스쳐.</param>
        /// <param name="sourceRect">텍스쳐에서 뽑아낼 대역.</param>
        /// <param name="color">이미지의 색.</param>
        public ImageElem(SafeTexture2D texture, Rectangle sourceRect,
            Color color) :
            this(texture, sourceRect.Width, sourceRect.Height, color)
        {
            // The delegated constructor first sets mSourceRect to the whole texture; this line
            // replaces it with the requested region, whose width and height are also the display
            // size.
            mSourceRect = sourceRect;
        }

        /// <summary>
        /// 텍스쳐의 크기/색상을 지정하여 구성합니다.
        /// </summary>
        /// <param name="texture">텍스쳐</param>
        /// <param name="width">표시될 가로.</param>
        /// <param name="height">표시될 세로.</param>
        /// <param name="color">이미지의 색.</param>
        public ImageElem(SafeTexture2D texture, float width, float height,
            Color color) :
            base(color)
        {
            mTexture = texture;
            // Defaults to the full texture; only the sourceRect constructor narrows it afterwards.
            mSourceRect = new Rectangle(0, 0, mTexture.Asset.Width, mTexture.Asset.Height);
            // Width -1 is the marker meaning "use the texture's own size"; height is not checked,
            // so only the width needs to be -1.
            if (width == -1)
            {
                setSize(mTexture.Asset.Width, mTexture.Asset.Height);
            }
            else
            {
                setSize(width, height);
            }
            // Origin is half the display size, rounded; Math.Round rounds .5 to even, so a 101x50
            // image gets (50, 25). It is computed here only, so later setSize calls leave it
            // unchanged.
            mOrigin = new Vector2((float)Math.Round(mBounds.X / 2),
                (float)Math.Round(mBounds.Y / 2));
        }

        /// <summary>
        /// Changes only the logical bounds; mDestinationRect is refreshed on the next setPos or
        /// calculatePos.
        /// </summary>
        public void setSize(float width, float height)
        {
            mBounds.X = width;
            mBounds.Y = height;
        }

        /// <summary>
        /// 이미지에 글을 단다.
        /// </summary>
        /// <param name="text">문자.</param>
        /// <param name="pos">이미지의 pos로부터의 위치.</param>
        /// <param name="font">폰트.</param>
        /// <param name="fontScale">폰트 배율.</param>
        /// <param name="color">글의 색.</param>
        /// <param name="anchor">text가 pos와 일치할 부위.</param>
        public void addText(string text, Vector2 pos, SafeSpriteFont font,
                float fontScale, Color color, Anchor anchor)
        {
            // Wraps a single line in a left-aligned LineContainer and hands it to the other
            // overload.
            LineContainer container = new LineContainer();
            container.setTextAttributes(font, fontScale, color, Align.LEFT);
            container.addText(new string[] { text });
            addText(container, pos, anchor);
        }

        /// <summary>
        /// 이미지에 글을 단다.
        /// </summary>
        /// <param name="text">여러 줄의 문자열.</param>
        /// <param name="pos">이미지의 pos로부터의 위치.</param>
        /// <param name="anchor">text가 pos와 일치할 부위.</param>
        public void addText(LineContainer text, Vector2 pos, Anchor anchor)
        {
            if (mTexts == null)
            {
                mTexts = new List<TextInfo>();
            }
            // Bounds are computed now because setTextsPos uses them to shift the text for its
            // anchor.
            text.calcBounds();
            mTexts.Add(new TextInfo(text, pos, anchor));
        }

        /// <summary>
        /// Index follows the order in which addText was called.
        /// </summary>
        public LineContainer getText(int index)
        {
            return mTexts[index].mText;
        }

        /// <summary>
        /// Holds one attached text, its offset from the image's top-left corner and which point of
        /// the text sits on that offset. Although foreach copies this struct, mText is a reference,
        /// so setPos in setTextsPos still reaches the real container.
        /// </summary>
        protected struct TextInfo
        {
            public TextInfo(LineContainer text, Vector2 internalPos, Anchor anchor)
            {
                mText = text;
                mInternalPos = internalPos;
                mAnchor = anchor;
            }

            public LineContainer mText;
            public Vector2 mInternalPos;
            public Anchor mAnchor;
        }

#endregion
  #region 그 외

        /// <summary>
        /// mPos is the image center, because draw uses the half-size origin. With mOriPos.X 10,
        /// width 100 and parent width 400: LEFT gives 10+50=60, CENTER gives 10+200=210, and any
        /// other alignment gives 10+400-50=360. Y is always the top plus half the height.
        /// </summary>
        protected override void calculatePos()
        {
            switch (mParentAlign)
            {
                case Align.LEFT:
                    mPos.X = mOriPos.X + mBounds.X / 2;
                    break;
                case Align.CENTER:
                    mPos.X = mOriPos.X + mParentWidth / 2;
                    break;
                default:
                    mPos.X = mOriPos.X + mParentWidth - mBounds.X / 2;
                    break;
            }
            mPos.Y = mOriPos.Y + mBounds.Y / 2;

            mDestinationRect.X = (int)Math.Round(mPos.X);
            mDestinationRect.Y = (int)Math.Round(mPos.Y);
            // Destination size is the logical bounds times mScale, rounded to whole pixels.
            mDestinationRect.Width = (int)Math.Round(mBounds.X * mScale);
            mDestinationRect.Height = (int)Math.Round(mBounds.Y * mScale);
            if (mTexts != null)
            {
                setTextsPos();
            }
        }

        /// <summary>
        /// Uses the base class's rounded position for the rectangle, so it differs from
        /// calculatePos, which rounds mPos itself.
        /// </summary>
        public override void setPos(float x, float y)
        {
            base.setPos(x, y);
            mDestinationRect.X = (int)mRoundedPos.X;
            mDestinationRect.Y = (int)mRoundedPos.Y;
            mDestinationRect.Width = (int)Math.Round(mBounds.X * mScale);
            mDestinationRect.Height = (int)Math.Round(mBounds.Y * mScale);
            if (mTexts != null)
            {
                setTextsPos();
            }
        }

        public override void draw(SpriteBatch spriteBatch)
        {
            // Rotation turns around mOrigin, and the source rectangle is stretched into the scaled
            // destination rectangle.
            spriteBatch.Draw(mTexture.Asset, mDestinationRect, mSourceRect, mColor,
                mRotation, mOrigin, mSpriteEffects, 0);
            if (mTexts != null)
            {
                foreach (TextInfo info in mTexts)
                {
                    info.mText.draw(spriteBatch);
                }
            }
        }

        /// <summary>
        /// mPos - mOrigin gives the image's top-left corner, and mInternalPos is added to it. The
        /// anchor then moves the text so the chosen point of its bounds lands there; e.g. CENTER
        /// with text bounds (80,20) subtracts (40,10). Any anchor not listed leaves the point as
        /// the text's top-left.
        /// </summary>
        private void setTextsPos()
        {
            Vector2 textPos;
            foreach (TextInfo info in mTexts)
            {
                textPos = mPos - mOrigin + info.mInternalPos;
                switch (info.mAnchor)
                {
                    case Anchor.LEFT:
                        textPos.Y -= info.mText.Bounds.Y / 2; break;
                    case Anchor.BOTTOM_LEFT:
                        textPos.Y -= info.mText.Bounds.Y; break;
                    case Anchor.CENTER:
                        textPos.X -= info.mText.Bounds.X / 2;
                        textPos.Y -= info.mText.Bounds.Y / 2;
                        break;
                    case Anchor.TOP_CENTER:
                        textPos.X -= info.mText.Bounds.X / 2; break;
                    case Anchor.BOTTOM_CENTER:
                        textPos.X -= info.mText.Bounds.X / 2;
                        textPos.Y -= info.mText.Bounds.Y;
                        break;
                    case Anchor.RIGHT:
                        textPos.X -= info.mText.Bounds.X;
                        textPos.Y -= info.mText.Bounds.Y / 2;
                        break;
                    case Anchor.TOP_RIGHT:
                        textPos.X -= info.mText.Bounds.X; break;
                    case Anchor.BOTTOM_RIGHT:
                        textPos.X -= info.mText.Bounds.X;
                        textPos.Y -= info.mText.Bounds.Y;
                        break;
                }
                info.mText.setPos(textPos);
            }
        }

        private SafeTexture2D mTexture;
        /// <summary>
        /// Region of the texture that is drawn; the whole texture unless a source rectangle was
        /// given.
        /// </summary>
        private Rectangle mSourceRect;
        /// <summary>
        /// Screen rectangle in whole pixels, rebuilt by calculatePos and setPos.
        /// </summary>
        private Rectangle mDestinationRect;
        /// <summary>
        /// Stays null until the first addText; every user checks for null first.
        /// </summary>
        private List<TextInfo> mTexts;
        private SpriteEffects mSpriteEffects = SpriteEffects.None;
  #endregion
    }
}
