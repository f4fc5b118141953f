/*
 * Dialog for choosing a folder. It shows the current path, a parent-folder button, eight subfolder
 * buttons paged with Up and Down (or the mouse wheel), and OK and Cancel. mSelectedFolder is the
 * current folder; null means the top level, where drives are listed. Each navigation step updates
 * that field, then scanCurrentFolder refills mFolders and displayCurrentFolder maps the current
 * page onto the buttons. Closing reports a Choice value through choiceSelected, and the caller
 * reads SelectedFolder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameLib;
using GameLib.Input;
using GameLib.UI;
using GameLib.SafeAsset;

namespace talvidor.UI {
    public class FileSaveDialog : LiceGameDialog
    {
        /// <summary>
        /// Width given to the subfolder buttons and used to shorten the path and folder texts to
        /// fit.
        /// </summary>
        private const int BUTTON_WIDTH = 700;

        public enum Choice { CANCEL, SELECT }

        private TextElem mCurrentFolderElem;
        /// <summary>
        /// Button slot i shows mFolders[mFolderIndex + i] and is wired to the handler
        /// selectFolderi.
        /// </summary>
        private TextElem[] mFolderButtons = new TextElem[8];
        private TextElem mParentButton,
                         mFolderUpButton,
                         mFolderDownButton,
                         mOKButton;

        /// <summary>
        /// Wheel value seen at the previous update; its change gives the paging direction.
        /// </summary>
        private int mScrollWheelValue;

        private List<String> mFolders = new List<String>();
        /// <summary>
        /// Index in mFolders of the folder shown on the first button; it moves in steps of eight,
        /// starting from 0.
        /// </summary>
        private int mFolderIndex;
        private String mSelectedFolder;

        private KeyControl mEscKey = KeyControl.getControl(Keys.Escape);


        public FileSaveDialog(String title, String subtitle, String currentFolder, LiceGame myGame)
            : base(15, true, myGame, null)
        {
            mEndInDimState = true;

            mSelectedFolder = currentFolder;
            // A missing or nonexistent start folder falls back to the drive list, whose path is
            // shown as "\".
            if (currentFolder == null || !Directory.Exists(currentFolder))
            {
                currentFolder = "\\";
                mSelectedFolder = null;
            }


            mLines.setTextAttributes(myGame.StandardFont, LiceGame.EMPHASIS_COLOR, Align.CENTER);
            mLines.addText(title);
            mLines.addVertPadding(15f);
            mLines.setTextAttributes(myGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR, Align.LEFT);
            mLines.addText(subtitle);
            mLines.addVertPadding(15f);
            mLines.setTextAttributes(myGame.StandardFont, 0.6f, LiceGame.EMPHASIS_COLOR, Align.LEFT);
            mLines.addText(Properties.Resources.fileSaveDialog_msg_current + " ");
            // The path text gets BUTTON_WIDTH minus the width of the "current" prefix at 0.6
            // scale, so prefix and path together take the button width.
            mLines.addText(shortenFilename(currentFolder,
                                BUTTON_WIDTH - (int)(MyGame.StandardFont.Asset.MeasureString(Properties.Resources.fileSaveDialog_msg_current + " ").X * 0.6f)
                                , 0.6f, false));
            // Kept so that navigation can replace the shown path later.
            mCurrentFolderElem = mLines.getLastLine().getLastText();
            mLines.addVertPadding(5f);
            mLines.setTextAttributes(myGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR, Align.LEFT);

            addButton(Properties.Resources.fileSaveDialog_msg_backToParent, 0.6f, BUTTON_COLOR_1, backToParentFolder);
            mParentButton = mLines.getLastLine().getLastText();
            mLines.addVertPadding(10f);
            mLines.addHorzPadding(20f);
            mLines.addText(Properties.Resources.fileSaveDialog_msg_subfolders);
            mLines.addBreak();
            addButton("-", 0.6f, BUTTON_COLOR_2, BUTTON_WIDTH, selectFolder0);
            mFolderButtons[0] = mLines.getLastLine().getLastText();
            mLines.addBreak();
            addButton("-", 0.6f, BUTTON_COLOR_2, BUTTON_WIDTH, selectFolder1);
            mFolderButtons[1] = mLines.getLastLine().getLastText();
            mLines.addBreak();
            addButton("-", 0.6f, BUTTON_COLOR_2, BUTTON_WIDTH, selectFolder2);
            mFolderButtons[2] = mLines.getLastLine().getLastText();
            mLines.addBreak();
            addButton("-", 0.6f, BUTTON_COLOR_2, BUTTON_WIDTH, selectFolder3);
            mFolderButtons[3] = mLines.getLastLine().getLastText();
            mLines.addBreak();
            addButton("-", 0.6f, BUTTON_COLOR_2, BUTTON_WIDTH, selectFolder4);
            mFolderButtons[4] = mLines.getLastLine().getLastText();
            mLines.addBreak();
            addButton("-", 0.6f, BUTTON_COLOR_2, BUTTON_WIDTH, selectFolder5);
            mFolderButtons[5] = mLines.getLastLine().getLastText();
            mLines.addBreak();
            addButton("-", 0.6f, BUTTON_COLOR_2, BUTTON_WIDTH, selectFolder6);
            mFolderButtons[6] = mLines.getLastLine().getLastText();
            mLines.addBreak();
            addButton("-", 0.6f, BUTTON_COLOR_2, BUTTON_WIDTH, selectFolder7);
            mFolderButtons[7] = mLines.getLastLine().getLastText();
            mLines.addBreak();

            int equiSpace = (int)mFolderButtons[0].Bounds.X,
                maxWidth = getMaxWidth(0.6f, Properties.Resources.msg_up, Properties.Resources.msg_down);
            mLines.addHorzPadding(20f);
            addButton(Properties.Resources.msg_up, 0.6f, BUTTON_COLOR_3, maxWidth, folderUp);
            mFolderUpButton = mLines.getLastLine().getLastText();
            mLines.addHorzPadding(equiSpace - maxWidth * 2 - 60 - 20 - 20);
            addButton(Properties.Resources.msg_down, 0.6f, BUTTON_COLOR_3, maxWidth, folderDown);
            mFolderDownButton = mLines.getLastLine().getLastText();
            mLines.addVertPadding(20f);

            mLines.setTextAttributes(myGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR, Align.RIGHT);
            maxWidth = getMaxWidth(0.75f, Properties.Resources.msg_ok, Properties.Resources.msg_cancel);
            addButton(Properties.Resources.msg_ok, 0.75f, CLOSE_BUTTON_COLOR, maxWidth, closeWithOK);
            mOKButton = mLines.getLastLine().getLastText();
            mLines.addHorzPadding(10f);
            addButton(Properties.Resources.msg_cancel, 0.75f, CLOSE_BUTTON_COLOR, maxWidth, closeWithCancel);

            // The folder list is scanned after the layout is built, so the placeholder "-" texts
            // are replaced right away.
            calcBoundsAndPositions();

            scanCurrentFolder();

            MouseState mouse = GameBase.getMouse();
            // The starting wheel value is recorded so that the first update does not read the
            // existing wheel position as a scroll.
            mScrollWheelValue = mouse.ScrollWheelValue;
        }
        public void setChoiceProcessor(ChoiceProcessorDelegate choiceDelegate)
        {
            mChoiceDelegate = choiceDelegate;
        }

        public override void update(KeyboardState keyboard, MouseState mouse, float elapsedSeconds)
        {
            base.update(keyboard, mouse, elapsedSeconds);

            // Keys and wheel are ignored while the dialog animates in or out.
            if(mShowAnimation.isRunning() || mHideAnimation.isRunning())
                return;

            if (mEscKey.isTriggered(keyboard, elapsedSeconds))
                closeWithCancel();
            // Turning the wheel down pages forward and turning it up pages back. Each update moves
            // at most one page, however far the wheel turned.
            if (mouse.ScrollWheelValue < mScrollWheelValue)
                folderDown();
            else if (mouse.ScrollWheelValue > mScrollWheelValue)
                folderUp();
            mScrollWheelValue = mouse.ScrollWheelValue;
        }

        public String SelectedFolder
        {
            get { return mSelectedFolder; }
        }

        /// <summary>
        /// At the top level the list holds the drive names and the parent button is disabled.
        /// Otherwise it holds the subdirectory names, cut to their last path segment. Both lists
        /// are sorted. A failure while listing is swallowed, which leaves the list empty and no
        /// folder buttons enabled.
        /// </summary>
        private void scanCurrentFolder()
        {
            mFolders.Clear();
            try
            {
                if (mSelectedFolder == null)
                {
                    DriveInfo[] drives = DriveInfo.GetDrives();
                    foreach (DriveInfo drive in drives)
                        mFolders.Add(drive.Name);
                    mFolders.Sort();
                    ((LiceGameClickableTextElem)mParentButton).Enabled = false;
                }
                else
                {
                    String[] directories = Directory.GetDirectories(mSelectedFolder);
                    foreach (String dirName in directories)
                    {
                        mFolders.Add(dirName.Substring(dirName.LastIndexOf(Path.DirectorySeparatorChar) + 1));
                    }
                    mFolders.Sort();
                    ((LiceGameClickableTextElem)mParentButton).Enabled = true;
                }
            }
            catch (Exception e)
            {
            }
            displayCurrentFolder();
        }

        /// <summary>
        /// Example: with 19 folders and mFolderIndex 16, buttons 0–2 show folders 16–18 and buttons
        /// 3–7 show a disabled "-". Up is enabled, Down is not (16 + 8 is not below 19), and OK is
        /// enabled only when a folder rather than the drive list is current.
        /// </summary>
        private void displayCurrentFolder()
        {
            for (int i = 0; i < mFolderButtons.Length; i++)
            {
                if (mFolders.Count > mFolderIndex + i)
                {
                    mFolderButtons[i].Text = shortenFilename(mFolders[mFolderIndex + i], BUTTON_WIDTH, 0.6f, true);
                    ((LiceGameClickableTextElem)mFolderButtons[i]).Enabled = true;
                }
                else
                {
                    mFolderButtons[i].Text = "-";
                    ((LiceGameClickableTextElem)mFolderButtons[i]).Enabled = false;
                }
            }
            ((LiceGameClickableTextElem)mFolderUpButton).Enabled = (mFolderIndex > 0);
            ((LiceGameClickableTextElem)mFolderDownButton).Enabled = (mFolderIndex + mFolderButtons.Length < mFolders.Count);
            ((LiceGameClickableTextElem)mOKButton).Enabled = (mSelectedFolder != null);
        }

        /// <summary>
        /// Descends into the folder on the clicked slot. At the top level the drive name becomes
        /// the path. A path that already ends in a backslash has the name appended directly; any
        /// other path uses Path.Combine. Descending resets to the first page and rescans.
        /// </summary>
        private void selectFolder(int index)
        {
            if (mFolderIndex + index < mFolders.Count)
            {
                if (mSelectedFolder == null)
                    mSelectedFolder = mFolders[mFolderIndex + index];
                else if (mSelectedFolder.EndsWith("\\"))
                    mSelectedFolder += mFolders[mFolderIndex + index];
                else
                    mSelectedFolder = Path.Combine(mSelectedFolder, mFolders[mFolderIndex + index]);
                mCurrentFolderElem.Text = shortenFilename(mSelectedFolder,
                                BUTTON_WIDTH - (int)(MyGame.StandardFont.Asset.MeasureString(Properties.Resources.fileSaveDialog_msg_current + " ").X * 0.6f)
                                , 0.6f, false);
                mFolderIndex = 0;
                scanCurrentFolder();
                MyGame.SoundBank.PlayCue("Dialog Change");
            }
            // Each handler ends by allowing clicks again, even when the click changed nothing.
            mClickableElems.AllowClicks = true;
        }

        private void closeWithOK()
        {
            choiceSelected((int)Choice.SELECT, true);
        }
        private void closeWithCancel()
        {
            choiceSelected((int)Choice.CANCEL, true);
        }
        /// <summary>
        /// When there is no parent, which is the case at a drive root, the dialog goes back to the
        /// drive list and shows "\" as the path.
        /// </summary>
        private void backToParentFolder()
        {
            if (mSelectedFolder != null)
            {
                DirectoryInfo parent = Directory.GetParent(mSelectedFolder);
                if (parent == null)
                {
                    mSelectedFolder = null;
                    mCurrentFolderElem.Text = "\\";
                }
                else
                {
                    mSelectedFolder = parent.FullName;
                    mCurrentFolderElem.Text = shortenFilename(mSelectedFolder,
                                    BUTTON_WIDTH - (int)(MyGame.StandardFont.Asset.MeasureString(Properties.Resources.fileSaveDialog_msg_current + " ").X * 0.6f)
                                    , 0.6f, false);
                }
                mFolderIndex = 0;
                scanCurrentFolder();
                MyGame.SoundBank.PlayCue("Dialog Change");
            }
            mClickableElems.AllowClicks = true;
        }
        /// <summary>
        /// mFolderIndex only moves in steps of eight from 0, so stepping back from a positive value
        /// never goes below 0.
        /// </summary>
        private void folderUp()
        {
            if (mFolderIndex > 0)
            {
                mFolderIndex -= mFolderButtons.Length;
                displayCurrentFolder();
                MyGame.SoundBank.PlayCue("Dialog Change");
            }
            mClickableElems.AllowClicks = true;
        }
        /// <summary>
        /// Pages forward only when folders remain past the eight shown now.
        /// </summary>
        private void folderDown()
        {
            if (mFolderIndex + mFolderButtons.Length < mFolders.Count)
            {
                mFolderIndex += mFolderButtons.Length;
                displayCurrentFolder();
                MyGame.SoundBank.PlayCue("Dialog Change");
            }
            mClickableElems.AllowClicks = true;
        }
        /// <summary>
        /// Parameterless handlers passed to addButton; each one forwards its slot number to
        /// selectFolder.
        /// </summary>
        private void selectFolder0()
        {
            selectFolder(0);
        }
        private void selectFolder1()
        {
            selectFolder(1);
        }
        private void selectFolder2()
        {
            selectFolder(2);
        }
        private void selectFolder3()
        {
            selectFolder(3);
        }
        private void selectFolder4()
        {
            selectFolder(4);
        }
        private void selectFolder5()
        {
            selectFolder(5);
        }
        private void selectFolder6()
        {
            selectFolder(6);
        }
        private void selectFolder7()
        {
            selectFolder(7);
        }

    }
}
