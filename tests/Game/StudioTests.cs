// Tests of the doodle browser and the doodle studio (jobs 26-44 of the reference notes), driven as a player drives them.
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using GameLib.Input;
using GameLib.IO;
using GameLib.UI;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using talvidor;
using talvidor.Studio;
using talvidor.UI;
using Xunit;
using R = talvidor.Properties.Resources;
using StudioLine = talvidor.Studio.LineElem;

namespace Tests.Game
{
    public class StudioTests
    {
        // DoodleStudio.ButtonIndex
        private const int PLAY = 0, PEN = 1, LOUSE = 2, TELEPORT = 4, DELETE = 5, PROPERTIES = 11, SAVE = 12, HELP = 13, EXIT = 14, ARROW = 15;
        private const BindingFlags PRIVATE = BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// A prepared home for each count of completed doodles, built once per test run. start
        /// always copies it, so no test writes into a cached home.
        /// </summary>
        private static readonly Dictionary<int, string> sHomes = new Dictionary<int, string>();

        private static object field(object owner, Type type, string name)
        {
            // GetField returns null for an unknown name and the call then throws, so a renamed
            // private field fails the test at this point.
            return type.GetField(name, PRIVATE).GetValue(owner);
        }

        // A game on a fresh home whose saved game has doodles 1..levels complete (set through SaveGame, saved by the game).
        private static GameDriver start(int levels)
        {
            string home;
            // The first request for a level count builds the home; the chained assignment stores
            // it both in the cache and in the local.
            if (!sHomes.TryGetValue(levels, out home))
            {
                home = sHomes[levels] = GameDriver.homeWithDoodlesComplete(levels);
            }
            string copy = GameDriver.newHome();
            foreach (string file in Directory.GetFiles(home, "*", SearchOption.AllDirectories))
            {
                // The relative part, including its leading separator, is appended to the new home:
                // /h1/save/x.sav becomes /h2/save/x.sav when home is /h1 and copy is /h2.
                string target = copy + file.Substring(home.Length);
                // File.Copy does not create folders, so each target's folder is created first.
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            return new GameDriver(copy);
        }

        // From the start screen to the level select, then a click on the studio icon.
        private static void openBrowser(GameDriver game)
        {
            // Enter is pressed on each poll until the level select shows; the 60 frames after it
            // come before the click on the studio icon.
            game.waitFor(() => { game.press(Keys.Enter); return game.mGame.Phase == Phase.LEVEL_SELECT; }, 60, "the level select");
            game.step(60);
            game.click(852, 617);
            waitForBrowser(game);
        }

        private static DoodleBrowser waitForBrowser(GameDriver game)
        {
            // The browser must be on top, have its close button, and have finished its show
            // animation before it is used; two more frames then run.
            game.waitFor(() => game.mGame.Dialogs.getCurrent() is DoodleBrowser && game.findButton(R.msg_close) != null && !((DoodleBrowser)game.mGame.Dialogs.getCurrent()).ShowAnimation.isRunning(), 10, "the doodle browser");
            game.step(2);
            return (DoodleBrowser)game.mGame.Dialogs.getCurrent();
        }

        // Clicks the enabled button with this text on the top dialog, once that dialog takes clicks.
        private static void clickButton(GameDriver game, string text)
        {
            // Two frames after each click let the dialogs react before the next step.
            game.clickButton(text);
            game.step(2);
        }

        private static bool idle(GameDriver game)
        {
            // Tests wait on this after closing dialogs or saving: no dialog, no pause, and no save
            // still running.
            return !game.mGame.Dialogs.isCurrentlyShowingAny() && !game.mGame.isPaused() && !game.mGame.SaveWorker.isSavingActive();
        }

        private static Rectangle sideButton(GameDriver game, int index)
        {
            // Reads element index of the studio's private mSideButtons array.
            object button = ((Array)field(game.mGame.Studio, typeof(DoodleStudio), "mSideButtons")).GetValue(index);
            // A null slot gives an empty Rectangle, which
            // teleportButtonAddsLinkedPairsFromDoodleTwelve uses to see that a button is absent.
            // Otherwise the button's own runtime type is asked for mActiveArea.
            return button == null ? new Rectangle() : (Rectangle)field(button, button.GetType(), "mActiveArea");
        }

        private static void clickSideButton(GameDriver game, int index)
        {
            Rectangle area = sideButton(game, index);
            game.click(area.Center.X, area.Center.Y);
            // The cursor then moves to (640, 360), and 20 frames run before the next step.
            game.moveMouse(640, 360);
            game.step(20);
        }

        // Text typed into the game window reaches the KeyboardFilter as key presses.
        private static void type(GameDriver game, string text)
        {
            foreach (char c in text)
            {
                // Each character, including backspace as '\b', goes to the private onKeyPress with
                // a null sender, one frame apart.
                typeof(KeyboardFilter).GetMethod("onKeyPress", PRIVATE).Invoke(game.mGame.KeyboardFilter, new object[] { null, new System.Windows.Forms.KeyPressEventArgs(c) });
                game.step(1);
            }
        }

        private static void drag(GameDriver game, int fromX, int fromY, int toX, int toY, bool right)
        {
            game.moveMouse(fromX, fromY);
            // right picks the right button and leaves the left released; false is the reverse.
            game.setButtons(right ? ButtonState.Released : ButtonState.Pressed, right ? ButtonState.Pressed : ButtonState.Released);
            for (int i = 1; i <= 10; i++)
            {
                // Ten integer steps that end exactly on the target: from x 640 to 700 the cursor
                // visits 646, 652 and so on up to 700.
                game.moveMouse(fromX + (toX - fromX) * i / 10, fromY + (toY - fromY) * i / 10);
            }
            game.setButtons(ButtonState.Released, ButtonState.Released);
            // Both buttons are released, then five frames run before the caller checks the result.
            game.step(5);
        }

        // P opens the palette; on its page (-1: lines and oil paint, 0-4: doodle elements) a click on an item (with ctrl:
        // and stay) adds it at the view centre.
        private static void addFromPalette(GameDriver game, int page, bool stay, params Rectangle[] items)
        {
            game.press(Keys.P);
            game.waitFor(() => game.mGame.Palette.Visible, 5, "the palette");
            game.step(30);
            // The last text of the last line in the palette's private mNextCtrl frame serves as
            // the next-page link.
            Frame next = (Frame)field(game.mGame.Palette, typeof(Palette), "mNextCtrl");
            TextElem nextLink = next.Lines.getLastLine().getLastText();
            // Clicks the link, with 40 frames after each click, until the private mPaletteIndex
            // equals the wanted page.
            while ((int)field(game.mGame.Palette, typeof(Palette), "mPaletteIndex") != page)
            {
                game.click((int)nextLink.Pos.X, (int)nextLink.Pos.Y);
                game.step(40);
            }
            // Left Control is held for the item clicks only when stay is set, and released before
            // the palette is closed.
            Keyboard.setKey(Keys.LeftControl, stay);
            foreach (Rectangle item in items)
            {
                game.click(item.Center.X, item.Center.Y);
                game.step(5);
            }
            Keyboard.setKey(Keys.LeftControl, false);
            // With stay the palette is still open and Escape closes it. Without stay no Escape is
            // sent, but the wait below still needs the studio to be visible again.
            if (stay)
            {
                game.press(Keys.Escape);
            }
            game.waitFor(() => game.mGame.Studio.Visible, 5, "the studio");
            game.step(30);
        }

        private static Rectangle honeyPot()
        {
            // A throwaway DoodleElem is built only to read its PaletteRect, the spot clicked on
            // palette page 0.
            return new DoodleElem(0, null, 0, SpriteEffects.None).PaletteRect;
        }

        private static UserDoodle newDoodle(GameDriver game)
        {
            // Opens the browser, picks new, and waits until the studio is in the CREATE phase,
            // visible and idle.
            openBrowser(game);
            clickButton(game, R.doodleBrowser_msg_newDoodle);
            game.waitFor(() => game.mGame.Phase == Phase.CREATE && game.mGame.Studio.Visible && idle(game), 10, "the studio");
            game.step(30);
            // Returns the studio's doodle object itself, so the later edits show up on it.
            return game.mGame.Studio.Doodle;
        }

        // A new doodle with bugs at these screen points, a honey pot (the view centre) and a black line.
        private static UserDoodle makeDoodle(GameDriver game, params int[] louseXY)
        {
            UserDoodle doodle = newDoodle(game);
            clickSideButton(game, LOUSE);
            // louseXY is read as x,y pairs: (300, 400, 340, 400) places two bugs.
            for (int i = 0; i < louseXY.Length; i += 2)
            {
                game.click(louseXY[i], louseXY[i + 1]);
            }
            clickSideButton(game, PEN);
            addFromPalette(game, 0, false, honeyPot());
            addFromPalette(game, -1, false, StudioLine.getPaletteRect(3));
            return doodle;
        }

        private static void save(GameDriver game)
        {
            clickSideButton(game, SAVE);
            // The save counts as done once idle holds, so no save is still running.
            game.waitFor(() => idle(game), 10, "the save");
        }

        private static void exitStudio(GameDriver game, string choice)
        {
            // With a null choice no dialog button is clicked after exit; the tests pass null right
            // after a save or with an unchanged doodle, and then expect the browser.
            clickSideButton(game, EXIT);
            if (choice != null)
            {
                clickButton(game, choice);
            }
        }

        private static string savFile(GameDriver game, Guid guid)
        {
            // The same path the game writes, built from the save folder and the file name
            // createFileName makes from the guid.
            return Path.Combine(game.SaveFolder, UserDoodle.createFileName(guid));
        }

        private static List<T> list<T>(List<T>.Enumerator e)
        {
            // The enumerator is a struct passed by value, so draining it here does not advance the
            // caller's copy.
            List<T> items = new List<T>();
            while (e.MoveNext())
            {
                items.Add(e.Current);
            }
            return items;
        }

        private static string describe(UserDoodle doodle)
        {
            // Used to compare doodles as text: the name, the winning count and the ink limit, then
            // each element's type, position, rotation and flips in getElems order, then each
            // louse's position. An empty doodle gives just the head, as in "Lice Ladder win 12 ink
            // 750:".
            string text = doodle.DoodleName + " win " + doodle.WinningLiceCount + " ink " + doodle.InkLimit + ":";
            foreach (DoodleElemBase elem in list(doodle.getElems()))
            {
                text += " " + elem.GetType().Name + " " + elem.Pos.X + "," + elem.Pos.Y + " " + elem.Rotation + " " + elem.SpriteEffects;
            }
            foreach (StudioLouse louse in list(doodle.getLice()))
            {
                text += " louse " + louse.Pos.X + "," + louse.Pos.Y;
            }
            return text;
        }

        // ---- browser ----

        [Fact]
        public void studioIconIsLockedBeforeDoodleFour()
        {
            // With only three doodles complete, the studio icon click opens no browser.
            using (GameDriver game = start(3))
            {
                game.waitFor(() => { game.press(Keys.Enter); return game.mGame.Phase == Phase.LEVEL_SELECT; }, 60, "the level select");
                game.step(60);
                game.click(852, 617);
                game.step(30);
                // A confirm dialog is on top instead of the browser.
                Assert.IsType<LiceGameConfirmDialog>(game.mGame.Dialogs.getCurrent());
            }
        }

        [Fact]
        public void browserListsSavedDoodlesWithThumbnailAndRecord()
        {
            using (GameDriver game = start(4))
            {
                UserDoodle doodle = makeDoodle(game, 300, 400);
                // The record is set straight on the doodle before saving, and the browser shows it
                // for that doodle.
                doodle.setNewRecord(TimeSpan.FromSeconds(83), "Tester");
                save(game);
                exitStudio(game, null);
                DoodleBrowser browser = waitForBrowser(game);
                Assert.NotNull(game.findButton(doodle.DoodleName));
                // The record text must equal the resource string filled with timeToText's
                // rendering of 83 seconds and the name.
                Assert.Equal(string.Format(R.doodleBrowser_msg_record, TopScoresDialog.timeToText(TimeSpan.FromSeconds(83)), "Tester"), ((TextElem)field(browser, typeof(DoodleBrowser), "mDoodleRecord")).Text);
                // The thumbnail is drawn into the private texture that mThumbnailTexture wraps.
                Texture2D frame = ((global::GameLib.SafeAsset.SafeTexture2D)field(browser, typeof(DoodleBrowser), "mThumbnailTexture")).Asset;
                Color[] thumbnail = new Color[320 * 180];
                // Reads the 320×180 area at (29, 35) of that texture.
                frame.GetData(0, new Rectangle(29, 35, 320, 180), thumbnail, 0, thumbnail.Length);
                // Index 180 * 160 = 28800 = 90 * 320 + 0, which is row 90, column 0 of the area.
                Assert.Equal(Color.White, thumbnail[180 * 160]);
                Assert.Equal("", ((TextElem)field(browser, typeof(DoodleBrowser), "mThumbnailText")).Text);
            }
        }

        [Fact]
        public void playFromTheBrowserRunsTheDoodleInsideItsBorder()
        {
            using (GameDriver game = start(4))
            {
                // Three bugs: near the top right, near the bottom left, and near the bottom
                // middle.
                UserDoodle doodle = makeDoodle(game, 1250, 100, 30, 650, 640, 600);
                save(game);
                exitStudio(game, null);
                waitForBrowser(game);
                clickButton(game, R.doodleBrowser_msg_play);
                game.waitFor(() => game.mGame.Phase == Phase.PLAY && game.mGame.Doodle.CurrentState == talvidor.Doodle.State.SHOWING_START_MESSAGE, 10, "the intro");
                Color[] data = game.mGame.LevelSelect.UserDoodle.DoodleData;
                // With rows of 1280 pixels these indexes are (0, 0), (1279, 0), (640, 0), (5,
                // 719), (0, 360) and (1279, 360), all on the image's edge, and each one must be
                // black.
                foreach (int i in new int[] { 0, 1279, 640, 719 * 1280 + 5, 360 * 1280, 360 * 1280 + 1279 })
                {
                    Assert.Equal(Color.Black, data[i]);
                }
                game.waitFor(() => { game.press(Keys.Enter); return game.mGame.Doodle.CurrentState == talvidor.Doodle.State.PLAY; }, 10, "the play");
                // After 900 frames a user doodle runs with index 0, is still in PLAY, and has all
                // three bugs left.
                game.step(900);
                Assert.Equal(0, game.mGame.Doodle.Index);
                Assert.Equal(talvidor.Doodle.State.PLAY, game.mGame.Doodle.CurrentState);
                Assert.Equal(3, game.mGame.Doodle.RemainingLiceCount);
                foreach (Louse louse in (List<Louse>)field(game.mGame.Doodle, typeof(talvidor.Doodle), "mLice"))
                {
                    // Every louse stays inside the one-pixel edge: X from 1 to 1278, Y from 1 to
                    // 718.
                    Assert.InRange(louse.Pos.X, 1, 1278);
                    Assert.InRange(louse.Pos.Y, 1, 718);
                }
            }
        }

        [Fact]
        public void newAndEditEnterTheStudio()
        {
            using (GameDriver game = start(4))
            {
                UserDoodle fresh = newDoodle(game);
                // A new doodle starts with the default name, a winning count of 1 and the player
                // as creator.
                Assert.Equal(R.doodlePropertiesDialog_default_doodleName, fresh.DoodleName);
                Assert.Equal(1, fresh.WinningLiceCount);
                Assert.Equal(game.mGame.SaveGame.PlayerGuid, fresh.CreatorGuid);
                exitStudio(game, null);
                waitForBrowser(game);
                // The browser is closed because makeDoodle opens it again from the level select.
                clickButton(game, R.msg_close);
                UserDoodle made = makeDoodle(game, 300, 400, 340, 400);
                // The doodle was changed, so exit asks, and save-and-exit is chosen.
                exitStudio(game, R.exitStudioDialog_msg_saveAndExit);
                waitForBrowser(game);
                clickButton(game, R.doodleBrowser_msg_edit);
                game.waitFor(() => game.mGame.Phase == Phase.CREATE && game.mGame.Studio.Visible && idle(game), 10, "the studio");
                // Edit loads a new object from the file, with the same guid and the same
                // description.
                Assert.NotSame(made, game.mGame.Studio.Doodle);
                Assert.Equal(made.Guid, game.mGame.Studio.Doodle.Guid);
                Assert.Equal(describe(made), describe(game.mGame.Studio.Doodle));
            }
        }

        [Fact]
        public void copyMakesAnotherDoodleNamedAsACopy()
        {
            using (GameDriver game = start(4))
            {
                UserDoodle made = makeDoodle(game, 300, 400);
                exitStudio(game, R.exitStudioDialog_msg_saveAndExit);
                waitForBrowser(game);
                clickButton(game, R.doodleBrowser_msg_copy);
                game.step(10);
                // The copy gives two table entries and two saved files.
                Assert.Equal(2, game.mGame.DoodleTOC.Count);
                Assert.Equal(2, Directory.GetFiles(game.SaveFolder, "UserDoodle_*.sav").Length);
                // With exactly two entries at indexes 0 and 1, 1 minus the original's index is the
                // copy's index.
                DoodleTOCEntry copy = game.mGame.DoodleTOC.getEntry(1 - game.mGame.DoodleTOC.getIndex(made.Guid));
                // The copy is named as the original plus " - " plus the copy suffix, and the
                // current player is its creator.
                Assert.Equal(made.DoodleName + " - " + R.doodleBrowser_msg_copyFilenameSuffix, copy.mDoodleName);
                Assert.Equal(game.mGame.SaveGame.PlayerGuid, copy.mCreatorGuid);
                // Each name is cut off the front of its description, so only the content is
                // compared.
                Assert.Equal(describe(made).Substring(made.DoodleName.Length), describe(new UserDoodle(copy.mGuid, false, game.mGame)).Substring(copy.mDoodleName.Length));
            }
        }

        // Export to <folder>/<name>.ydab.zip through the folder dialog, then the exists dialog's choices.
        private static string export(GameDriver game, string existsChoice)
        {
            string folder = Path.Combine(game.mHome, "exports");
            Directory.CreateDirectory(folder);
            // Setting the remembered path to home makes the folder dialog list exports as a
            // button.
            game.mGame.LocalSaveData.LastImportExportPath = game.mHome;
            clickButton(game, R.doodleBrowser_msg_export);
            clickButton(game, "exports");
            clickButton(game, R.msg_ok);
            // An exists choice is given only when the file is already there.
            if (existsChoice != null)
            {
                clickButton(game, existsChoice);
            }
            // After keep-existing no final OK is clicked; every other path ends with an OK
            // message.
            if (existsChoice != R.exportFileExistsDialog_msg_keepExistingFile)
            {
                clickButton(game, R.msg_ok);
            }
            waitForBrowser(game);
            // The export remembers the folder it wrote to.
            Assert.Equal(folder, game.mGame.LocalSaveData.LastImportExportPath);
            return folder;
        }

        [Fact]
        public void exportWritesAZipWithDataThumbnailAndReadme()
        {
            using (GameDriver game = start(4))
            {
                UserDoodle made = makeDoodle(game, 300, 400);
                exitStudio(game, R.exitStudioDialog_msg_saveAndExit);
                waitForBrowser(game);
                string folder = export(game, null);
                // The zip is named after the doodle with the .ydab.zip ending.
                string zip = Path.Combine(folder, made.DoodleName + ".ydab.zip");
                using (ZipFile file = new ZipFile(zip))
                {
                    // The three entries must come in this order: data, thumbnail.jpg, readme.txt.
                    Assert.Equal(new string[] { "data", "thumbnail.jpg", "readme.txt" }, new string[] { file[0].Name, file[1].Name, file[2].Name });
                    byte[] sav = File.ReadAllBytes(savFile(game, made.Guid));
                    // The data entry is 16 bytes longer than the saved file: the guid's bytes and
                    // then the file's content, the layout
                    // importRefusesADoodleOfANewerVersionOrAZipWithoutADoodle builds by hand.
                    Assert.Equal(16 + sav.Length, file[0].Size);
                    using (System.Drawing.Image jpg = System.Drawing.Image.FromStream(file.GetInputStream(file[1])))
                    {
                        Assert.Equal(ImageFormat.Jpeg, jpg.RawFormat);
                    }
                    // The readme must hold the name after "Doodle Name:" and three spaces.
                    Assert.Contains("Doodle Name:   " + made.DoodleName, new StreamReader(file.GetInputStream(file[2])).ReadToEnd());
                }
                // Keep-both adds a second file, replace overwrites the first, and keep-existing
                // writes nothing.
                export(game, R.exportFileExistsDialog_msg_keepBoth);
                export(game, R.exportFileExistsDialog_msg_exportAndReplace);
                export(game, R.exportFileExistsDialog_msg_keepExistingFile);
                string[] files = Array.ConvertAll(Directory.GetFiles(folder), Path.GetFileName);
                // Sorting makes the check independent of the order GetFiles returns; only two
                // files remain.
                Array.Sort(files);
                Assert.Equal(new string[] { made.DoodleName + " (2).ydab.zip", made.DoodleName + ".ydab.zip" }, files);
            }
        }

        private static void import(GameDriver game, string folder, string file, string existsChoice)
        {
            // The parent folder is remembered so that the folder appears as a button; then the
            // folder, the file, an optional exists choice and OK are clicked.
            game.mGame.LocalSaveData.LastImportExportPath = Path.GetDirectoryName(folder);
            clickButton(game, R.doodleBrowser_msg_importDoodle);
            clickButton(game, Path.GetFileName(folder));
            clickButton(game, file);
            if (existsChoice != null)
            {
                clickButton(game, existsChoice);
            }
            clickButton(game, R.msg_ok);
            waitForBrowser(game);
        }

        // A doodle made in the studio, saved, exported and imported into another player's game: the same elements
        // and lice, locked there (it needs doodle 16), and the import achievement.
        [Fact]
        public void importBringsAnotherPlayersDoodleWithTheSameElementsAndLice()
        {
            string folder, made;
            Guid guid;
            using (GameDriver game = start(16))
            {
                UserDoodle doodle = makeDoodle(game, 300, 400, 340, 400, 380, 420);
                addFromPalette(game, -1, false, StudioLine.getPaletteRect(44));
                made = describe(doodle);
                guid = doodle.Guid;
                exitStudio(game, R.exitStudioDialog_msg_saveAndExit);
                waitForBrowser(game);
                // Exported before the first game is disposed; the second game runs on a fresh home
                // with only four doodles complete.
                folder = export(game, null);
            }
            using (GameDriver game = start(4))
            {
                openBrowser(game);
                Assert.False(game.mGame.SaveGame.isAchievementUnlocked((int)Achievement.IMPORT_DOODLE));
                import(game, folder, "My Doodle.ydab.zip", null);
                // The imported doodle, loaded by the original guid, must describe the same as the
                // one made.
                Assert.Equal(describe(new UserDoodle(guid, false, game.mGame)), made);
                Assert.True(game.mGame.SaveGame.isAchievementUnlocked((int)Achievement.IMPORT_DOODLE));
                Assert.NotNull(game.findButton("My Doodle " + '\u0085'));
                // With only four doodles complete there is no play or edit button, but delete is
                // offered.
                Assert.Null(game.findButton(R.doodleBrowser_msg_play));
                Assert.Null(game.findButton(R.doodleBrowser_msg_edit));
                Assert.NotNull(game.findButton(R.doodleBrowser_msg_delete));
                import(game, folder, "My Doodle.ydab.zip", R.importDoodleExistsDialog_msg_keepBoth);
                // Importing again with keep-both gives two files and two table entries.
                Assert.Equal(2, Directory.GetFiles(game.SaveFolder, "UserDoodle_*.sav").Length);
                Assert.Equal(2, game.mGame.DoodleTOC.Count);
            }
        }

        [Fact]
        public void importRefusesADoodleOfANewerVersionOrAZipWithoutADoodle()
        {
            using (GameDriver game = start(4))
            {
                string folder = Path.Combine(game.mHome, "newer");
                Directory.CreateDirectory(folder);
                // The data entry is the guid's 16 bytes, then a TypedWriter at one past
                // DATA_VERSION writing a string.
                using (ZipOutputStream zip = new ZipOutputStream(File.Create(Path.Combine(folder, "newer.ydab.zip"))))
                {
                    zip.PutNextEntry(new ZipEntry("data"));
                    zip.Write(Guid.NewGuid().ToByteArray(), 0, 16);
                    new TypedWriter(zip, UserDoodle.DATA_VERSION + 1).write("from the future");
                }
                // This zip has only a readme and no data entry.
                using (ZipOutputStream zip = new ZipOutputStream(File.Create(Path.Combine(folder, "no data.ydab.zip"))))
                {
                    zip.PutNextEntry(new ZipEntry("readme.txt"));
                }
                openBrowser(game);
                // Home is remembered so that the newer folder appears in the dialog.
                game.mGame.LocalSaveData.LastImportExportPath = game.mHome;
                clickButton(game, R.doodleBrowser_msg_importDoodle);
                clickButton(game, "newer");
                // Picking the zip without data returns to the browser, as waitForBrowser requires.
                clickButton(game, "no data.ydab.zip");
                waitForBrowser(game);
                // The second import clicks the file straight away, so the dialog opens in the
                // folder used last.
                clickButton(game, R.doodleBrowser_msg_importDoodle);
                clickButton(game, "newer.ydab.zip");
                // The newer version is refused with a confirm dialog, and no doodle file is
                // written by either import.
                game.waitFor(() => game.mGame.Dialogs.getCurrent() is LiceGameConfirmDialog, 5, "the refusal");
                Assert.Empty(Directory.GetFiles(game.SaveFolder, "UserDoodle_*.sav"));
            }
        }

        [Fact]
        public void deleteAsksAndRemovesTheDoodle()
        {
            using (GameDriver game = start(4))
            {
                UserDoodle made = makeDoodle(game, 300, 400);
                exitStudio(game, R.exitStudioDialog_msg_saveAndExit);
                waitForBrowser(game);
                clickButton(game, R.doodleBrowser_msg_delete);
                // No keeps the file on disk; yes removes the file, the table entry and the browser
                // button.
                clickButton(game, R.doodleBrowser_msg_noDeleteDoodle);
                waitForBrowser(game);
                Assert.True(File.Exists(savFile(game, made.Guid)));
                clickButton(game, R.doodleBrowser_msg_delete);
                clickButton(game, R.doodleBrowser_msg_yesDeleteDoodle);
                waitForBrowser(game);
                Assert.False(File.Exists(savFile(game, made.Guid)));
                Assert.Equal(0, game.mGame.DoodleTOC.Count);
                Assert.Null(game.findButton(made.DoodleName));
            }
        }

        [Fact]
        public void onlineLibraryLinkLeavesTheBrowserOpen()
        {
            using (GameDriver game = start(4))
            {
                openBrowser(game);
                // Ten frames after the link the browser must still be on top.
                clickButton(game, R.doodleBrowser_msg_onlineDoodleLibrary);
                game.step(10);
                waitForBrowser(game);
            }
        }

        // The sample doodles of Content/Sample Doodles: copied into the save folder on a first start, not again after
        // one is deleted, and again with -resetsampledoodles.
        [Fact]
        public void sampleDoodlesAreCopiedOnAFirstStartAndWithResetSampleDoodles()
        {
            string home;
            using (GameDriver game = new GameDriver())
            {
                home = game.mHome;
                // Waits up to 60 for the table to load, then expects two sample files with the
                // entries in this order.
                game.waitFor(() => game.mGame.DoodleTOC != null, 60, "loading");
                Assert.Equal(2, Directory.GetFiles(game.SaveFolder, "UserDoodle_*.sav").Length);
                Assert.Equal("Sample Bridge", game.mGame.DoodleTOC.getEntry(0).mDoodleName);
                Assert.Equal("Sample Ladder", game.mGame.DoodleTOC.getEntry(1).mDoodleName);
                // The first sample is deleted through the table itself.
                game.mGame.DoodleTOC.delete(game.mGame.DoodleTOC.getEntry(0).mGuid);
            }
            using (GameDriver game = new GameDriver(home))
            {
                game.waitFor(() => game.mGame.DoodleTOC != null, 60, "loading");
                // On the next start the deleted sample is not copied back.
                Assert.Equal(1, game.mGame.DoodleTOC.Count);
            }
            // The flag is static and shared with every later test, so the finally block always
            // turns it off again.
            Program.sResetSampleDoodles = true;
            try
            {
                using (GameDriver game = new GameDriver(home))
                {
                    game.waitFor(() => game.mGame.DoodleTOC != null, 60, "loading");
                    // With the reset flag set, both samples are back.
                    Assert.Equal(2, game.mGame.DoodleTOC.Count);
                }
            }
            finally
            {
                Program.sResetSampleDoodles = false;
            }
        }

        // ---- studio ----

        [Fact]
        public void selectMoveRotateRubberBandAndSelectAll()
        {
            using (GameDriver game = start(4))
            {
                UserDoodle doodle = newDoodle(game);
                clickSideButton(game, LOUSE);
                game.click(300, 400);
                clickSideButton(game, PEN);
                addFromPalette(game, -1, false, StudioLine.getPaletteRect(3));
                StudioLine line = (StudioLine)list(doodle.getElems())[0];
                Vector2 pos = line.Pos;
                // The mouse moved by (60, 20) and the assertion expects the line to move by (180,
                // 60), three times the screen distance.
                drag(game, 640, 360, 700, 380, false);
                Assert.Equal(pos + new Vector2(180, 60), line.Pos);
                // The watcher is reset so that the rotation alone must mark the doodle as changed.
                UserDoodle.sChangeWatcher.reset();
                drag(game, 700, 380, 700, 480, true);
                Assert.NotEqual(0, line.Rotation);
                Assert.True(UserDoodle.sChangeWatcher.DoodleChanged);
                // A click on an empty spot at (100, 650) clears the selection.
                game.click(100, 650);
                Assert.False(line.Selected);
                // A rubber band from (100, 80) to (1270, 700) selects both the line and the louse.
                drag(game, 100, 80, 1270, 700, false);
                Assert.True(line.Selected && list(doodle.getLice())[0].Selected);
                game.click(100, 650);
                // With B held, A selects the louse but not the line; A alone then selects the line
                // too.
                Keyboard.setKey(Keys.B, true);
                game.press(Keys.A);
                Keyboard.setKey(Keys.B, false);
                Assert.True(!line.Selected && list(doodle.getLice())[0].Selected);
                game.press(Keys.A);
                Assert.True(line.Selected);
            }
        }

        [Fact]
        public void louseToolAddsBugsTheFirstOneBlue()
        {
            using (GameDriver game = start(4))
            {
                UserDoodle doodle = newDoodle(game);
                clickSideButton(game, LOUSE);
                game.click(300, 400);
                game.click(340, 400);
                game.click(1279, 400);
                // After three clicks, two lice are expected, read back in getLice order.
                List<StudioLouse> lice = list(doodle.getLice());
                Assert.Equal(2, lice.Count);
                Assert.Equal(new Vector2(903, 1203), lice[1].Pos);
                Assert.Equal(Color.Blue, field(lice[1], typeof(StudioLouse), "mColor"));
                Assert.Equal(Color.Red, field(lice[0], typeof(StudioLouse), "mColor"));
            }
        }

        [Fact]
        public void paletteAddsElementsLinesAndOilPaintAsUnlocked()
        {
            using (GameDriver game = start(4))
            {
                UserDoodle doodle = newDoodle(game);
                // At four doodles the items are added with stay, then the honey pot; the total
                // count afterwards is 2 and the doodle has honey.
                addFromPalette(game, -1, true, StudioLine.getPaletteRect(0), StudioLine.getPaletteRect(22), StudioOilPaint.getPaletteRect(0));
                addFromPalette(game, 0, false, honeyPot());
                Assert.Equal(2, doodle.getTotalElemCount());
                Assert.True(doodle.hasHoney());
            }
            using (GameDriver game = start(16))
            {
                UserDoodle doodle = newDoodle(game);
                addFromPalette(game, -1, true, StudioLine.getPaletteRect(0), StudioLine.getPaletteRect(22), StudioLine.getPaletteRect(44), StudioOilPaint.getPaletteRect(0));
                // At 16 doodles each of the four items lands in its own list, one in each.
                Assert.Equal(new int[] { 1, 1, 1, 1 }, new int[] { list(doodle.getElems()).Count, list(doodle.getPoisonElems()).Count, list(doodle.getGravityInvertElems()).Count, list(doodle.getOilPaint()).Count });
                Assert.Equal(16, doodle.getMinLevelRequired());
            }
        }

        [Fact]
        public void teleportButtonAddsLinkedPairsFromDoodleTwelve()
        {
            using (GameDriver game = start(4))
            {
                newDoodle(game);
                // At four doodles the teleport slot is empty, so sideButton returns an empty
                // Rectangle.
                Assert.Equal(new Rectangle(), sideButton(game, TELEPORT));
            }
            using (GameDriver game = start(16))
            {
                UserDoodle doodle = newDoodle(game);
                // One click adds a linked pair; the entry comes first and is selected.
                clickSideButton(game, TELEPORT);
                List<StudioTeleporter> teleporters = list(doodle.getTeleporters());
                Assert.Equal(2, teleporters.Count);
                Assert.Same(teleporters[1], teleporters[0].Buddy);
                Assert.Equal(StudioTeleporter.Type.ENTRY, teleporters[0].MyType);
                Assert.True(teleporters[0].Selected);
                // C copies the selected teleporter into a second pair, and teleporters need doodle
                // 12.
                game.press(Keys.C);
                Assert.Equal(2, doodle.getTeleporterPairCount());
                Assert.Equal(12, doodle.getMinLevelRequired());
            }
        }

        [Fact]
        public void deleteCopyFlipAndZOrderEditTheSelection()
        {
            using (GameDriver game = start(4))
            {
                UserDoodle doodle = newDoodle(game);
                addFromPalette(game, -1, false, StudioLine.getPaletteRect(3));
                addFromPalette(game, 0, false, honeyPot());
                // Elements are stored in the order added: the line first, then the honey pot.
                DoodleElemBase line = list(doodle.getElems())[0], honey = list(doodle.getElems())[1];
                // C copies the selected honey pot, the last item added; the copy goes to the end,
                // 40 to the right on X.
                game.press(Keys.C);
                Assert.Equal(3, doodle.getTotalElemCount());
                DoodleElemBase copy = list(doodle.getElems())[2];
                Assert.Equal(honey.Pos + new Vector2(40, 0), copy.Pos);
                // M sets the horizontal flip, and F then adds the vertical one.
                game.press(Keys.M);
                Assert.Equal(SpriteEffects.FlipHorizontally, copy.SpriteEffects);
                game.press(Keys.F);
                Assert.Equal(SpriteEffects.FlipHorizontally | SpriteEffects.FlipVertically, copy.SpriteEffects);
                // End moves the selection to index 0 and Home moves it to the last index.
                game.press(Keys.End);
                Assert.Same(copy, list(doodle.getElems())[0]);
                game.press(Keys.Home);
                Assert.Same(copy, list(doodle.getElems())[2]);
                game.press(Keys.Delete);
                // Delete asks first, and no keeps all three elements.
                clickButton(game, R.reallyDeleteSelectedElements_msg_no);
                game.waitFor(() => idle(game), 5, "the studio");
                Assert.Equal(3, doodle.getTotalElemCount());
                // The side delete button asks the same question; after yes only the copy is gone
                // and the order is kept.
                clickSideButton(game, DELETE);
                clickButton(game, R.reallyDeleteSelectedElements_msg_yes);
                game.waitFor(() => idle(game), 5, "the studio");
                Assert.Equal(new DoodleElemBase[] { line, honey }, list(doodle.getElems()).ToArray());
            }
        }

        private static void openProperties(GameDriver game)
        {
            clickSideButton(game, PROPERTIES);
            // The dialog counts as ready once its OK button exists.
            game.waitFor(() => game.mGame.Dialogs.getCurrent() is PropertiesDialog && game.findButton(R.msg_ok) != null, 5, "the properties");
        }

        // Picks the background through the properties' background field, its dialog and the file dialog.
        private static void pickBackground(GameDriver game, string file)
        {
            // The last of the private mBackgrounds fields is the one clicked to pick a file.
            ButtonBackground[] fields = (ButtonBackground[])field(game.mGame.Dialogs.getCurrent(), typeof(PropertiesDialog), "mBackgrounds");
            Rectangle background = fields[fields.Length - 1].Destination;
            // The file's folder is remembered so the file dialog lists the file as a button.
            game.mGame.LocalSaveData.LastDoodleBackgroundPath = Path.GetDirectoryName(file);
            game.click(background.Center.X, background.Center.Y);
            clickButton(game, R.doodleBackgroundDialog_msg_loadFile);
            clickButton(game, Path.GetFileName(file));
            // The properties dialog is back once its OK button exists, and its last private text
            // shows the file name.
            game.waitFor(() => game.findButton(R.msg_ok) != null, 5, "the properties");
            TextElem[] texts = (TextElem[])field(game.mGame.Dialogs.getCurrent(), typeof(PropertiesDialog), "mTextElems");
            Assert.Equal(Path.GetFileName(file), texts[texts.Length - 1].Text);
        }

        private static string image(GameDriver game, string name, ImageFormat format)
        {
            string file = Path.Combine(game.mHome, name);
            // A 64×36 all-red bitmap, saved in the given format.
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(64, 36))
            {
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap))
                {
                    g.Clear(System.Drawing.Color.Red);
                }
                bitmap.Save(file, format);
            }
            return file;
        }

        [Fact]
        public void propertiesSetNameCountsInkAndABackgroundImage()
        {
            using (GameDriver game = start(8))
            {
                UserDoodle doodle = newDoodle(game);
                string png = image(game, "red.png", ImageFormat.Png);
                openProperties(game);
                // Twenty backspaces clear the name field before the new name is typed.
                type(game, new string('\b', 20) + "Lice Ladder");
                // Two tabs reach the winning count. "\bx12" is typed there, and the description
                // read back shows 12, so the x does not end up in the count.
                game.press(Keys.Tab);
                game.press(Keys.Tab);
                type(game, "\bx12");
                game.press(Keys.Tab);
                // One more tab reaches the ink limit, which becomes 750.
                type(game, "\b750");
                pickBackground(game, png);
                // The assertions after each OK show which way each of these two buttons sets
                // BackgroundIsDecorationOnly.
                clickButton(game, R.doodlePropertiesDialog_msg_autoDetectInkInBackground);
                clickButton(game, R.msg_ok);
                game.waitFor(() => idle(game), 5, "the studio");
                game.step(10);
                Assert.Equal("Lice Ladder win 12 ink 750:", describe(doodle));
                Assert.Equal(png, doodle.BackgroundImageName);
                Assert.True(doodle.BackgroundIsDecorationOnly);
                save(game);
                Color[] thumbnail = new Color[320 * 180];
                using (FileStream sav = File.OpenRead(savFile(game, doodle.Guid)))
                {
                    // The thumbnail is the first thing TypedReader reads after the header.
                    new TypedReader(sav).readColors(thumbnail);
                }
                // Index 90 * 320 + 160 is the thumbnail's centre, and it shows the red background.
                Assert.Equal(Color.Red, thumbnail[90 * 320 + 160]);
                string jpg = image(game, "red.jpg", ImageFormat.Jpeg);
                openProperties(game);
                pickBackground(game, jpg);
                clickButton(game, R.doodlePropertiesDialog_msg_decorativeBackground);
                clickButton(game, R.msg_ok);
                game.waitFor(() => idle(game), 5, "the studio");
                game.step(10);
                Assert.Equal(jpg, doodle.BackgroundImageName);
                Assert.False(doodle.BackgroundIsDecorationOnly);
            }
        }

        [Fact]
        public void aFileThatIsNoImageIsDroppedWithAWarning()
        {
            using (GameDriver game = start(4))
            {
                UserDoodle doodle = newDoodle(game);
                string bad = Path.Combine(game.mHome, "bad.png");
                // A text file named like a png fails to load after OK: a warning shows and no
                // background name is kept.
                File.WriteAllText(bad, "not an image");
                openProperties(game);
                pickBackground(game, bad);
                clickButton(game, R.msg_ok);
                game.waitFor(() => game.mGame.Dialogs.getCurrent() is LiceGameConfirmDialog, 5, "the warning");
                Assert.Null(doodle.BackgroundImageName);
            }
        }

        [Fact]
        public void playWarnsWithoutHoneyOrWithTooFewBugs()
        {
            using (GameDriver game = start(4))
            {
                UserDoodle doodle = newDoodle(game);
                clickSideButton(game, PLAY);
                // With no honey, play brings up a warning with OK.
                game.waitFor(() => game.findButton(R.msg_ok) != null, 5, "the no-honey warning");
                clickButton(game, R.msg_ok);
                game.waitFor(() => idle(game), 5, "the studio");
                addFromPalette(game, 0, false, honeyPot());
                clickSideButton(game, PLAY);
                // With honey but no bugs against a winning count of 1, a confirm dialog warns
                // again, and the studio stays in CREATE.
                game.waitFor(() => game.findButton(R.msg_ok) != null, 5, "the too-few-bugs warning");
                Assert.IsType<LiceGameConfirmDialog>(game.mGame.Dialogs.getCurrent());
                clickButton(game, R.msg_ok);
                game.waitFor(() => idle(game), 5, "the studio");
                Assert.Equal(Phase.CREATE, game.mGame.Phase);
                Assert.True(game.mGame.Studio.Visible);
            }
        }

        [Fact]
        public void saveWritesTheDoodleFileWithItsThumbnail()
        {
            using (GameDriver game = start(4))
            {
                UserDoodle doodle = makeDoodle(game, 300, 400);
                // makeDoodle alone writes no file; the save clears the change watcher.
                Assert.False(File.Exists(savFile(game, doodle.Guid)));
                save(game);
                Assert.False(UserDoodle.sChangeWatcher.DoodleChanged);
                Color[] thumbnail = new Color[320 * 180];
                using (FileStream sav = File.OpenRead(savFile(game, doodle.Guid)))
                {
                    TypedReader reader = new TypedReader(sav);
                    // The file starts with the version, then the thumbnail, then the doodle's
                    // name.
                    Assert.Equal(UserDoodle.DATA_VERSION, reader.Version);
                    reader.readColors(thumbnail);
                    Assert.Equal(doodle.DoodleName, reader.readString());
                }
                // Without a background image, the thumbnail centre is white.
                Assert.Equal(Color.White, thumbnail[90 * 320 + 160]);
                Assert.NotNull(game.mGame.DoodleTOC.getEntry(doodle.Guid));
            }
        }

        [Fact]
        public void testPlayFromTheStudioAndBack()
        {
            using (GameDriver game = start(4))
            {
                UserDoodle doodle = makeDoodle(game, 300, 400, 340, 400);
                clickSideButton(game, PLAY);
                game.waitFor(() => game.mGame.Doodle.Visible && game.mGame.Doodle.CurrentState == talvidor.Doodle.State.SHOWING_START_MESSAGE, 10, "the test play");
                // A test play keeps the CREATE phase and plays the studio's own doodle object.
                Assert.Equal(Phase.CREATE, game.mGame.Phase);
                Assert.Same(doodle, game.mGame.Doodle.UserDoodle);
                game.waitFor(() => { game.press(Keys.Enter); return game.mGame.Doodle.CurrentState == talvidor.Doodle.State.PLAY; }, 10, "the play");
                game.step(120);
                // Both bugs are still there after 120 frames of play.
                Assert.Equal(2, game.mGame.Doodle.RemainingLiceCount);
                game.press(Keys.Escape);
                // The pause menu's back-to-studio choice and its confirmation return to the same
                // doodle, with the play view hidden.
                clickButton(game, R.pauseDialog_msg_backToStudio);
                clickButton(game, R.backToStudio_msg_yes);
                game.waitFor(() => game.mGame.Studio.Visible && idle(game), 10, "the studio");
                Assert.False(game.mGame.Doodle.Visible);
                Assert.Same(doodle, game.mGame.Studio.Doodle);
            }
        }

        [Fact]
        public void helpShowsItsPagesAndCloses()
        {
            using (GameDriver game = start(4))
            {
                newDoodle(game);
                clickSideButton(game, HELP);
                HelpDialog help = null;
                game.waitFor(() => (help = game.mGame.Dialogs.getCurrent() as HelpDialog) != null, 5, "the help");
                for (int page = 1; page <= 4; page++)
                {
                    clickButton(game, R.msg_next);
                    // Each next click advances one page and the fourth wraps: after clicks 1 to 4
                    // the page is 2, 3, 4 and then 1, which page % 4 + 1 gives.
                    game.waitFor(() => (int)field(help, typeof(HelpDialog), "mCurrentPageIndex") == page % 4 + 1, 5, "help page " + page);
                }
                clickButton(game, R.msg_close);
                game.waitFor(() => idle(game), 5, "the studio");
                clickSideButton(game, HELP);
                game.waitFor(() => game.findButton(R.msg_close) != null, 5, "the help");
                // Escape closes the help just as the close button does.
                game.press(Keys.Escape);
                game.waitFor(() => idle(game), 5, "the studio");
            }
        }

        [Fact]
        public void exitStudioOffersSaveExitWithoutSavingAndReturn()
        {
            using (GameDriver game = start(4))
            {
                UserDoodle doodle = makeDoodle(game, 300, 400);
                // Return keeps the studio open in CREATE.
                exitStudio(game, R.exitStudioDialog_msg_returnToStudio);
                game.waitFor(() => idle(game), 5, "the studio");
                Assert.Equal(Phase.CREATE, game.mGame.Phase);
                // Exiting without saving writes no file.
                exitStudio(game, R.exitStudioDialog_msg_exitWithoutSaving);
                waitForBrowser(game);
                Assert.False(File.Exists(savFile(game, doodle.Guid)));
                clickButton(game, R.msg_close);
                doodle = makeDoodle(game, 300, 400);
                game.moveMouse(640, 360);
                // Escape in the studio brings up the same exit choices as the exit button.
                game.press(Keys.Escape);
                clickButton(game, R.exitStudioDialog_msg_saveAndExit);
                waitForBrowser(game);
                Assert.True(File.Exists(savFile(game, doodle.Guid)));
                clickButton(game, R.doodleBrowser_msg_edit);
                game.waitFor(() => game.mGame.Phase == Phase.CREATE && idle(game), 10, "the studio");
                // The doodle is unchanged after edit, so exit asks nothing and the browser shows
                // in the level select.
                exitStudio(game, null);
                waitForBrowser(game);
                Assert.Equal(Phase.LEVEL_SELECT, game.mGame.Phase);
            }
        }

        [Fact]
        public void arrowMovesTheToolbarBetweenTopAndBottom()
        {
            using (GameDriver game = start(4))
            {
                newDoodle(game);
                Assert.Equal(0, sideButton(game, HELP).Y);
                clickSideButton(game, ARROW);
                // The arrow moves the toolbar from Y 0 to 720 - 54 = 666. The help button still
                // works there, and a second click moves the toolbar back.
                Assert.Equal(720 - 54, sideButton(game, HELP).Y);
                clickSideButton(game, HELP);
                game.waitFor(() => game.findButton(R.msg_close) != null, 5, "the help");
                clickButton(game, R.msg_close);
                game.waitFor(() => idle(game), 5, "the studio");
                clickSideButton(game, ARROW);
                Assert.Equal(0, sideButton(game, HELP).Y);
            }
        }
    }
}
