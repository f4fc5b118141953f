/*
 * Serves as the base for data that is saved. Subclasses supply loadData, saveData, initFreshData
 * and showMessageOnLoadError. The main constructor loads at once through an IStorageProcessor.
 * When nothing is stored it falls back to fresh data, and when loading fails it shows a message
 * and writes fresh data back. FileStorageProcessor reads and writes mFilename inside a save
 * folder. Saving holds CHANGE_SYNC, and errors are reported in a message box using the game's
 * resource texts.
 */
using System;
using System.IO;
using System.Windows.Forms;

using GameLib.Scene;


namespace GameLib.IO {
	public abstract class SavedDataBase {
		public interface IStorageProcessor {
			Stream performDataLoad(SavedDataBase data);
			Stream performDataSave(SavedDataBase data);
		}
		protected class FileStorageProcessor : IStorageProcessor {
			private String mSaveFolder;

			public FileStorageProcessor(String saveFolder) {
				mSaveFolder = saveFolder;
			}

			/// <summary>
			/// Returns the stream still open after loadData has read it, and the caller closes it.
			/// Returns null when there is no folder or file. On a read error it closes the stream
			/// and rethrows.
			/// </summary>
			public Stream performDataLoad(SavedDataBase data) {
				if(mSaveFolder != null) {
					String fullPath = Path.Combine(mSaveFolder, data.mFilename);
					if(File.Exists(fullPath)) {
						FileStream fileReader = File.Open(fullPath, FileMode.Open, FileAccess.Read);
						try {
							data.loadData(fileReader);
						} catch(Exception) {
							fileReader.Close();
							throw;
						}
						return fileReader;
					}
				}
				return null;
			}
			public Stream performDataSave(SavedDataBase data) {
				Stream dataWriter;
				if(mSaveFolder == null)  return null;
				if(Directory.Exists(mSaveFolder)) {
					String fullPath = Path.Combine(mSaveFolder, data.mFilename);
					dataWriter = File.Open(fullPath, FileMode.Create, FileAccess.Write);
					// Holds CHANGE_SYNC while serializing, so code that locks the same object
					// cannot change the data during the write.
					lock(data.CHANGE_SYNC) { data.saveData(dataWriter); }
				} else {
					// The flag is static, so the message about a missing folder appears once per
					// process, across every instance.
					if(!sSaveFolderRemovedMessageWasShown) {
						sSaveFolderRemovedMessageWasShown = true;
						MessageBox.Show(data.mMyGame, data.mMyGame.getResourceText("saveWorker_saveFolderRemoved_msg"),
														data.mMyGame.getResourceText("saveWorker_saveFolderRemoved_title"),
														MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					dataWriter = null;
				}
				return dataWriter;
			}
		}

		protected String mNameForErrorMessage;
		protected GameBase mMyGame;
		private IStorageProcessor mStorageProcessor;
		private static bool sSaveFolderRemovedMessageWasShown;
		protected String mFilename;
		public readonly Object CHANGE_SYNC = new Object();
		public String Filename {
			get { return mFilename; }
		}

		/// <summary>
		/// Reads from the given stream only, and leaves the filename, the game and the storage
		/// processor unset.
		/// </summary>
		public SavedDataBase(Stream sin) {
			this.loadData(sin);
		}
		public SavedDataBase(String filename, String displayName, GameBase myGame)
			: this(filename, displayName, myGame, new FileStorageProcessor(myGame.SaveWorker.SaveFolder))
		{ }
		/// <summary>
		/// The abstract loadData and initFreshData run here, before the body of the subclass
		/// constructor has run.
		/// </summary>
		public SavedDataBase(String filename, String displayName, GameBase myGame, IStorageProcessor storageProcessor) {
			mFilename        = filename;
			mNameForErrorMessage = displayName;
			mMyGame          = myGame;
			mStorageProcessor = storageProcessor;
			Stream sin = null;
			try {
				sin = mStorageProcessor.performDataLoad(this);
				if(sin == null) this.initFreshData();
			} catch(Exception) {
				// if the data can't be loaded: show a error message to the user and reset the internal data
				if(showMessageOnLoadError())  MessageBox.Show(mMyGame, String.Format(mMyGame.getResourceText("saveWorker_errorLoadingDialog_msg"),
				                                                                     mNameForErrorMessage),
				                                                       mMyGame.getResourceText("saveWorker_errorLoadingDialog_title"),
				                                                       MessageBoxButtons.OK, MessageBoxIcon.Error );
				// sin is still null when performDataLoad threw. The close is wrapped so that this
				// case is ignored.
				try {
					sin.Close();
				}catch(Exception) { }
				try {
					this.initFreshData();
					// Overwrites the stored data that could not be read with the freshly
					// initialised state.
					this.saveData();
				}catch(Exception) { }
			}finally {
				// Closes the stream that was loaded, or does nothing harmful if it was null or
				// already closed.
				try {
					sin.Close();
				}catch(Exception) { }
			}
		}

		/// <summary>
		/// Writes through the storage processor, then closes the returned stream. A failure is
		/// shown to the user instead of being thrown.
		/// </summary>
		public void saveData() {
			Stream dataOut = null;
			try {
				dataOut = mStorageProcessor.performDataSave(this);
			} catch(Exception) {
				MessageBox.Show(mMyGame, String.Format(mMyGame.getResourceText("saveWorker_errorSavingDialog_msg"),
				                                       mNameForErrorMessage),
				                         mMyGame.getResourceText("saveWorker_errorSavingDialog_title"),
				                         MessageBoxButtons.OK, MessageBoxIcon.Error);
			}finally{
				try { dataOut.Close(); } catch(Exception) { }
			}
		}
		
		public abstract void saveData(Stream sout);
		public abstract void loadData(Stream sin);
		protected abstract void initFreshData();
		protected abstract bool showMessageOnLoadError();
	}
}
