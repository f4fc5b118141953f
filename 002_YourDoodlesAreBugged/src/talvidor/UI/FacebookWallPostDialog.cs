using System;
using System.IO;
using System.Net;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameLib;
using GameLib.Input;
using GameLib.UI;

namespace talvidor.UI
{
    /// <summary>
    /// This dialog asks if a player really wants to post something to her Facebook wall.
    /// 
    /// Usage:
    /// - instantiate this class
    /// - optionally set the callback
    /// - call show()
    /// - cause screen to redraw every frame so that the dialog hide animation isn't abruptly aborted by null rendering;
    ///   this is not required in this specific case, but it's good to be aware
    /// - after the hide animation has finished, you'll find this object in its 'finished' state.
    ///   The calling code needs to either call close() to get rid of the finished dialog, or show() again to start over. 
    /// </summary>
    //---------------------------------------------------------------------
    public class FacebookWallPostDialog : LiceGameDialog
    {
        /// <summary>
        /// YES is 0 and NO is 1. These are the ints passed to choiceSelected and compared against
        /// mChoice.
        /// </summary>
        public enum Choice : int { YES, NO }

        private string mMessage;

        private KeyControl mEscKey = KeyControl.getControl(Keys.Escape);

        //-----------------------------------------------------------------
        public FacebookWallPostDialog(LiceGame myGame, string playerName, int levelIndex, string levelName, string time, string rank)
            : base(25, true, myGame, null)
        {
            mLines.setTextAttributes(myGame.StandardFont, LiceGame.EMPHASIS_COLOR);
            mLines.addText(Properties.Resources.facebookWallPostDialog_title);
            mLines.addVertPadding(20);

            mLines.setTextAttributes(myGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR);
            mLines.addParagraph(800, String.Format(Properties.Resources.facebookWallPostDialog_msg_intro, playerName)); 
            mLines.addVertPadding(20);

            // To ensure that every player gets the same message on Facebook, make sure the string arguments
            // below are consistent with the entries in ~/Resources/Strings.*.resx
            // 
            mLines.setTextAttributes(myGame.StandardFont, 0.75f, LiceGame.EMPHASIS_COLOR, Align.LEFT);
            // The four arguments fill the resource placeholders in this order: level index, level
            // name, time, rank.
            String postMsg = String.Format(Properties.Resources.facebookWallPostDialog_msg_facebookMessage,
                levelIndex, levelName, time, rank);
            // The shown text has a space after the line break. The text that is posted, mMessage,
            // does not.
            mLines.addParagraph(800, postMsg + "\n " + Properties.Resources.facebookWallPostDialog_msg_facebookMessageLink);
            mMessage = postMsg + "\n" + Properties.Resources.facebookWallPostDialog_msg_facebookMessageLink;

            mLines.addVertPadding(20);
            mLines.setTextAttributes(myGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR, Align.CENTER);
            mLines.addParagraph(800, Properties.Resources.facebookWallPostDialog_msg_reallyPost);
            mLines.addVertPadding(30);


            int maxWidth = getMaxWidth(0.75f, new string[] { Properties.Resources.facebookWallPostDialog_msg_yes,
                Properties.Resources.facebookWallPostDialog_msg_no});
            addButton(Properties.Resources.facebookWallPostDialog_msg_yes, 0.75f, MAIN_BUTTON_COLOR, maxWidth, yesSelected);
            mLines.addVertPadding(5);
            addButton(Properties.Resources.facebookWallPostDialog_msg_no, 0.75f, MAIN_BUTTON_COLOR, maxWidth, noSelected);

            // Bounds are recalculated only after the last button is added, so the buttons are
            // inside the dialog frame.
            mEndInDimState = true;

            // recalculate to accomodate bottom buttons
            calcBoundsAndPositions();
        }

        //-----------------------------------------------------------------
        public override void update(KeyboardState keyboard, MouseState mouse, float elapsedSeconds)
        {
            base.update(keyboard, mouse, elapsedSeconds);

            // Escape is ignored while the show or hide animation runs, so it can't pick a choice
            // mid-animation.
            if (mShowAnimation.isRunning() || mHideAnimation.isRunning()) 
                return; // no key input processing while animating

            // Escape maps to NO, so closing with the keyboard never posts.
            if (mEscKey.isTriggered(keyboard, elapsedSeconds))
                noSelected(); // automatically select default button if escape specified
        }

        //=================================================================
        // SELECTION ACTION METHODS.
        //=================================================================

        //-----------------------------------------------------------------
        private void yesSelected()
        {
            choiceSelected((int)Choice.YES, true);
        }

        //-----------------------------------------------------------------
        private void noSelected()
        {
            choiceSelected((int)Choice.NO, true);
        }

        //-----------------------------------------------------------------
        protected override void processChoice()
        {
            // Only YES sends anything. NO just closes.
            if (mChoice == (int)Choice.YES)
            {
                // Each form value is URL-encoded as UTF-8 before joining with '&'. The access
                // token comes from the save game.
                String parameters = "access_token=" + Util.urlEncodeToUTF8(mMyGame.SaveGame.FacebookAccessToken) +
                "&message=" + Util.urlEncodeToUTF8(mMessage) + "&link=" + Util.urlEncodeToUTF8("http://game.example/share");
                WebRequest request = WebRequest.Create("https://graph.facebook.com/me/feed");
                request.Method = "POST";
                // ContentLength must be the UTF-8 byte count, not the string length. Non-ASCII
                // names or level titles make the two differ.
                byte[] requestBody = Encoding.UTF8.GetBytes(parameters);
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = requestBody.Length;

                Stream stream = null; 
                try 
                { 
                    stream = request.GetRequestStream();
                    stream.Write(requestBody, 0, requestBody.Length); 
                } 
                catch { } // silently ignore if anything goes wrong 
                finally { try { stream.Close(); } catch { } } // close stream if it's still open 
            }
        }
    }
}
