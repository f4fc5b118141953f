/*
 * Shows a progress message while an import or export runs on a separate thread, then turns it into
 * a result message. The constructor trims the base message and makes its last text a pulsing
 * title. The caller must supply the worker thread with setThread, and the name with setName,
 * before update first runs past the show animation. Each update polls the thread, and once it is
 * no longer alive the pulse stops and success text or mException's message is appended with an OK
 * button, one time only.
 */
using System;
using System.Threading;
using GameLib.Animation.Predef;
using GameLib.UI;
using talvidor.UI;

namespace talvidor.Studio
{
    public class ImportExportMessage : Message
    {
        public enum Type
        {
            EXPORT,
            IMPORT
        }

        #region Member Variables

        /// <summary>
        /// Chooses the export or import wording for the result text.
        /// </summary>
        private Type mType;
        private Thread mThread;
        /// <summary>
        /// Set when the result text is added, so later updates skip that block even though the
        /// thread stays not alive.
        /// </summary>
        private bool mThreadComplete;
        private string mName;

        private UniformScaleLoop mPulse;

        private TextElem mTitle;

        /// <summary>
        /// Read only after the thread is no longer alive: null selects the success text, otherwise
        /// its Message is shown. Nothing in this class assigns it.
        /// </summary>
        public Exception mException;

        #endregion

        #region Constructor

        public ImportExportMessage(Type type, string message, LiceGame myGame, ChoiceProcessorDelegate choiceProcessor)
            : base(message, true, myGame, choiceProcessor)
        {
            mEndInDimState = true;

            mType = type;
            // Removes the base's last line and lays out again, so the title picked next is the
            // last text of the remaining last line.
            mLines.deleteLastLine();
            base.calcBoundsAndPositions();

            mTitle = mLines.getLastLine().getLastText();
            mPulse = new UniformScaleLoop(mTitle, 1, 0.9f, 1, 0.75f);
            mPulse.Loop = true;
            addAnimation(mPulse, true);
        }

        #endregion

        #region Updating

        public override void update(Microsoft.Xna.Framework.Input.KeyboardState keyboard,
                                    Microsoft.Xna.Framework.Input.MouseState mouse,
                                    float elapsedSeconds)
        {
            base.update(keyboard, mouse, elapsedSeconds);

            //don't allow selection while showing or hiding
            if (mShowAnimation.isRunning() || mHideAnimation.isRunning())
                return;

            // Thread.IsAlive is also false for a thread that was never started, so such a thread
            // shows its result on the first update after the show animation.
            if (!mThreadComplete && !mThread.IsAlive)
            {
                mThreadComplete = true;
                mPulse.stop();
                mTitle.Scale = 1.0f;

                mLines.addVertPadding(20);
                if (mType == Type.EXPORT)
                {
                    if (mException == null)
                    {
                        // Export success shows the name after shortenFilename rather than the raw
                        // name.
                        addFormattedText(
                            String.Format(Properties.Resources.importExportMessage_msg_exportComplete,
                                          shortenFilename(mName, 1000, 0.75f, false)));
                    }
                    else
                    {
                        // Failure shows a heading at scale 0.75, then the exception's message as a
                        // paragraph of width 800 at scale 0.5. The import branch does the same
                        // with its own heading.
                        mLines.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR, Align.CENTER);
                        mLines.addText(Properties.Resources.importExportMessage_msg_problemDuringExport);
                        mLines.addBreak();
                        mLines.setTextAttributes(mMyGame.StandardFont, 0.5f, LiceGame.TEXT_COLOR, Align.CENTER);
                        mLines.addParagraph(800, mException.Message);
                    }
                }
                else
                {
                    if (mException == null)
                    {
                        // Rewrites each "<" as "<lt<" and each ">" as ">gt>" before the name goes
                        // into addFormattedText; for example "a<b>" becomes "a<lt<b>gt>".
                        string noSignsName = mName.Replace("<", "<lt<").Replace(">", ">gt>");
                        addFormattedText(String.Format(Properties.Resources.importExportMessage_msg_importComplete,
                                                       noSignsName));
                    }
                    else
                    {
                        mLines.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR, Align.CENTER);
                        mLines.addText(Properties.Resources.importExportMessage_msg_problemDuringImport);
                        mLines.addBreak();
                        mLines.setTextAttributes(mMyGame.StandardFont, 0.5f, LiceGame.TEXT_COLOR, Align.CENTER);
                        mLines.addParagraph(800, mException.Message);
                    }
                }

                mLines.addVertPadding(20);

                addConfirm(Properties.Resources.msg_ok, 0.75f, 100);

                // Lines were added after the last layout, so bounds and positions must be
                // recalculated before the new text and OK button are placed.
                base.calcBoundsAndPositions();
            }
        }

        #endregion

        public void setName(string name)
        {
            mName = name;
        }

        public void setThread(Thread thread)
        {
            mThread = thread;
        }
    }
}
