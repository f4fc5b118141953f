/*
 * Runs a modal file picker with two paged columns of eight buttons each, subfolders on the left
 * and files matching the given wildcard patterns on the right. scanCurrentFolder refills both
 * lists from mCurrentFolder, or with the drive roots when mCurrentFolder is null, and
 * displayCurrentFolder copies one eight-entry page of each list onto the buttons. Clicking a
 * folder, the parent button or a paging button changes mCurrentFolder or the page indices and
 * redraws the page. Clicking a file stores its full path in SelectedFile and closes the dialog
 * with Choice.SELECT. Esc and the cancel button close it with Choice.CANCEL.
 */
using System;
using System.Collections.Generic;
using GameLib;
using GameLib.Input;
using GameLib.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.IO;

namespace talvidor.UI {
    /// <summary>
    /// Callers read SelectedFile from the delegate passed to setChoiceProcessor, which the base
    /// class runs once the hide animation ends.
    /// </summary>
    public class FileSelectDialog : LiceGameDialog {

        public enum Choice {
            CANCEL = 0,
            SELECT = 1
        }

        private const int BUTTON_WIDTH = 500;

        /// <summary>
        /// Each array holds the eight button slots. Their length sets the page size that
        /// displayCurrentFolder and the paging methods step by.
        /// </summary>
        private TextElem[] mFolderButtons = new TextElem[8];
        private TextElem[] mFileButtons = new TextElem[8];

        /// <summary>
        /// Null means the drive list: the folder column shows drive roots and the file column stays
        /// empty.
        /// </summary>
        private string mCurrentFolder;
        private TextElem mCurrentFolderElem;
        
        private TextElem mParentButton;
        private TextElem mFolderUpButton;
        private TextElem mFolderDownButton;
        private TextElem mFileUpButton;
        private TextElem mFileDownButton;

        /// <summary>
        /// Holds the wheel value from the last update, so a change in it counts as one scroll step.
        /// </summary>
        private int mScrollWheelValue;

        private List<string> mFolders = new List<string>();
        private List<string> mFiles = new List<string>();
        private string[] mFileTypes;

        /// <summary>
        /// Index of the first list entry shown on the current page. It starts at 0 and only changes
        /// by whole pages of eight, so it stays a multiple of eight.
        /// </summary>
        private int mFolderIndex = 0;
        private int mFileIndex = 0;

        private KeyControl mEscKey = KeyControl.getControl(Keys.Escape);

        private String mSelectedFile;
        public String SelectedFile {
            get { return mSelectedFile; }
        }

        public FileSelectDialog(string title, string fileTitle, string currentFolder, LiceGame myGame, 
            params string[] fileTypes)
            : base(15, true, myGame, null) {

            // Keeps the dim alpha unchanged while the hide animation runs.
            mEndInDimState = true;
            mFileTypes = fileTypes;
            mCurrentFolder = currentFolder;

            // A missing or nonexistent start folder falls back to the drive list, and the label
            // shows a backslash instead.
            if (currentFolder == null || !Directory.Exists(currentFolder)) {
                currentFolder = @"\";
                mCurrentFolder = null; // forces the current folder field to equal null also
            }

            mLines.setTextAttributes(myGame.StandardFont, LiceGame.EMPHASIS_COLOR, Align.CENTER);
            mLines.addText(title);
            mLines.addVertPadding(15);
            mLines.setTextAttributes(myGame.StandardFont, .6f, LiceGame.TEXT_COLOR, Align.LEFT);
            mLines.addText(Properties.Resources.fileSelectDialog_msg_current + " ");
            // The label gets the width left after the "current" prefix out of 1000 pixels. Passing
            // false keeps the start of the path and cuts characters from its middle.
            mLines.addText(shortenFilename(currentFolder, 
                1000 - (int)(mMyGame.StandardFont.Asset.MeasureString(Properties.Resources.fileSelectDialog_msg_current + " ").X * .6f), 
                .6f, false));
            mCurrentFolderElem = mLines.getLastLine().getLastText();
            mLines.addVertPadding(5);
            addButton(Properties.Resources.fileSelectDialog_msg_backToParent, .6f, BUTTON_COLOR_1, backToParentFolder);
            mParentButton = mLines.getLastLine().getLastText();
            mLines.addVertPadding(10);
            mLines.addHorzPadding(20);
            mLines.addText(Properties.Resources.fileSelectDialog_msg_subfolders);
            // The padding adds back the 0.6-scaled heading width it subtracts, so the file heading
            // starts about BUTTON_WIDTH + 30 past the end of the 20-pixel lead-in, whatever the
            // heading's length.
            mLines.addHorzPadding(BUTTON_WIDTH - myGame.StandardFont.Asset.MeasureString(Properties.Resources.fileSelectDialog_msg_subfolders).X
                * .6f + 15 + 15);
            mLines.addText(fileTitle + " " + Properties.Resources.fileSelectDialog_msg_clickToSelect);
            mLines.addBreak();
            // Eight rows, each with a folder slot and a file slot. Each slot has its own delegate
            // because ClickDelegate carries no index.
            addButtonRow(0, selectFolder0, selectFile0);
            mLines.addBreak();
            addButtonRow(1, selectFolder1, selectFile1);
            mLines.addBreak();
            addButtonRow(2, selectFolder2, selectFile2);
            mLines.addBreak();
            addButtonRow(3, selectFolder3, selectFile3);
            mLines.addBreak();
            addButtonRow(4, selectFolder4, selectFile4);
            mLines.addBreak();
            addButtonRow(5, selectFolder5, selectFile5);
            mLines.addBreak();
            addButtonRow(6, selectFolder6, selectFile6);
            mLines.addBreak();
            addButtonRow(7, selectFolder7, selectFile7);
            mLines.addBreak();

            // The x position of the first folder button sets the gaps between the up and down
            // buttons below, so the paging buttons line up with the button columns.
            int topRowX = (int)mFolderButtons[0].Bounds.X;
            int maxWidth = getMaxWidth(.6f, Properties.Resources.msg_up, Properties.Resources.msg_down);

            mLines.addHorzPadding(20);
            addButton(Properties.Resources.msg_up, .6f, BUTTON_COLOR_3, maxWidth, folderUp);
            mFolderUpButton = mLines.getLastLine().getLastText();
            mLines.addHorzPadding(topRowX - maxWidth * 2 - 60 - 20 - 20);
            addButton(Properties.Resources.msg_down, .6f, BUTTON_COLOR_3, maxWidth, folderDown);
            mFolderDownButton = mLines.getLastLine().getLastText();
            mLines.addHorzPadding(40);
            addButton(Properties.Resources.msg_up, .6f, BUTTON_COLOR_5, maxWidth, fileUp);
            mFileUpButton = mLines.getLastLine().getLastText();
            mLines.addHorzPadding(topRowX - maxWidth * 2 - 60 - 20 - 20);
            addButton(Properties.Resources.msg_down, .6f, BUTTON_COLOR_5, maxWidth, fileDown);
            mFileDownButton = mLines.getLastLine().getLastText();

            mLines.addVertPadding(20);
            mLines.setTextAttributes(myGame.StandardFont, .75f, LiceGame.TEXT_COLOR, Align.RIGHT);
            addButton(Properties.Resources.msg_cancel, .75f, CLOSE_BUTTON_COLOR, closeDialog);

            // Layout runs before the first scan. The scan only changes button text and enabled
            // state.
            calcBoundsAndPositions();

            scanCurrentFolder();

            // Reading the current wheel value here means the first update does not see a scroll.
            MouseState ms = GameBase.getMouse();
            mScrollWheelValue = ms.ScrollWheelValue;
        }

        public void setChoiceProcessor(ChoiceProcessorDelegate choiceDelegate) {
            mChoiceDelegate = choiceDelegate;
        }

        private void addButtonRow(int index, ClickDelegate folderDelegate, ClickDelegate fileDelegate) {
            addButton("-", .6f,
                BUTTON_COLOR_2, BUTTON_WIDTH, folderDelegate);
            mFolderButtons[index] = mLines.getLastLine().getLastText();
            addButton("-", .6f,
                BUTTON_COLOR_4, BUTTON_WIDTH, fileDelegate);
            mFileButtons[index] = mLines.getLastLine().getLastText();
        }

        public override void update(KeyboardState keyboard, MouseState mouse, float elapsedSeconds) {
            base.update(keyboard, mouse, elapsedSeconds);

            // While an animation runs, Esc and the wheel are ignored. mScrollWheelValue is not
            // updated then either, so wheel movement made during the animation counts as one step
            // afterwards.
            if (mShowAnimation.isRunning() || mHideAnimation.isRunning()) {
                return;
            }

            if (mEscKey.isTriggered(keyboard, elapsedSeconds)) {
                closeDialog();
            }

            // A wheel move of any size moves one page. A pointer with X below 640 pages the folder
            // column, otherwise the file column.
            if (mouse.ScrollWheelValue < mScrollWheelValue) {
                if (mouse.X < 640) {
                    folderDown();
                }
                else {
                    fileDown();
                }
            }
            else if (mouse.ScrollWheelValue > mScrollWheelValue) {
                if (mouse.X < 640) {
                    folderUp();
                }
                else {
                    fileUp();
                }
            }
            mScrollWheelValue = mouse.ScrollWheelValue;
        }

        /// <summary>
        /// Clears both lists and fills them again for mCurrentFolder. Then it enables or disables
        /// the parent button and redraws the current page.
        /// </summary>
        private void scanCurrentFolder() {
            mFolders.Clear();
            mFiles.Clear();

            try {
                if (mCurrentFolder == null) {
                    DriveInfo[] drives = DriveInfo.GetDrives();
                    foreach (DriveInfo di in drives) {
                        mFolders.Add(di.Name);
                    }
                    // Drive roots have no parent, so the back-to-parent button is turned off in
                    // this mode.
                    mFolders.Sort();
                    ((LiceGameClickableTextElem)mParentButton).Enabled = false;
                }
                else {
                    addFilenameToList(mFolders, Directory.GetDirectories(mCurrentFolder));
                    mFolders.Sort();
                    // Each pattern is run separately and the results appended, so a file that
                    // matches two patterns appears twice.
                    foreach (string fileType in mFileTypes) {
                        addFilenameToList(mFiles, Directory.GetFiles(mCurrentFolder, fileType));
                    }
                    mFiles.Sort();
                    ((LiceGameClickableTextElem)mParentButton).Enabled = true;
                }
            }
            catch (Exception) {
            }

            displayCurrentFolder();
        }

        /// <summary>
        /// Keeps only the text after the last separator: on Windows, "C:\games\a.txt" becomes
        /// "a.txt".
        /// </summary>
        private void addFilenameToList(List<string> list, string[] fullFileNames) {
            foreach (string f in fullFileNames) {
                list.Add(f.Substring(f.LastIndexOf(Path.DirectorySeparatorChar) + 1));
            }
        }

        /// <summary>
        /// Fills slot i with entry mFolderIndex + i. Slots past the end show "-" and are disabled.
        /// Up is enabled off the first page, and down while a later page exists.
        /// </summary>
        private void displayCurrentFolder() {
            for (int i = 0; i < mFolderButtons.Length; i++) {
                if (mFolders.Count > mFolderIndex + i) {
                    mFolderButtons[i].Text = shortenFilename(mFolders[mFolderIndex + i], BUTTON_WIDTH, .6f, true);
                    ((LiceGameClickableTextElem)mFolderButtons[i]).Enabled = true;
                }
                else {
                    mFolderButtons[i].Text = "-";
                    ((LiceGameClickableTextElem)mFolderButtons[i]).Enabled = false;
                }
            }

            ((LiceGameClickableTextElem)mFolderUpButton).Enabled = mFolderIndex > 0;
            ((LiceGameClickableTextElem)mFolderDownButton).Enabled = mFolderIndex + mFolderButtons.Length < mFolders.Count;

            for (int i = 0; i < mFileButtons.Length; i++) {
                if (mFiles.Count > mFileIndex + i) {
                    mFileButtons[i].Text = shortenFilename(mFiles[mFileIndex + i], BUTTON_WIDTH, .6f, true);
                    ((LiceGameClickableTextElem)mFileButtons[i]).Enabled = true;
                }
                else {
                    mFileButtons[i].Text = "-";
                    ((LiceGameClickableTextElem)mFileButtons[i]).Enabled = false;
                }
            }

            ((LiceGameClickableTextElem)mFileUpButton).Enabled = mFileIndex > 0;
            ((LiceGameClickableTextElem)mFileDownButton).Enabled = mFileIndex + mFileButtons.Length < mFiles.Count;
        }

        /// <summary>
        /// Builds the new path from the clicked entry, resets both columns to their first page, and
        /// rescans. Clicking a slot past the end of the list changes nothing.
        /// </summary>
        private void selectFolder(int index) {
            if (mFolderIndex + index < mFolders.Count) {
                if (mCurrentFolder == null) {
                    // In the drive list the entry is already a full root such as "C:\", so it
                    // becomes the path as it is.
                    mCurrentFolder = mFolders[mFolderIndex + index];
                }
                else if (mCurrentFolder.EndsWith(@"\")) {
                    // if the current folder is a root folder (i.e. ends with '\', append no extra '\'
                    mCurrentFolder += mFolders[mFolderIndex + index];
                }
                else {
                    mCurrentFolder = Path.Combine(mCurrentFolder, mFolders[mFolderIndex + index]);
                }

                mCurrentFolderElem.Text = shortenFilename(mCurrentFolder, 
                    1000 - (int)(mMyGame.StandardFont.Asset.MeasureString(Properties.Resources.fileSelectDialog_msg_current + " ").X * .6f), 
                    .6f, false);
                mFolderIndex = 0;
                mFileIndex = 0;
                scanCurrentFolder();

                MyGame.SoundBank.PlayCue("Dialog Change");
            }
            // Clicks are turned back on here after every handled click, even when nothing changed.
            mClickableElems.AllowClicks = true;
        }

        private void selectFile(int index) {
            // In the drive list mFiles is empty, so this check fails before mCurrentFolder is
            // used.
            if (mFileIndex + index < mFiles.Count) {

                // Root paths already end in a backslash, so the name is appended directly.
                if (mCurrentFolder.EndsWith(@"\")) {
                    mSelectedFile = mCurrentFolder + mFiles[mFileIndex + index];
                }
                else {
                    mSelectedFile = Path.Combine(mCurrentFolder, mFiles[mFileIndex + index]);
                }
                // Leaves clicks disabled, because the dialog is closing and the base class then
                // runs the choice delegate.
                choiceSelected((int)Choice.SELECT, true);
            }
            else {
                mClickableElems.AllowClicks = true;
            }
        }

        private void closeDialog() {
            choiceSelected((int)Choice.CANCEL, true);            
        }

        /// <summary>
        /// Directory.GetParent returns null for a root such as "C:\", which moves to the drive
        /// list. For "C:\games" it returns "C:\".
        /// </summary>
        private void backToParentFolder() {
            if (mCurrentFolder != null) {
                DirectoryInfo dir = Directory.GetParent(mCurrentFolder);
                if (dir == null) { // goes back to "virtual folder" that lists all drives
                    mCurrentFolder = null;
                    mCurrentFolderElem.Text = @"\";
                }
                else { // goes back to parent folder
                    mCurrentFolder = dir.FullName;
                    mCurrentFolderElem.Text = shortenFilename(mCurrentFolder, 
                        1000 - (int)(mMyGame.StandardFont.Asset.MeasureString(Properties.Resources.fileSelectDialog_msg_current + " ").X * .6f), 
                        .6f, false);
                }

                mFolderIndex = 0;
                mFileIndex = 0;
                scanCurrentFolder();
                MyGame.SoundBank.PlayCue("Dialog Change");
            }
            mClickableElems.AllowClicks = true;
        }

        /// <summary>
        /// Steps back one page of eight. Because the index stays a multiple of eight, it never goes
        /// below zero.
        /// </summary>
        private void folderUp() {
            if (mFolderIndex > 0) {
                mFolderIndex -= mFolderButtons.Length;
                displayCurrentFolder();
                MyGame.SoundBank.PlayCue("Dialog Change");
            }
            mClickableElems.AllowClicks = true;
        }

        /// <summary>
        /// Advances only while the next page would start inside the list.
        /// </summary>
        private void folderDown() {
            if (mFolderIndex + mFolderButtons.Length < mFolders.Count) {
                mFolderIndex += mFolderButtons.Length;
                displayCurrentFolder();
                MyGame.SoundBank.PlayCue("Dialog Change");
            }
            mClickableElems.AllowClicks = true;
        }

        private void fileUp() {
            if (mFileIndex > 0) {
                mFileIndex -= mFileButtons.Length;
                displayCurrentFolder();
                MyGame.SoundBank.PlayCue("Dialog Change");
            }
            mClickableElems.AllowClicks = true;
        }

        private void fileDown() {
            if (mFileIndex + mFileButtons.Length < mFiles.Count) {
                mFileIndex += mFileButtons.Length;
                displayCurrentFolder();
                MyGame.SoundBank.PlayCue("Dialog Change");
            }
            mClickableElems.AllowClicks = true;
        }

        /// <summary>
        /// Fixed-index adapters that bind each button slot's parameterless ClickDelegate to its
        /// position on the page.
        /// </summary>
        private void selectFolder0() { selectFolder(0); }
        private void selectFolder1() { selectFolder(1); }
        private void selectFolder2() { selectFolder(2); }
        private void selectFolder3() { selectFolder(3); }
        private void selectFolder4() { selectFolder(4); }
        private void selectFolder5() { selectFolder(5); }
        private void selectFolder6() { selectFolder(6); }
        private void selectFolder7() { selectFolder(7); }

        private void selectFile0() { selectFile(0); }
        private void selectFile1() { selectFile(1); }
        private void selectFile2() { selectFile(2); }
        private void selectFile3() { selectFile(3); }
        private void selectFile4() { selectFile(4); }
        private void selectFile5() { selectFile(5); }
        private void selectFile6() { selectFile(6); }
        private void selectFile7() { selectFile(7); }
    }
}
