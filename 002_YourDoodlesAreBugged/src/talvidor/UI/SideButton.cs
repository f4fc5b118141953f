/*
 * Draws and drives one clickable tab button pinned to a left, right, top or bottom edge, made of a
 * tinted background sprite and an icon cut from the shared icon texture. The constructor picks
 * source rectangles by size and icon, and works out positions, rotation and a hit rectangle from
 * the edge and the given pos, then lays out the tooltip. Each frame, update tests the mouse
 * against the hit rectangle, starts or stops a looping pulse, a hover sound and a half-second
 * tooltip timer, and reports outside, inside or clicked. draw and drawToolTip then render the
 * state that update left behind.
 */
using GameLib.Animation;
using GameLib.Animation.Predef;
using GameLib.Input;
using GameLib.SafeAsset;
using GameLib.UI;
using GameLib;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
namespace talvidor.UI {
    public class SideButton : UniformScaleAnimationTarget {
        public enum Type {
            RIGHT,
            LEFT,
            TOP,
            BOTTOM
        }

        /// <summary>
        /// Its value is the index into the background arrays and, plus one, a divisor: LARGE keeps
        /// full size, SMALL halves the hit area and the icon scale.
        /// </summary>
        public enum Size {
            LARGE,
            SMALL
        }

        /// <summary>
        /// Result of update; CLICKED is returned only on a frame where the left button triggers
        /// inside the hit rectangle.
        /// </summary>
        public enum State {
            OUTSIDE,
            INSIDE,
            CLICKED
        }

        /// <summary>
        /// Order must match ICON_SOURCE_RECTS and ICON_ORIGINS, which are indexed by the enum
        /// value; all three have 23 entries.
        /// </summary>
        public enum Icon {
            FAST_FORWARD,
            UNDO,
            REDO,
            PAUSE,
            EXIT,
            PEN,
            LOUSE,
            DELETE,
            COPY,
            TO_BOTTOM,
            TO_TOP,
            FLIP_H,
            FLIP_V,
            PLAY,
            PALETTE,
            TELEPORT,
            PROPERTIES,
            SAVE,
            ARROW_DOWN,
            ARROW_UP,
            ARROW_LEFT,
            ARROW_RIGHT,
            HELP
        }

        /// <summary>
        /// Indexed by Size; half the width also sets how far the background centre sits from its
        /// edge, e.g. 64/2 = 32 for LARGE and 36/2 = 18 for SMALL.
        /// </summary>
        static readonly Rectangle[] BACKGROUND_SOURCE_RECTS = new Rectangle[] {
            new Rectangle(436, 54, 64, 71),
            new Rectangle(21, 130, 36, 40)
        };

        static readonly Vector2[] BACKGROUND_ORIGINS = new Vector2[] {
            new Vector2(32, 35),
            new Vector2(18, 20)
        };

        /// <summary>
        /// Paired icons share one region (UNDO/REDO, TO_BOTTOM/TO_TOP, FLIP_H/FLIP_V,
        /// ARROW_DOWN/ARROW_UP, ARROW_LEFT/ARROW_RIGHT); the constructor tells them apart by
        /// flipping or rotating.
        /// </summary>
        public static readonly Rectangle[] ICON_SOURCE_RECTS = new Rectangle[] {
            new Rectangle(287, 50, 34, 31),
            new Rectangle(321, 50, 29, 38),
            new Rectangle(321, 50, 29, 38),
            new Rectangle(350, 50, 43, 37),
            new Rectangle(393, 50, 37, 38),
            new Rectangle(287, 88, 27, 35),
            new Rectangle(314, 88, 38, 32),
            new Rectangle(352, 88, 35, 40),
            new Rectangle(387, 88, 35, 39),
            new Rectangle(291, 128, 34, 32),
            new Rectangle(291, 128, 34, 32),
            new Rectangle(325, 128, 36, 34),
            new Rectangle(325, 128, 36, 34),
            new Rectangle(361, 128, 37, 39),
            new Rectangle(398, 128, 34, 35),
            new Rectangle(432, 128, 35, 35),
            new Rectangle(467, 128, 34, 39),
            new Rectangle( 254, 130, 37, 39 ),
            new Rectangle( 229, 130, 25, 31 ),
            new Rectangle( 229, 130, 25, 31 ),
            new Rectangle( 161, 130, 31, 22 ),
            new Rectangle( 161, 130, 31, 22 ),
            new Rectangle( 192, 130, 37, 39 )
        };

        /// <summary>
        /// Rotation and scaling pivot on these points, one per Icon value in the same order.
        /// </summary>
        static readonly Vector2[] ICON_ORIGINS = new Vector2[] {
            new Vector2(17, 15),
            new Vector2(14, 19),
            new Vector2(14, 19),
            new Vector2(21, 18),
            new Vector2(18, 19),
            new Vector2(13, 17),
            new Vector2(19, 16),
            new Vector2(17, 20),
            new Vector2(17, 19),
            new Vector2(17, 16),
            new Vector2(17, 16),
            new Vector2(18, 17),
            new Vector2(18, 17),
            new Vector2(18, 19),
            new Vector2(17, 17),
            new Vector2(17, 17),
            new Vector2(17, 19),
            new Vector2(18, 19),
            new Vector2(12, 15),
            new Vector2(13, 15),
            new Vector2(15, 11),
            new Vector2( 15, 11),
            new Vector2(18, 19)
        };

        LiceGame mMyGame;

        Icon mIcon;
        Type mType;
        Size mSize;

        Vector2 mIconPos;
        Vector2 mBackgroundPos;

        Color mBackgroundColor;
        Color mForegroundColor;
        Color mUnfocusedForegroundColor;
        Color mFocusedForegroundColor;

        SafeTexture2D mTexture;
        MouseButtonControl mLeftMouseButton = MouseButtonControl.getControl(MouseButtonControl.Bt.LEFT);
        /// <summary>
        /// Exposed through Scale, which the pulse drives as its uniform scale target while hovered;
        /// update resets it to 1 on leaving and draw divides it by the size multiplier.
        /// </summary>
        float mScale = 1.0f;
        float mBackgroundRotation;
        float mIconRotation;
        SpriteEffects mSpriteEffects;

        /// <summary>
        /// Set once in the constructor and never scaled, so the pulse does not change where clicks
        /// land.
        /// </summary>
        Rectangle mActiveArea;

        Pulse mMouseOverAnimation;

        /// <summary>
        /// Null whenever there is no tooltip text; update checks for that before touching it.
        /// </summary>
        GameTimer mToolTipTimer;
        bool mShowToolTip;
        UIBackground mToolTipBackground;
        Vector2 mToolTipPos;

        string mToolTip;
        public float Scale {
            get { return mScale; }
            set { mScale = value; }
        }
        public string ToolTip {
            get { return mToolTip; }
            set {
                mToolTip = value;
                // Rebuilds the timer and background so the layout fits the new string; a null
                // value removes the tooltip.
                initToolTip();
            }
        }

        public SideButton(Icon icon, string toolTip, Type type, Size size, int pos,
                                Color backgroundColor, LiceGame myGame) {
            mMyGame = myGame;
            mIcon = icon;
            mToolTip = toolTip;
            mType = type;
            mSize = size;

            // Paired icons reuse one sprite region, so this flip turns the TO_BOTTOM art into
            // TO_TOP, ARROW_DOWN into ARROW_UP, ARROW_LEFT into ARROW_RIGHT and UNDO into REDO.
            switch(mIcon) {
                case Icon.TO_TOP:
                case Icon.ARROW_UP:
                    mSpriteEffects = SpriteEffects.FlipVertically;
                    break;
                case Icon.ARROW_RIGHT:
                case Icon.REDO:
                    mSpriteEffects = SpriteEffects.FlipHorizontally;
                    break;
                default:
                    mSpriteEffects = SpriteEffects.None;
                    break;
            }

            // FLIP_V reuses the FLIP_H region turned a quarter turn counterclockwise.
            mIconRotation = mIcon == Icon.FLIP_V ? -MathHelper.PiOver2 : 0f;

            mTexture = SafeTexture2D.get("Images/Icons", myGame.Content);

            // LARGE (0) gives 1 and SMALL (1) gives 2; hit-area sizes below are integer-divided by
            // it, e.g. for SMALL 54/2 = 27, 51/2 = 25 and 25/2 = 12.
            int sizeMultiplier = 1 + (int)mSize;

            switch (mType) {
                case Type.LEFT:
                    // Example, LARGE at pos 300: background centre (32, 300), icon 7 px nearer the
                    // edge at (25, 300), hit rectangle (0, 275, 54, 51).
                    mBackgroundPos = new Vector2(BACKGROUND_SOURCE_RECTS[(int)mSize].Width / 2, pos);
                    mIconPos = new Vector2(mBackgroundPos.X - 7, pos);
                    mActiveArea = new Rectangle(0, pos - 25 / sizeMultiplier, 54 / sizeMultiplier, 51 / sizeMultiplier);
                    break;
                case Type.RIGHT:
                    // Mirror of LEFT measured from x = 1280, with the icon shifted 7 px toward
                    // that edge.
                    mBackgroundPos = new Vector2(1280 - BACKGROUND_SOURCE_RECTS[(int)mSize].Width / 2, pos);
                    mIconPos = new Vector2(mBackgroundPos.X + 7, pos);
                    mActiveArea = new Rectangle(1280 - 54 / sizeMultiplier, pos - 25 / sizeMultiplier,
                                                54 / sizeMultiplier, 51 / sizeMultiplier);
                    break;
                case Type.TOP:
                    // TOP and BOTTOM reuse the side sprite turned a quarter turn, so pos runs
                    // along x and the hit rectangle swaps its width and height.
                    mBackgroundRotation = MathHelper.PiOver2;
                    mBackgroundPos = new Vector2(pos, BACKGROUND_SOURCE_RECTS[(int)mSize].Width / 2);
                    mIconPos = new Vector2(pos, mBackgroundPos.Y - 7);
                    mActiveArea = new Rectangle(pos - 25 / sizeMultiplier,
                                                0,
                                                51 / sizeMultiplier,
                                                54 / sizeMultiplier);
                    break;
                case Type.BOTTOM:
                    mBackgroundRotation = -MathHelper.PiOver2;
                    mBackgroundPos = new Vector2(pos, 720 - BACKGROUND_SOURCE_RECTS[(int)mSize].Width / 2);
                    mIconPos = new Vector2(pos, mBackgroundPos.Y + 7);
                    mActiveArea = new Rectangle(pos - 25 / sizeMultiplier,
                                                720 - 54 / sizeMultiplier,
                                                51 / sizeMultiplier,
                                                54 / sizeMultiplier);
                    break;
            }

            mBackgroundColor = backgroundColor;
            // The hover colour is fixed; only the unfocused colour can be changed later.
            mFocusedForegroundColor = LiceGame.EMPHASIS_COLOR;
            mUnfocusedForegroundColor = Color.Black;
            mForegroundColor = mUnfocusedForegroundColor;

            // Pulse targets this button; because it loops, it stays running for as long as the
            // pointer is inside, and update uses that as its hovered flag.
            mMouseOverAnimation = new Pulse(this, 1.2f, 2f);
            mMouseOverAnimation.Loop = true;

            // Must run after mType and mIconPos are set, since the tooltip layout depends on both.
            initToolTip();
        }


        void initToolTip() {
            if (mToolTip != null) {
                mToolTipTimer = new GameTimer();

                mToolTipBackground = LiceGameDialog.createBackground(15, mMyGame);
                // Measured at half scale to match the 0.5 scale used in drawToolTip.
                Vector2 tDimensions = mMyGame.StandardFont.Asset.MeasureString( mToolTip ) * 0.5f;

                // LEFT puts the tooltip 50 px right of the icon, RIGHT puts it 50 px to its left;
                // both centre it vertically on the icon with a 2 px drop.
                if (mType == Type.LEFT) {
                    mToolTipBackground.setDestination(new Vector2(mIconPos.X + 50, mIconPos.Y - tDimensions.Y / 2 + 2),
                                                        tDimensions);
                }
                else if (mType == Type.RIGHT) {
                    mToolTipBackground.setDestination(new Vector2(mIconPos.X - 50 - tDimensions.X, mIconPos.Y - tDimensions.Y / 2 + 2),
                                                        tDimensions);
                }
                else if (mType == Type.TOP) {
                    // TOP and BOTTOM place it left of the icon with x clamped to at least 15, just
                    // below a top tab or just above a bottom tab.
                    mToolTipBackground.setDestination(new Vector2(Math.Max(15, mIconPos.X - tDimensions.X - 15), BACKGROUND_SOURCE_RECTS[(int)mSize].Width - 10), tDimensions);
                }
                else {
                    mToolTipBackground.setDestination(new Vector2(Math.Max(15, mIconPos.X - tDimensions.X - 15), 720 - BACKGROUND_SOURCE_RECTS[(int)mSize].Width - tDimensions.Y + 10), tDimensions);
                }

                // The text is drawn from the background's destination corner.
                mToolTipPos = new Vector2(mToolTipBackground.Destination.X, mToolTipBackground.Destination.Y);
            }
            else {
                mToolTipTimer = null;
                mToolTipBackground = null;
            }
        }
        public State update(MouseState mouse, float elapsedSeconds) {
            State state = State.OUTSIDE;

            if (mActiveArea.Contains(mouse.X, mouse.Y)) {
                // A stopped animation marks the first hovered frame, so the sound, colour change
                // and tooltip delay start once per entry, not every frame.
                if (!mMouseOverAnimation.isRunning()) {
                    mMyGame.SoundBank.PlayCue( "Button Mouse Over" );
                    mForegroundColor = mFocusedForegroundColor;
                    mMouseOverAnimation.start();

                    if (mToolTipTimer != null) {
                        // The tooltip appears after 0.5 s of continuous hover; leaving aborts the
                        // timer before it fires.
                        mToolTipTimer.restart(0.5f, () => {
                            mShowToolTip = true;
                        });
                    }
                }

                // Returns at once, so on a click frame the pulse and tooltip timer are not
                // advanced.
                if (mLeftMouseButton.isTriggered(mouse, elapsedSeconds)) {
                    return State.CLICKED;
                }

                state = State.INSIDE;
            }
            else if (mMouseOverAnimation.isRunning()) {
                mForegroundColor = mUnfocusedForegroundColor;
                mMouseOverAnimation.stop();
                mScale = 1f;

                if (mToolTipTimer != null) {
                    mToolTipTimer.abort();
                }

                mShowToolTip = false;
            }
            
            if (mMouseOverAnimation.isRunning()) {
                mMouseOverAnimation.update(elapsedSeconds);
            }

            // The timer is advanced only while it has not expired.
            if (mToolTipTimer != null && !mToolTipTimer.isExpired()) {
                mToolTipTimer.update(elapsedSeconds);
            }

            return state;
        }
        public void draw(SpriteBatch spriteBatch, float alpha) {
            // The background is mirrored for every edge except RIGHT, and alpha fades both tints;
            // the icon draws at mScale halved for SMALL buttons.
            spriteBatch.Draw(mTexture.Asset, mBackgroundPos, BACKGROUND_SOURCE_RECTS[(int)mSize],
                                new Color(mBackgroundColor, alpha), mBackgroundRotation,
                                BACKGROUND_ORIGINS[(int)mSize], 1f,
                                (mType == Type.RIGHT) ? SpriteEffects.None : SpriteEffects.FlipHorizontally,
                                0f);
            spriteBatch.Draw(mTexture.Asset, mIconPos, ICON_SOURCE_RECTS[(int)mIcon],
                                new Color(mForegroundColor, alpha), mIconRotation,
                                ICON_ORIGINS[(int)mIcon],
                                mScale / (1 + (int)mSize),
                                mSpriteEffects, 0f);
        }
        public void drawToolTip(SpriteBatch spriteBatch) {
            // Shows nothing until the timer callback in update has set mShowToolTip.
            if (mShowToolTip && mToolTip != null) {
                mToolTipBackground.draw( spriteBatch );
                spriteBatch.DrawString(mMyGame.StandardFont.Asset, mToolTip, mToolTipPos, LiceGame.TEXT_COLOR,
                                        0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0f);
            }
        }

        public void setIconMirrored(bool setMirrored) {
            // Replaces whatever effect the constructor chose, so an icon that was flipped
            // vertically loses that flip.
            mSpriteEffects = setMirrored ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
        }
        public bool isIconMirrored() {
            return mSpriteEffects == SpriteEffects.FlipHorizontally;
        }

        public void setBackgroundColor(Color color) {
            mBackgroundColor = color;
        }
        public void setUnfocusedForgroundColor(Color color) {
            mUnfocusedForegroundColor = color;
            // While hovered the new colour is only stored; update applies it when the pointer
            // leaves.
            if (!mMouseOverAnimation.isRunning()) {
                mForegroundColor = mUnfocusedForegroundColor;
            }
        }
    }
}
