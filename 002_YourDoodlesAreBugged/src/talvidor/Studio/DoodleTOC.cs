/*
 * Keeps an in-memory table of contents of the doodle save files, one DoodleTOCEntry per doodle
 * Guid. On construction it can first copy sample doodles into the save folder. It then scans the
 * save folder and the DLC folder for UserDoodle_*.sav files and reads each file's header into an
 * entry. The entries live both in a list, which gives order and index lookups, and in a Guid
 * dictionary. Every mutating method updates both collections and, except delete, re-sorts the list
 * using the entries' own comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using GameLib.IO;

namespace talvidor.Studio
{
    public class DoodleTOC
    {
        /// <summary>
        /// Caps the name produced by copy, which truncates the original name so the name plus the
        /// copy suffix fits within 25 characters.
        /// </summary>
        public const int MAX_DOODLE_NAME_LEN = 25;
        public const int MAX_PLAYER_NAME_LEN = 15;
        /// <summary>
        /// Sample files whose names are in this list form the demo set and are copied by the first
        /// pass. The second pass copies every other matching sample file.
        /// </summary>
        private static readonly String[] DEMO_BONUS_DOODLE_NAMES = new String[] {"UserDoodle_2aefdf5d-302f-4320-ad73-f68f84bb601e.sav",
        "UserDoodle_8ea79ab7-80c4-4def-a6f8-a2564d3f4003.sav",
        "UserDoodle_874c671d-8688-4ffa-b671-6fafb6fb9e50.sav",
        "UserDoodle_5841b115-228d-4ed5-b227-7f3f392e8807.sav",
        "UserDoodle_6129b618-437f-4cae-a010-101fd52d566d.sav",
        "UserDoodle_787767e3-ec2f-4850-8357-3f65c1009cbb.sav",
        "UserDoodle_b2ef5450-0805-43ed-b59d-bdf224bb3cb2.sav",
        "UserDoodle_c22ecca4-7a75-48f0-a608-96957af9aeca.sav"};


        private LiceGame mMyGame;
        /// <summary>
        /// Holds the same entries as mEntryMap. getEntry(int) and getIndex depend on its sorted
        /// order.
        /// </summary>
        private List<DoodleTOCEntry> mEntryList;
        private Dictionary<Guid, DoodleTOCEntry> mEntryMap;

        public int Count
        {
            get { return mEntryList.Count; }
        }

        public DoodleTOC(LiceGame myGame)
        {
            mMyGame = myGame;
            mEntryList = new List<DoodleTOCEntry>();
            mEntryMap = new Dictionary<Guid,DoodleTOCEntry>();

            // A null or missing save folder skips the sample copying and the first scan pass, so
            // only DLC doodles are listed.
            String folder = mMyGame.SaveWorker.SaveFolder;
            if (folder != null && Directory.Exists(folder))
            {
                // A flag in LocalSaveData limits each sample copy to one run unless
                // sResetSampleDoodles forces it. File.Copy overwrites existing files, so a forced
                // run replaces the player's copies of the samples.
                if (!myGame.LocalSaveData.BonusDoodlesForDemoCreated || Program.sResetSampleDoodles)
                {
                    //Add bonus doodles (demo)
                    String demoDoodleFolder = DoodleBrowser.getSampleDoodleFolder();
                    if (Directory.Exists(demoDoodleFolder))
                    {
                        String[] files = Directory.GetFiles(demoDoodleFolder, "UserDoodle_*.sav");
                        foreach (String file in files)
                        {
                            String fileNameOnly = Path.GetFileName(file);
                            if (Array.IndexOf(DEMO_BONUS_DOODLE_NAMES, fileNameOnly) > -1)
                            {
                                String writeFile = Path.Combine(folder, fileNameOnly);
                                File.Copy(file, writeFile, true);
                            }
                        }
                    }
                    myGame.LocalSaveData.BonusDoodlesForDemoCreated = true;
                    // LocalSaveData is handed to the save worker after its flag changes, so the
                    // flag can be written out with it.
                    myGame.SaveWorker.addSaveClient(myGame.LocalSaveData);
                }

                if (!myGame.LocalSaveData.BonusDoodlesForFullVersionCreated || Program.sResetSampleDoodles)
                {
                    //Add other bonus doodles
                    String fullDoodleFolder = DoodleBrowser.getSampleDoodleFolder();
                    if (Directory.Exists(fullDoodleFolder))
                    {
                        String[] files = Directory.GetFiles(fullDoodleFolder, "UserDoodle_*.sav");
                        foreach (String file in files)
                        {
                            String fileNameOnly = Path.GetFileName(file);
                            if (Array.IndexOf(DEMO_BONUS_DOODLE_NAMES, fileNameOnly) == -1)
                            {
                                String writeFile = Path.Combine(folder, fileNameOnly);
                                File.Copy(file, writeFile, true);
                            }
                        }
                    }
                    myGame.LocalSaveData.BonusDoodlesForFullVersionCreated = true;
                    myGame.SaveWorker.addSaveClient(myGame.LocalSaveData);
                }
            }

            // Pass 0 scans the save folder and pass 1 scans the DLC folder. Entries from pass 1
            // are marked as coming from the DLC folder, which delete later refuses to remove.
            for (int doodleFolderType = 0; doodleFolderType < 2; doodleFolderType++)
            {
                String doodleFolder = (doodleFolderType == 0 ? folder : DoodleBrowser.getDLCDoodleFolder());
                if (doodleFolder != null && Directory.Exists(doodleFolder))
                {
                    String[] files = Directory.GetFiles(doodleFolder, "UserDoodle_*.sav");
                    foreach (String file in files)
                    {
                        int beginIdx = file.LastIndexOf('_');
                        // This takes the text between the last underscore and the four-character
                        // .sav extension. For UserDoodle_ followed by 36 Guid characters and .sav,
                        // the name is 51 characters long with the underscore at 10, giving a
                        // length of 51 - 5 - 10 = 36.
                        String guidStr = file.Substring(beginIdx + 1, file.Length - 5 - beginIdx);
                        // Names whose extracted text is longer than 36 characters are skipped
                        // rather than parsed.
                        if (guidStr.Length <= 36)
                        {
                            Guid guid = new Guid(guidStr);
                            // If the same Guid appears in both folders, the list gets two entries
                            // and the map keeps the one from the DLC folder.
                            addEntryWithoutSort(guid, file, doodleFolderType == 1);
                        }
                    }
                }
            }
            // Sorting once after the scan avoids re-sorting for every file added.
            mEntryList.Sort();
        }

        /// <summary>
        /// Reads the header fields in the order the file stores them, and the reader's version
        /// decides which optional fields exist. Version 2 adds the creator Guid and version 3 adds
        /// the DLC flag. Older files get Guid.Empty and false. Any failure while opening or reading
        /// means no entry is added for that file.
        /// </summary>
        public void addEntryWithoutSort(Guid guid, String file, bool isDoodleFromDLCFolder)
        {
            FileStream fs = null;
            try
            {
                fs = File.Open(file, FileMode.Open, FileAccess.Read);
                TypedReader reader = new TypedReader(fs);
                reader.skipColors();
                String doodleName = reader.readString();
                String creatorName = reader.readString();
                Guid creatorGuid = (reader.Version >= 2 ? new Guid(reader.readBytes()) : Guid.Empty);
                bool isDLC = (reader.Version >= 3 ? reader.readBool() : false);
                int minLevelRequired = reader.readInt();
                TimeSpan recordTime = reader.readTimeSpan();
                String recordHolder = reader.readString();
                // For DLC doodles, the record time and holder come from the separate
                // DLCDoodleRecordSaveData for that Guid, replacing the values stored in the file.
                if (isDLC)
                {
                    DLCDoodleRecordSaveData drs = new DLCDoodleRecordSaveData(guid, mMyGame);
                    recordTime = drs.RecordTime;
                    recordHolder = drs.RecordHolder;
                }
                addEntryWithoutSort(guid, doodleName, creatorName, creatorGuid, isDLC, isDoodleFromDLCFolder, minLevelRequired, recordTime, recordHolder);
            }
            catch (Exception)
            {
                //Eat it.
            }
            finally
            {
                // Closing has its own catch, so a failure there cannot escape the method.
                try
                {
                    fs.Close();
                }
                catch (Exception)
                {
                    //Eat it.
                }
            }
        }

        /// <summary>
        /// Adds to both collections without sorting, so callers must sort afterwards. An existing
        /// Guid is replaced in the map, but the list gains another entry.
        /// </summary>
        private void addEntryWithoutSort(Guid guid, String doodleName, String creatorName, Guid creatorGuid, bool isDLC, bool isDoodleFromDLCFolder, int minLevelRequired, TimeSpan recordTime, String recordHolder)
        {
            DoodleTOCEntry entry = new DoodleTOCEntry(guid, doodleName, creatorName, creatorGuid, isDLC, isDoodleFromDLCFolder, minLevelRequired, recordTime, recordHolder, mMyGame);
            mEntryList.Add(entry);
            mEntryMap[entry.mGuid] = entry;
        }

        public void sort()
        {
            mEntryList.Sort();
        }

        /// <summary>
        /// Unknown Guids and entries from the DLC folder are ignored. Otherwise the entry leaves
        /// both collections first, and then the .sav and .record files are deleted. File errors are
        /// swallowed, so the entry is gone from the table even if the files remain.
        /// </summary>
        public void delete(Guid guid)
        {
            if (mEntryMap.ContainsKey(guid))
            {
                DoodleTOCEntry entry = mEntryMap[guid];
                if (!entry.mIsDoodleFromDLCFolder)
                {
                    mEntryMap.Remove(guid);
                    mEntryList.Remove(entry);

                    String folder = mMyGame.SaveWorker.SaveFolder;
                    if (folder != null)
                    {
                        try
                        {
                            File.Delete(Path.Combine(folder, UserDoodle.createFileName(guid)));
                            File.Delete(Path.Combine(folder, UserDoodle.createFileName(guid, ".record")));
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drops any existing entry and re-reads the file. If reading fails, the Guid ends up with
        /// no entry at all.
        /// </summary>
        public void refreshEntry(Guid guid, String filename, bool isDoodleFromDLCFolder)
        {
            if (mEntryMap.ContainsKey(guid))
            {
                DoodleTOCEntry entry = mEntryMap[guid];
                mEntryMap.Remove(guid);
                mEntryList.Remove(entry);
            }
            addEntryWithoutSort(guid, filename, isDoodleFromDLCFolder);
            sort();
        }

        /// <summary>
        /// Copies the original file under a new Guid, loads it as a UserDoodle and sets the creator
        /// to the current player. It then adds the copy suffix to the name, clears the record and
        /// saves. A failed file copy is swallowed and the code still continues with the new Guid.
        /// The table itself is not changed here.
        /// </summary>
        public Guid copy(Guid oriGuid)
        {
            Guid newGuid = Guid.NewGuid();

            String folder = mMyGame.SaveWorker.SaveFolder;
            if (folder != null)
            {
                try
                {
                    File.Copy(Path.Combine(folder, UserDoodle.createFileName(oriGuid)), Path.Combine(folder, UserDoodle.createFileName(newGuid)));
                }
                catch (Exception)
                {
                }
            }

            UserDoodle ud = new UserDoodle(newGuid, false, mMyGame);
            ud.CreatorGuid = mMyGame.SaveGame.PlayerGuid;
            String originalName = ud.DoodleName;
            String suffix = " - " + talvidor.Properties.Resources.doodleBrowser_msg_copyFilenameSuffix;
            // For example, with a 4-character suffix text the suffix is 7 characters long. A
            // 20-character name gives 27, which is over 25, so the first 18 characters are kept
            // and the suffix is appended, for exactly 25. The suffix must be at most 25 characters
            // long, or the Substring length becomes negative.
            if (originalName.Length + suffix.Length > MAX_DOODLE_NAME_LEN)
            {
                ud.DoodleName = originalName.Substring(0, MAX_DOODLE_NAME_LEN - suffix.Length) + suffix;
            }
            else
            {
                ud.DoodleName = originalName + suffix;
            }
            // TimeSpan.MaxValue with a null holder gives the copy no record to beat.
            ud.setNewRecord(TimeSpan.MaxValue, null);
            ud.saveDoodle();
            return newGuid;
        }

        /// <summary>
        /// Returns null for an unknown Guid rather than throwing.
        /// </summary>
        public DoodleTOCEntry getEntry(Guid guid)
        {
            if (mEntryMap.ContainsKey(guid))
                return mEntryMap[guid];
            return null;
        }

        /// <summary>
        /// Returns null for an index out of range. Indexes follow the current sort order, so they
        /// shift after any add, refresh or update.
        /// </summary>
        public DoodleTOCEntry getEntry(int index)
        {
            if (index >= 0 && index < mEntryList.Count)
                return mEntryList[index];
            return null;
        }

        /// <summary>
        /// This is a linear search of the sorted list, returning -1 when the Guid is not present.
        /// </summary>
        public int getIndex(Guid guid)
        {
            for(int i = 0; i < mEntryList.Count; i++)
                if(mEntryList[i].mGuid == guid)
                    return i;
            return -1;
        }

        /// <summary>
        /// Overwrites the fields of an existing entry in place, or adds a new one when the Guid is
        /// unknown. The list is then re-sorted because the changed fields may move the entry.
        /// </summary>
        public void updateEntry(Guid guid, UserDoodle doodle)
        {
            if (mEntryMap.ContainsKey(guid))
            {
                DoodleTOCEntry entry = mEntryMap[guid];
                entry.mDoodleName = doodle.DoodleName;
                entry.mCreatorName = doodle.CreatorName;
                entry.mCreatorGuid = doodle.CreatorGuid;
                entry.mIsDLC = doodle.IsDLC;
                entry.mIsDoodleFromDLCFolder = doodle.IsDoodleFromDLCFolder;
                entry.mMinLevelRequired = doodle.getMinLevelRequired();
                entry.mRecordTime = doodle.RecordTime;
                entry.mRecordHolder = doodle.RecordHolder;
            }
            else
            {
                addEntryWithoutSort(guid, doodle.DoodleName, doodle.CreatorName, doodle.CreatorGuid, doodle.IsDLC, doodle.IsDoodleFromDLCFolder, doodle.getMinLevelRequired(), doodle.RecordTime, doodle.RecordHolder);
            }
            mEntryList.Sort();
        }
    }
}
