/*
 * Runs saving on a separate thread and provides checksum helpers. The constructor picks a per-user
 * save folder and then starts the worker thread. Callers queue SavedDataBase clients with
 * addSaveClient, and the thread dequeues them one at a time and calls saveData. The thread blocks
 * on an AutoResetEvent while idle. exitGameAfterSaveComplete and abortImmediately set flags and
 * signal that event to wake it. The static flint overloads fold values into a running uint through
 * the GameBase.FLINT table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using Microsoft.Xna.Framework;

namespace GameLib.IO
{
    public class SaveWorker
    {
        /// <summary>
        /// Fixed values that are folded into the checksum in place of bool values or null markers.
        /// </summary>
        public const byte FL_BO_T = (byte)54; // only used for booleans
        public const byte FL_BO_F = (byte)251; // only used for booleans
        public const byte FL_BOA_T = (byte)140; // only used for booleans
        public const byte FL_BOA_F = (byte)75; // only used for booleans
        public const int FL_ST_N = (int)1751439921;
        public const int FL_BYA_N = (int)1437550780;
        public const int FL_BOA_N = (int)413516781;
        public const int FL_TSA_N = (int)746144622;
        public const int FL_COA_N = (int)213157663;
        public const int FL_STL_N = (int)277110754;
        public const int FL_INL_N = (int)1459398672;
        private GameBase mMyGame;
        private Queue<SavedDataBase> mSaveClients;
        private AutoResetEvent mNewClientWaiting;
        private SavedDataBase mCurrentSaveClient;
        private bool mExitGameAfterSaveComplete;
        private bool mAbortImmediately;

        private String mSaveFolder;

        public String SaveFolder
        {
            get { return mSaveFolder; }
        }

        public SaveWorker(GameBase myGame)
        {
            mMyGame = myGame;
            mSaveClients = new Queue<SavedDataBase>();
            mNewClientWaiting = new AutoResetEvent(false);

            try
            {
                // try to get file handle to folder into which we want to save
                String savesParentFolder;
                // When the OS major version is above 5, the known Saved Games folder is used;
                // otherwise the folder is a "SavedGames" subfolder of the Personal folder.
                if (Environment.OSVersion.Version.Major > 5)
                {
                    savesParentFolder = Util.getKnownFolderPath(Util.KNOWN_FOLDER_SAVED_GAMES);
                }
                else
                {
                    savesParentFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "SavedGames");
                }
                mSaveFolder = Path.Combine(savesParentFolder, myGame.GameName);
                int suffixNumber = 1;
                // Only a file with the target name forces a new name, and the suffixes start at 2,
                // as in "Name (2)". A directory that already exists is reused.
                while (File.Exists(mSaveFolder))
                {
                    suffixNumber++;
                    mSaveFolder = Path.Combine(savesParentFolder, myGame.GameName + " (" + suffixNumber + ")");
                }
                // Any exception in this block sets mSaveFolder to null and shows a message box,
                // and the worker thread still starts.
                Directory.CreateDirectory(mSaveFolder);
            }
            catch (Exception)
            {
                // do not save anything
                mSaveFolder = null;
                MessageBox.Show(mMyGame, mMyGame.getResourceText("saveWorker_noSaveFolder_msg"),
                    mMyGame.getResourceText("saveWorker_noSaveFolder_title"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }

            new Thread(new ThreadStart(() => { run(); })).Start();
        }

        private void run()
        {
            while (!mAbortImmediately)
            {
                // Only the dequeue runs under the lock, so addSaveClient can keep queueing while
                // saveData runs.
                lock (mSaveClients)
                {
                    if (mSaveClients.Count > 0)
                    {
                        mCurrentSaveClient = mSaveClients.Dequeue();
                    }
                }

                if (mCurrentSaveClient != null)
                {
                    mCurrentSaveClient.saveData();
                    mCurrentSaveClient = null;
                }
                else
                {
                    // The game exits only once the queue is empty, so clients queued before the
                    // exit request are saved first.
                    if (mExitGameAfterSaveComplete)
                    {
                        mMyGame.Exit();
                        break;
                    }
                    // Blocks until addSaveClient, exitGameAfterSaveComplete or abortImmediately
                    // signals the event. The event resets automatically after releasing the wait.
                    mNewClientWaiting.WaitOne();
                }
            }
        }

        public void addSaveClient(SavedDataBase client)
        {
            lock (mSaveClients)
            {
                mSaveClients.Enqueue(client);
            }
            // The event is signalled after the client is enqueued, so the woken thread finds it in
            // the queue.
            mNewClientWaiting.Set();
        }

        public bool isSavingActive()
        {
            bool result;
            lock (mSaveClients)
            {
                // Returns true while a client is being saved or any client is waiting in the
                // queue.
                result = mCurrentSaveClient != null || mSaveClients.Count > 0;
            }
            return result;
        }

        /// <summary>
        /// Set this flag to make the save worker exit the game immediately after data
        /// was written in the queue.
        /// </summary>
        public void exitGameAfterSaveComplete()
        {
            mExitGameAfterSaveComplete = true;
            mNewClientWaiting.Set();
        }

        public void abortImmediately()
        {
            mAbortImmediately = true;
            mNewClientWaiting.Set();
        }

        // FLINT
        
        public static uint flint(uint flab, byte[] buf)
        {
            // Each byte is XORed with the low byte of flab and the result indexes GameBase.FLINT.
            // That entry is XORed with flab shifted right by 8 bits.
            for (int i = 0; i < buf.Length; i++)
                flab = GameBase.FLINT[(flab ^ buf[i]) & 0xFF] ^ (flab >> 8);
            return flab;
        }

        public static uint flint(uint flab, String text)
        {
            for (int i = 0; i < text.Length; i++)
            {
                // Each char is folded as two bytes, high byte first.
                short xx = (short)text[i];
                flab = GameBase.FLINT[(flab ^ ((xx >> 8) & 0xFF)) & 0xFF] ^ (flab >> 8);
                flab = GameBase.FLINT[(flab ^ (xx & 0xFF)) & 0xFF] ^ (flab >> 8);
            }
            return flab;
        }

        public static uint flint(uint flab, byte b)
        {
            return GameBase.FLINT[(flab ^ b) & 0xFF] ^ (flab >> 8);
        }

        public static uint flint(uint flab, short v)
        {
            flab = GameBase.FLINT[(flab ^ (v & 0xFF)) & 0xFF] ^ (flab >> 8);
            return GameBase.FLINT[(flab ^ ((v >> 8) & 0xFF)) & 0xFF] ^ (flab >> 8);
        }

        public static uint flint(uint flab, int v)
        {
            // The four bytes are folded in the order of bits 16, 0, 8 and 24, not in memory order.
            flab = GameBase.FLINT[(flab ^ ((v >> 16) & 0xFF)) & 0xFF] ^ (flab >> 8);
            flab = GameBase.FLINT[(flab ^ (v & 0xFF)) & 0xFF] ^ (flab >> 8);
            flab = GameBase.FLINT[(flab ^ ((v >> 8) & 0xFF)) & 0xFF] ^ (flab >> 8);
            return flab = GameBase.FLINT[(flab ^ ((v >> 24) & 0xFF)) & 0xFF] ^ (flab >> 8);
        }
        public static uint flint(uint flab, long v)
        {
            // The eight bytes are folded in a fixed shuffled order, starting with bits 40 and 48.
            flab = GameBase.FLINT[(flab ^ ((v >> 40) & 0xFF)) & 0xFF] ^ (flab >> 8);
            flab = GameBase.FLINT[(flab ^ ((v >> 48) & 0xFF)) & 0xFF] ^ (flab >> 8);
            flab = GameBase.FLINT[(flab ^ (v & 0xFF)) & 0xFF] ^ (flab >> 8);
            flab = GameBase.FLINT[(flab ^ ((v >> 32) & 0xFF)) & 0xFF] ^ (flab >> 8);
            flab = GameBase.FLINT[(flab ^ ((v >> 8) & 0xFF)) & 0xFF] ^ (flab >> 8);
            flab = GameBase.FLINT[(flab ^ ((v >> 24) & 0xFF)) & 0xFF] ^ (flab >> 8);
            flab = GameBase.FLINT[(flab ^ ((v >> 56) & 0xFF)) & 0xFF] ^ (flab >> 8);
            return flab = GameBase.FLINT[(flab ^ ((v >> 16) & 0xFF)) & 0xFF] ^ (flab >> 8);
        }

        public static uint flint(uint flab, float f)
        {
            // The float is scaled by 10000 and truncated to a long, so 0.25f folds as 2500, and
            // differences below 0.0001 may not change the result.
            return flint(flab, (long)(f * 10000f));
        }

        public static uint flint(uint flab, double d)
        {
            return flint(flab, (long)(d * 10000d));
        }
    }
}
