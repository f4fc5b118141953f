using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using GameLib.Animation;

namespace GameLib.UI
{
    public abstract class Dialog2DBase : Frame, IDialog
    {
        protected string mSelectSoundName;
        protected ClickableElemManager mClickableElems;

        protected Matrix mTransformMatrix;

        protected IAnimation mShowAnimation;
        protected IAnimation mHideAnimation;

        public Matrix TransformationMatrix
        {
            get { return mTransformMatrix; }
            set { mTransformMatrix = value; }
        }

        public IAnimation ShowAnimation
        {
            get { return mShowAnimation; }
            set
            {
                mShowAnimation = value;
                // Assigning also registers the animation with the frame. The existing comment
                // below explains why clearAnimations drops these references.
                addAnimation(mShowAnimation, false);
            }
        }

        public IAnimation HideAnimation
        {
            get { return mHideAnimation; }
            set
            {
                mHideAnimation = value;
                addAnimation(mHideAnimation, false);
            }
        }

        public Dialog2DBase(String selectSoundName, GameBase myGame)
            : base(myGame)
        {
            mSelectSoundName = selectSoundName;
            // Dialogs are centred and start with an identity transform until a subclass sets one.
            Anchor = GameLib.UI.Anchor.CENTER;
            mTransformMatrix = Matrix.Identity;
            mClickableElems = new ClickableElemManager();
        }

        public virtual void showDialog()
        {
            // Does nothing when no show animation is set, which is also the case after
            // clearAnimations.
            if (mShowAnimation != null)
            {
                mShowAnimation.start();
            }
        }

        public virtual void dialogWasHidden()
        {
            // optional
        }

        public virtual void languageWasChanged()
        {
            // optional
        }

        public override void clearAnimations()
        {
            base.clearAnimations();
            // We disable bake show- and hideAnimation at the end because pressing ESC
            // could roll back the animation. The user could activate an (probably
            // not working background animation) if he wait some time and then presses
            // escape again without a dialog on top of that one (the message box remained
            // on screen).
            mShowAnimation = null;
            mHideAnimation = null;
        }

        public virtual void update(KeyboardState keyboard, MouseState mouse, float elapsedSeconds)
        {
            UIBackground background = Background;
            if (background != null)
            {
                // The background is optional.
                background.update(elapsedSeconds);
            }
            mClickableElems.update(mouse, elapsedSeconds);
        }

        public virtual void preDraw()
        {
            // default does nothing.
        }

        public virtual Matrix getTransformMatrix()
        {
            return mTransformMatrix;
        }
    }

}
