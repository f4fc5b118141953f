/*
 * Prepares a doodle for play over several frames behind a centred message. The message fades in
 * over ten frames, and the preparation then runs in a single frame while the viewport contents are
 * saved and restored. The message then fades out over ten frames. The prepare method must be
 * called once per frame until it returns true.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameLib.UI;

namespace talvidor.Studio
{
    public class UserDoodlePreparer
    {
        public enum PrepareStep
        {
            START,
            EXECUTE,
            EXECUTE_COMPLETE,
            FINISHED
        }

        private LiceGame mMyGame;

        private UserDoodle mDoodle;

        private PrepareStep mStep;

        private int mFrameCounter;

        private Frame mMessage;

        public UserDoodlePreparer(UserDoodle doodle, LiceGame myGame)
        {
            mMyGame = myGame;

            mStep = PrepareStep.START;

            mDoodle = doodle;

            mMessage = new Frame(myGame);
            mMessage.Anchor = Anchor.CENTER;
            mMessage.Lines.setTextAttributes(myGame.StandardFont, LiceGame.EMPHASIS_COLOR);
            // The message text depends on whether the doodle is DLC or user-made.
            if (doodle.IsDLC)
            {
                mMessage.Lines.addText(Properties.Resources.doodleBrowser_msg_preparingDLCDoodleForPlay);
            }
            else
            {
                mMessage.Lines.addText(Properties.Resources.doodleBrowser_msg_preparingUserDoodleForPlay);
            }
            mMessage.calcBoundsAndPositions();
        }

        public bool prepare(SpriteBatch spriteBatch)
        {
            switch (mStep)
            {
                case PrepareStep.START:
                    mFrameCounter++;
                    // Alpha rises by 0.1 per frame, reaching 1.0 when the counter hits 10, which
                    // ends the fade-in.
                    mMessage.Alpha = 0.1f * mFrameCounter;
                    if (mFrameCounter >= 10)
                        mStep = PrepareStep.EXECUTE;
                    break;
                case PrepareStep.EXECUTE:
                    // The full viewport is backed up before the doodle's preparation, which gets
                    // the sprite batch, and restored after it.
                    Texture2D backup = mMyGame.backupFullViewport();

                    mDoodle.prepareForPlay(spriteBatch);

                    mMyGame.restoreFullViewport(backup);

                    mStep = PrepareStep.EXECUTE_COMPLETE;
                    break;
                case PrepareStep.EXECUTE_COMPLETE:
                    // The counter counts back down from 10, so the fade-out mirrors the fade-in.
                    mFrameCounter--;
                    mMessage.Alpha = 0.1f * mFrameCounter;
                    if (mFrameCounter <= 0)
                        mStep = PrepareStep.FINISHED;
                    break;
            }

            // Each call clears to white and draws the message, including calls after FINISHED.
            // Once FINISHED, no step runs any more and the method keeps returning true.
            spriteBatch.GraphicsDevice.Clear(Color.White);

            spriteBatch.Begin();
            mMessage.draw();
            spriteBatch.End();

            return (mStep == PrepareStep.FINISHED);
        }
    }
}
