/*
 * Base for the game's modal dialogs: it adds a fading, scaling show and hide animation, a darkened
 * screen behind the dialog, button helpers and text-field input on top of Dialog2DBase. Clicks
 * stay disabled until the show animation ends. A subclass reports a result through choiceSelected,
 * which stores the choice, runs the hide animation and then, in hideAnimationEndDelegate,
 * optionally hides the dialog and passes the choice to mChoiceDelegate. A particle container and
 * source list shared by all dialogs back the nested flower particle classes.
 */
using GameLib;
using GameLib.Animation;
using GameLib.Input;
using GameLib.Particle;
using GameLib.SafeAsset;
using GameLib.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace talvidor.UI {

    public class LiceGameDialog : Dialog2DBase {

        public static readonly Color BUTTON_COLOR_1 = new Color(177, 215, 255);
        public static readonly Color BUTTON_COLOR_2 = new Color(177, 252, 255);
        public static readonly Color BUTTON_COLOR_3 = new Color(177, 255, 222);
        public static readonly Color BUTTON_COLOR_4 = new Color(177, 255, 186);
        public static readonly Color BUTTON_COLOR_5 = new Color(205, 255, 177);
        public static readonly Color BUTTON_COLOR_6 = new Color(233, 255, 177);
        public static readonly Color CLOSE_BUTTON_COLOR = new Color(255, 232, 177);

        public static readonly Color MAIN_BUTTON_COLOR = BUTTON_COLOR_5;

        /// <summary>
        /// Alpha of the black overlay when fully dimmed, out of 255.
        /// </summary>
        private const byte BACKGROUND_DIM_TARGET_ALPHA = 100;

        protected LiceGame mMyGame;
        public LiceGame MyGame {
            get { return mMyGame; }
        }

        protected ChoiceProcessorDelegate mChoiceDelegate;
        protected int mChoice;
        protected ButtonAnimator mButtonAnimator = null;
        protected bool mStartInDimState;
        /// <summary>
        /// When true, the hide animation leaves the dim overlay unchanged instead of fading it out.
        /// </summary>
        protected bool mEndInDimState;
        /// <summary>
        /// When set, the hide animation also fades the doodle or the level select in as the dialog
        /// fades out.
        /// </summary>
        protected bool mFadeOutDoodle;

        private bool mCloseDialog;

        private SafeTexture2D mBackgroundDimTexture;
        private Color mDimColor;

        /// <summary>
        /// Shared by every dialog. Created by the first one and reset by each later constructor.
        /// </summary>
        protected static Particle2DContainer sParticleContainer;
        protected static Particle2DSourceList sParticleSources;

        public LiceGameDialog(int backgroundPadding, bool startInDimState, LiceGame myGame,
            ChoiceProcessorDelegate choiceDelegate = null)
            : base("Dialog Select", myGame) {

            mMyGame = myGame;
            mChoiceDelegate = choiceDelegate;
            mStartInDimState = startInDimState;
            // Clicks stay off until showAnimationEndDelegate, so buttons cannot fire while the
            // dialog fades in.
            mClickableElems.AllowClicks = false;
            mButtonAnimator = new ButtonAnimator();

            Background = createBackground(backgroundPadding, myGame);

            mBackgroundDimTexture = SafeTexture2D.get("Images/white", myGame.Content);

            // setup show animation
            GenericAnimation showAnimation = new GenericAnimation();
            // Runs from 0 toward 1. If the dialog did not start dimmed, the overlay alpha follows:
            // at 0.5 it is 50.
            showAnimation.init(currentValue => {
                if (!mStartInDimState) {
                    mDimColor.A = (byte)(currentValue * BACKGROUND_DIM_TARGET_ALPHA);
                }
                Alpha = currentValue;
                updateTransformMatrixForShow(currentValue);   
            }, 0);
            showAnimation.add(.3f, 1f, new float[] { 1f });
            showAnimation.EndDelegate = showAnimationEndDelegate;
            ShowAnimation = showAnimation;

            // setup hide animation
            GenericAnimation hideAnimation = new GenericAnimation();
            // Runs from 1 toward 0. Opacity and dim fall together, while the doodle or level
            // select alpha rises as (1 - value) * 255: at 0.25 that is 191.
            hideAnimation.init(currentValue => {
                if (!mEndInDimState) {
                    mDimColor.A = (byte)(currentValue * BACKGROUND_DIM_TARGET_ALPHA);
                }
                Alpha = currentValue;

                if (mFadeOutDoodle) {
                    if (mMyGame.Phase == Phase.PLAY || mMyGame.Phase == Phase.CREATE) {
                        mMyGame.Doodle.FadeInAndOutAlpha = (byte)((1 - currentValue) * 0xff);
                    }
                    else {
                        mMyGame.LevelSelect.FadeInAndOutAlpha = (byte)((1 - currentValue) * 0xff);
                    }
                }

                updateTransformMatrixForHide(currentValue);
            }, 1);
            hideAnimation.add(.3f, 1f, new float[] { 0f });
            hideAnimation.EndDelegate = hideAnimationEndDelegate;
            HideAnimation = hideAnimation;

            if (sParticleContainer == null) {
                sParticleContainer = new Particle2DContainer(myGame);
                sParticleSources = new Particle2DSourceList();
            }
            sParticleSources.reset();
            sParticleContainer.reset();
        }

        public override void update(KeyboardState keyboard, MouseState mouse, float elapsedSeconds) {

            base.update(keyboard, mouse, elapsedSeconds);

            mButtonAnimator.update(elapsedSeconds);
        }

        public void showAnimationEndDelegate(float totalProgress) {
            mClickableElems.AllowClicks = true;
        }

        public void hideAnimationEndDelegate(float totalProgress) {
            // Hides the dialog first and then runs the choice delegate, so the delegate can show
            // another dialog.
            if (mCloseDialog) {
                mMyGame.Dialogs.hideCurrentDialog();
            }
            processChoice();
        }

        protected virtual void processChoice() {

            if (mChoiceDelegate != null) {
                mChoiceDelegate(mChoice);
            }
        }

        /// <summary>
        /// Draws the white texture over the whole screen tinted with mDimColor, which is black, so
        /// only its alpha darkens the scene.
        /// </summary>
        public override void preDraw() {

            mMyGame.mSpriteBatch.Begin();

            mMyGame.mSpriteBatch.Draw(mBackgroundDimTexture.Asset, GameBase.SCREEN_AREA, mDimColor);

            mMyGame.mSpriteBatch.End();
        }

        public override void showDialog() {
            Alpha = 0;
            // The overlay starts at full dim or at zero, and the show animation then fades it in
            // only in the latter case.
            mDimColor = new Color(0, 0, 0, mStartInDimState ? BACKGROUND_DIM_TARGET_ALPHA : (byte)0);

            base.showDialog();

            // Without a show animation nothing would ever enable clicks, so the end handler runs
            // at once.
            if (mShowAnimation == null) {
                showAnimationEndDelegate(1);
            }
        }

        /// <summary>
        /// Records the choice and whether to close, plays the select sound if one is set, then
        /// either starts the hide animation or finishes at once when there is none.
        /// </summary>
        protected virtual void choiceSelected(int choice, bool close) {
            mChoice = choice;
            mCloseDialog = close;

            if (mSelectSoundName != null) {
                mMyGame.SoundBank.PlayCue(mSelectSoundName);
            }

            if (mHideAnimation != null) {
                mHideAnimation.start();
            }
            else {
                hideAnimationEndDelegate(1);
            }
        }

        protected void choiceSelected(int choice) { choiceSelected(choice, true); }

        /// <summary>
        /// Each overload both places the button in the layout and registers it with
        /// mClickableElems, so it receives clicks. A null width is passed on to the element as it
        /// is.
        /// </summary>
        protected LiceGameClickableTextElem addButton(string text, float size, Color buttonColor,
            ClickDelegate clickDelegate) {
            return addButton(text, size, buttonColor, null, clickDelegate);
        }

        protected LiceGameClickableTextElem addButton(string text, float size, Color buttonColor, int? width,
            ClickDelegate clickDelegate) {
            LiceGameClickableTextElem textElem = new LiceGameClickableTextElem(text, mMyGame.StandardFont, size,
                buttonColor, width, clickDelegate, mButtonAnimator, mMyGame);
            mLines.addElem(textElem);
            mClickableElems.addClickableElem(textElem);
            return textElem;
        }

        protected LiceGameClickableTextElem addButton(LineElem line, string text, float size, Color buttonColor,
            ClickDelegate clickDelegate) {
            return addButton(line, text, size, buttonColor, null, clickDelegate);
        }

        protected LiceGameClickableTextElem addButton(LineElem line, string text, float size, Color buttonColor,
            int? width, ClickDelegate clickDelegate) {

            LiceGameClickableTextElem textElem = new LiceGameClickableTextElem(text, mMyGame.StandardFont, size,
                buttonColor, width, clickDelegate, mButtonAnimator, mMyGame);
            line.addElems(textElem);
            mClickableElems.addClickableElem(textElem);
            return textElem;
        }

        /// <summary>
        /// Wraps the button in a new line of its own and appends that line to the given container.
        /// </summary>
        protected LiceGameClickableTextElem addButton(LineContainer lineContainer, string text, float size, Color buttonColor,
            int? width, ClickDelegate clickDelegate) {

            LiceGameClickableTextElem textElem = new LiceGameClickableTextElem(text, mMyGame.StandardFont, size,
                buttonColor, width, clickDelegate, mButtonAnimator, mMyGame);
            LineElem line = new LineElem();
            line.addElems(textElem);
            mClickableElems.addClickableElem(textElem);
            lineContainer.addLine(line);
            return textElem;
        }

        protected virtual void updateTransformMatrixForShow(float currentValue) {
        }

        protected virtual void updateTransformMatrixForHide(float currentValue) {
        }

        /// <summary>
        /// Applies this frame's filtered keyboard text to inputElem. Backspace removes the last
        /// character. Characters from 32 up are appended when inputCheck allows them and there is
        /// room. Other control characters are dropped. With maxLen 3 and "abc", typing 'd' plays
        /// the alert and leaves the text unchanged.
        /// </summary>
        protected void processKeyboardInputField(TextElem inputElem, int maxLen,
            KeyboadInputCheckDelegate inputCheck = null) {

            string keyboardString = mMyGame.KeyboardFilter.GetText();

            if (keyboardString != "") {
                string inputText = inputElem.Text;
                foreach (char c in keyboardString) {
                    if (c == '\b') { // backspace
                        if (inputText.Length > 0) {
                            inputText = inputText.Substring(0, inputText.Length - 1);
                            MyGame.SoundBank.PlayCue("Keyboard Click");
                        }
                        else {
                            mMyGame.SoundBank.PlayCue("Keyboard Alert");
                        }
                    }
                    else if (c >= 32) {
                        if (inputCheck == null || inputCheck(c)) {
                            if (inputText.Length < maxLen) {
                                inputText += c;
                                MyGame.SoundBank.PlayCue("Keyboard Click");
                            }
                            else {
                                mMyGame.SoundBank.PlayCue("Keyboard Alert");
                            }
                        }
                    }
                }
                // The edited text is written back once after all characters are handled.
                inputElem.Text = inputText;
            }
        }

        public static UIBackground createBackground(int backgroundPadding, LiceGame myGame) {
            return new UIBackground("Images/Message Background", Color.White,
                backgroundPadding, backgroundPadding, backgroundPadding, backgroundPadding, myGame.Content);
        }

        /// <summary>
        /// Returns the widest text at the given scale, truncated to an int: scaled widths 40 and
        /// 52.5 give 52.
        /// </summary>
        protected int getMaxWidth(float scale, params string[] texts) {
            float max = 0;
            foreach (string text in texts) {
                max = System.Math.Max(max, mMyGame.StandardFont.Asset.MeasureString(text).X * scale);
            }
            return (int)max;
        }

        /// <summary>
        /// Returns the name unchanged if its scaled width fits len. With shortenEnd it drops
        /// trailing characters until the text plus "..." fits and appends "...". Otherwise it
        /// removes the character at index 3 each round and inserts "..." after the first three
        /// characters, so "C:\games\levels\a.txt" might become "C:\...els\a.txt" and keep both its
        /// prefix and its tail.
        /// </summary>
        protected string shortenFilename(string filename, int len, float scale, bool shortenEnd) {

            SafeSpriteFont f = mMyGame.StandardFont;

            if (f.Asset.MeasureString(filename).X * scale > len) {
                while (f.Asset.MeasureString(filename + "...").X * scale > len) {
                    if (shortenEnd) {
                        filename = filename.Substring(0, filename.Length - 1);
                    }
                    else {
                        filename = filename.Substring(0, 3) + filename.Substring(4);
                    }
                }
                if (shortenEnd) {
                    filename += "...";
                }
                else {
                    filename = filename.Substring(0, 3) + "..." + filename.Substring(3);
                }
            }

            return filename;
        }

        /// <summary>
        /// The base is passed the shared source list, and the source also adds itself to it.
        /// </summary>
        protected class FlowerParticleSource : Particle2DSource {
            public FlowerParticleSource(Vector2 pos, float lifetime, Particle2DSpawner spawner)
                : base(pos, lifetime, -1, sParticleSources, spawner) {
                sParticleSources.add(this);
            }
        }

        /// <summary>
        /// Spawns flower particles along a line. They fade and shrink to zero after a 0.5 delay,
        /// turn through 4π radians, live 2 seconds and head for a radius of 600.
        /// </summary>
        protected class FlowerLineParticleSpawner : LineParticle2DSpawner {
            private int mColorIndex;
            private Color[] mColors;

            public FlowerLineParticleSpawner(Vector2 line, Color[] colors, SafeTexture2D texture)
                : base(6, texture, new Vector2(0, 5), sParticleContainer, Louse.FLOWER_SOURCE_RECTS) {

                mLine = line;
                mStartAngle = -MathHelper.PiOver4;
                mAngle = -MathHelper.PiOver2;
                mColors = colors;
                mTargetAlpha.mValue = 0;
                mTargetAlpha.mDelay = .5f;
                mTargetScale.mValue = 0;
                mTargetScale.mDelay = .5f;
                mTargetRotation.mValue = MathHelper.TwoPi * 2;
                mParticleLifetime = 2;
                mTargetRadius.mValue = 600;
            }

            protected override void initParticle(Particle2D particle, Vector2 pos) {
                // Colours cycle through the given array: with three colours, particles take
                // indices 0, 1, 2, 0 and so on.
                mColor = mColors[mColorIndex++ % mColors.Length];
                base.initParticle(particle, pos);
            }
        }

        /// <summary>
        /// Same particle settings as the line spawner, but it spawns inside a box of the given size
        /// and always uses the honey colour set.
        /// </summary>
        protected class FlowerBoxParticleSpawner : BoxParticle2DSpawner {
            private int mColorIndex;
            private Color[] mColors;

            public FlowerBoxParticleSpawner(Vector2 size, SafeTexture2D texture)
                : base(6, texture, new Vector2(0, 5), sParticleContainer, Louse.FLOWER_SOURCE_RECTS) {

                mSize = size;
                mColors = Louse.FLOWER_PARTICLE_COLORS_HONEY;
                mTargetAlpha.mValue = 0;
                mTargetAlpha.mDelay = .5f;
                mTargetScale.mValue = 0;
                mTargetScale.mDelay = .5f;
                mTargetRotation.mValue = MathHelper.TwoPi * 2;
                mParticleLifetime = 2;
                mTargetRadius.mValue = 600;
            }

            protected override void initParticle(Particle2D particle, Vector2 pos) {
                mColor = mColors[mColorIndex++ % mColors.Length];
                base.initParticle(particle, pos);
            }
        }
    }
}
