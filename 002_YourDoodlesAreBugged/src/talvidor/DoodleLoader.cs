/*
 * Loads doodles on a single background thread. loadDoodle stores the index, raises Loading and
 * signals an AutoResetEvent. The worker wakes, tells the doodle loading has started, unloads this
 * loader's ContentManager, has the doodle load the stored index into it, and clears Loading.
 * exitWorkerThread sets a flag and signals the same event, so a worker blocked in WaitOne wakes
 * and returns. The index and both flags are plain fields written by the calling thread and read by
 * the worker.
 */
using System.Threading;
using Microsoft.Xna.Framework.Content;

namespace talvidor
{
    public class DoodleLoader
    {
        private Doodle mDoodle;

        private Thread mLoadingThread;
        private AutoResetEvent mStartLoading;
        private bool mExitLoadingThread;
        private bool mLoading;

        private const float FADE_IN_FADE_OUT_DURATION = 0.25f;

        private int mDoodleIndex;

        private ContentManager mContent;

        public bool Loading
        {
            get
            {
                return mLoading;
            }
        }

        public int DoodleIndex
        {
            get
            {
                return mDoodleIndex;
            }
        }

        public ContentManager Content
        {
            get
            {
                return mContent;
            }
        }

        public DoodleLoader(Doodle doodle, LiceGame myGame)
        {
            mDoodle = doodle;
            mContent = new ContentManager(myGame.Services, "Content");

            mStartLoading = new AutoResetEvent(false);
            mExitLoadingThread = false;
            mLoadingThread = new Thread(loadingThreadWorkerMethod);
            mLoadingThread.Start();
        }

        public void loadingThreadWorkerMethod()
        {
            while (true)
            {
                // An AutoResetEvent releases one wait and resets itself, so each wake gives one
                // load pass. Several Set calls made before the worker waits again collapse into
                // one pass, and that pass uses the latest mDoodleIndex.
                mStartLoading.WaitOne();

                if (mExitLoadingThread)
                {
                    return;
                }

                mDoodle.loadingHasStarted();

                // Unloading first releases everything the previous doodle loaded through this same
                // ContentManager before the next doodle fills it.
                mContent.Unload();

                mDoodle.loadDoodle(mDoodleIndex, mContent);
                mLoading = false;
             }
        }

        public void loadDoodle(int index)
        {
            mLoading = true;
            mDoodleIndex = index;
            mStartLoading.Set();
        }


        public void exitWorkerThread()
        {
            // The flag must be set before Set, because the worker reads it only after WaitOne
            // returns.
            mExitLoadingThread = true;
            mStartLoading.Set();
        }
    }
}
