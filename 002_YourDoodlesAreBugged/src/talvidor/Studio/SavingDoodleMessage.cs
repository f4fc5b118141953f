/*
 * Shows a pulsing, unformatted saving notice and performs the doodle save from it. Once the show
 * animation ends, the next draw renders the doodle's thumbnail into a backed-up viewport and calls
 * saveDoodle. update then closes the dialog through choiceSelected after the display timer expires
 * and the game's save worker is idle. The thumbnail flag set in draw is what update waits for, and
 * the save-complete flag keeps the close from firing twice.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using GameLib;
using GameLib.Animation.Predef;
using talvidor.UI;

namespace talvidor.Studio
    {
    /// <summary>
    /// Shown for a short interval to notify the user that their doodle is
    /// being saved.
    /// </summary>
    public class SavingDoodleMessage : Message
        {
#region Fields
        private UserDoodle          mDoodle;
        private bool                mThumbnailComplete;
        private bool                mSaveComplete;
        private bool                mSaveForStudioExit;
        /// <summary>
        /// Minimum display time; it only advances in update while neither the show nor the hide
        /// animation runs, so the 0.5 counts from the end of the show animation.
        /// </summary>
        private GameTimer           mShowTimer;
#endregion

#region Properties
#endregion

#region Constructor

        /// <summary>
        /// Passing false picks the base constructor that adds the message as one unformatted text;
        /// no confirm button is added, so Enter and Escape do not close this dialog.
        /// </summary>
        public SavingDoodleMessage (string message, UserDoodle doodle,
        bool saveForStudioExit, bool startInDimState, LiceGame myGame,
        ChoiceProcessorDelegate choiceProcessor)
        : base (message, false, startInDimState, myGame, choiceProcessor)
            {
            mDoodle = doodle;
            mThumbnailComplete = false;
            mSaveComplete = false;
            mSelectSoundName = null;
            mSaveForStudioExit = saveForStudioExit;

            mLines.deleteLastLine ();
            calcBoundsAndPositions ();

            UniformScaleLoop pulse = new UniformScaleLoop (
                mLines.getLastLine().getLastText(), 1.0f, 0.9f, 1.0f,
                0.75f);
            pulse.Loop = true;
            addAnimation (pulse, true);

            mShowTimer = new GameTimer (0.5f);

            if (UserDoodle.sChangeWatcher.DoodleChanged)
                doodle.CreatorGuid = mMyGame.SaveGame.PlayerGuid;
            }
#endregion

#region Methods
        public override void update(KeyboardState keyboard, MouseState
        mouse, float elapsedSeconds)
            {
            base.update(keyboard, mouse, elapsedSeconds);
            // Once mSaveComplete is set this returns early, so choiceSelected runs only once.
            if (mSaveComplete || mShowAnimation.isRunning () ||
            mHideAnimation.isRunning ())
                return;

            mShowTimer.update (elapsedSeconds);
            if (!mShowTimer.isExpired ())
                return;

            if (mThumbnailComplete && !mMyGame.SaveWorker.isSavingActive
            ())
                {
                mSaveComplete = true;
                choiceSelected (0, true);
                }
            }

        public override void draw()
            {
            if (!mShowAnimation.isRunning() && !mThumbnailComplete)
                {
                // The shared sprite batch is ended before the thumbnail is drawn with it and begun
                // again afterwards so base.draw can use it.
                mMyGame.mSpriteBatch.End ();
                Microsoft.Xna.Framework.Graphics.Texture2D backupTarget =
                    mMyGame.backupFullViewport ();

                mDoodle.drawThumbnail (mMyGame.mSpriteBatch);
                
                mDoodle.saveDoodle ();
                mThumbnailComplete = true;
                
                mMyGame.restoreFullViewport (backupTarget);

                mMyGame.mSpriteBatch.Begin ();
                }
            base.draw();
            }
#endregion
        }
    }
