using System.Diagnostics;
using GameLib;
using GameLib.Input;
using GameLib.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using talvidor;

namespace talvidor.UI
{
    /// <summary>
    /// A dialog that can be used to share a top score.
    /// </summary>
    public class ShareTopScoreDialog : LiceGameDialog
    {
        // ----- constants -----

        /// <summary>
        /// Choices for this dialog.
        /// </summary>
        public enum Choice
        {
            /// <summary>
            /// Just close the dialog.
            /// </summary>
            CLOSE,

            /// <summary>
            /// Share by e-mail.
            /// </summary>
            EMAIL,

            /// <summary>
            /// Send a tweet.
            /// </summary>
            TWITTER
        }

        // ----- members -----

        private string mTitle;
        private string mTime;
        private KeyControl mEscKey = KeyControl.getControl(Keys.Escape);

        // ----- constructor -----

        /// <summary>
        /// Creates a new ShareTopScoreDialog.
        /// </summary>
        /// <param name="title">Title of the topscore.</param>
        /// <param name="time">Time of the topscore.</param>
        /// <param name="myGame">The game I belong to.</param>
        public ShareTopScoreDialog(string title, string time, LiceGame myGame)
            : base(15, true, myGame, null)
        {
            // The dialog stays dimmed after it closes, and the constructor pauses the game below,
            // so the game stays paused underneath while sharing.
            mEndInDimState = true;
            mTitle = title;
            mTime = time;

            mLines.setTextAttributes(mMyGame.StandardFont, LiceGame.EMPHASIS_COLOR);
            mLines.addText(talvidor.Properties.Resources.shareTopScoreDialog_title);
            mLines.addVertPadding(10);
            mLines.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR);
            mLines.addText(talvidor.Properties.Resources.shareTopScoreDialog_msg_intro1);
            mLines.addBreak();
            mLines.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.EMPHASIS_COLOR);
            // Shows the shared level and time in the form "title - time", the same pair later put
            // into the e-mail and tweet texts.
            mLines.addText(mTitle + " - " + mTime);
            mLines.addVertPadding(10);
            mLines.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR);
            mLines.addText(talvidor.Properties.Resources.shareTopScoreDialog_msg_intro2);
            mLines.addVertPadding(30);

            mLines.setTextAttributes(mMyGame.StandardFont, 0.5f, LiceGame.TEXT_COLOR, Align.LEFT);
            // One width measured over all three labels, so the e-mail, Twitter and cancel buttons
            // come out the same width.
            int maxWidth = getMaxWidth(0.75f,
                talvidor.Properties.Resources.shareTopScoreDialog_msg_email,
                talvidor.Properties.Resources.shareTopScoreDialog_msg_twitter,
                talvidor.Properties.Resources.msg_cancel);
            addButton(talvidor.Properties.Resources.shareTopScoreDialog_msg_email,
                0.75f, BUTTON_COLOR_1, maxWidth, shareEmail);
            mLines.addHorzPadding(10);
            mLines.addText(talvidor.Properties.Resources.shareTopScoreDialog_msg_emailExplanation);
            mLines.addVertPadding(20);
            addButton(
                talvidor.Properties.Resources.shareTopScoreDialog_msg_twitter,
                0.75f, BUTTON_COLOR_2, maxWidth, shareTwitter);
            mLines.addHorzPadding(10);
            mLines.addText(talvidor.Properties.Resources.shareTopScoreDialog_msg_twitterExplanation);
            mLines.addVertPadding(40);

            mLines.setTextAttributes(mMyGame.StandardFont, 0.5f, LiceGame.TEXT_COLOR, Align.CENTER);
            addButton(talvidor.Properties.Resources.msg_cancel,
                0.75f, CLOSE_BUTTON_COLOR, maxWidth, closeDialog);
            mLines.addBreak();

            // Must run after every line and button is added; it lays out the finished set.
            calcBoundsAndPositions();

            mMyGame.pauseGame();
        }

        // ----- methods ------

        /// <summary>
        /// Updates the status of the game and receives input.
        /// </summary>
        /// <param name="keyboard">The current keyboard state.</param>
        /// <param name="mouse">The current mouse state.</param>
        /// <param name="elapsedSeconds">Number of seconds elapsed since the last call of this method.</param>
        public override void update(KeyboardState keyboard, MouseState mouse, 
            float elapsedSeconds)
        {
            base.update(keyboard, mouse, elapsedSeconds);

            // Escape is ignored while the show or hide animation runs, so the dialog cannot be
            // closed again mid-transition.
            if (mShowAnimation.isRunning() || mHideAnimation.isRunning())
            {
                return;
            }

            if (mEscKey != null && mEscKey.isTriggered(keyboard, elapsedSeconds))
            {
                closeDialog();
            }
        }

        // ----- 4 ----

        /// <summary>
        /// When overridden in an inheriting class, called when the user has 
        /// selected a choice.
        /// </summary>
        protected override void processChoice()
        {
            try
            {
            // mChoice holds the int passed to choiceSelected, so the Choice member order is the
            // contract between the buttons and this switch. CLOSE has no case and does nothing
            // here.
            switch ((Choice)mChoice)
            {
                case (ShareTopScoreDialog.Choice.EMAIL):
                    // Subject and body are URL-encoded so spaces, "&" and line breaks in the
                    // formatted texts cannot break the mailto query.
                    Process.Start("mailto:?subject=" +
                        Util.urlEncodeToUTF8(string.Format(talvidor.Properties.Resources.shareTopScoreDialog_msg_emailSubject,
                        mTitle, mTime)) +
                        "&body=" +
                        Util.urlEncodeToUTF8(string.Format(talvidor.Properties.Resources.shareTopScoreDialog_msg_emailBody,
                        mTitle, mTime)));
                    break;
                case (ShareTopScoreDialog.Choice.TWITTER):
                    // Every query value is URL-encoded, including the two fixed addresses, because
                    // they are passed as parameters inside the share link.
                    Process.Start("http://twitter.com/share?" +
                        "related=ExampleGameStudio,ExamplePublisher" +
                        "&text=" + Util.urlEncodeToUTF8(
                        string.Format(talvidor.Properties.Resources.shareTopScoreDialog_msg_twitterMessage,
                        mTitle, mTime)) +
                        "&url=" + Util.urlEncodeToUTF8("http://short.example/doodles") +
                        "&counturl=" + Util.urlEncodeToUTF8("http://www.games.example/doodles"));
                    break;
            }
            }
            catch (System.ComponentModel.Win32Exception)
            {
            }
        }

        // ----- 4 ----

        /// <summary>
        /// Closes the dialog.
        /// </summary>
        public void closeDialog()
        {
            // The int cast must match the (Choice) cast in processChoice.
            choiceSelected((int)ShareTopScoreDialog.Choice.CLOSE, true);
        }

        // ----- 4 ----

        /// <summary>
        /// Called when the user has chosen to share by e-mail.
        /// </summary>
        public void shareEmail()
        {
            choiceSelected((int)ShareTopScoreDialog.Choice.EMAIL, true);
        }

        // ----- 4 ----

        /// <summary>
        /// Called when the user has chosen to share by twitter.
        /// </summary>
        public void shareTwitter()
        {
            choiceSelected((int)ShareTopScoreDialog.Choice.TWITTER, true);
        }
    }
}
