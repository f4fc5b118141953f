/*
 * Shows the loss message with the doodle's winning lice count filled into the text. On confirm it
 * restarts the same doodle, ending dimmed and fading the doodle out.
 */
using System;
using System.Linq;

namespace talvidor.UI
{
    public class DoodleLostMessage : Message
    {
        public DoodleLostMessage(LiceGame myGame)
            : base(String.Format(talvidor.Properties.Resources.doodleLostDialog_msg, myGame.Doodle.WinningLiceCount),
            talvidor.Properties.Resources.doodleLostDialog_tryAgain, false, myGame, null)
        {
            mEndInDimState = true;
            mFadeOutDoodle = true;
        }

        protected override void processChoice()
        {
            // Index 0 stands for the user's own doodle, which is restarted from UserDoodle; any
            // other index restarts that numbered doodle.
            if (mMyGame.Doodle.Index == 0)
            {
                mMyGame.Doodle.startUserDoodle(mMyGame.Doodle.UserDoodle, true);
            }
            else
            {
                mMyGame.Doodle.startDoodle(mMyGame.Doodle.Index, true, false);
            }
        }
    }
}
