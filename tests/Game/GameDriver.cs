// Test helper: starts a real LiceGame as Program.Main does (Steam stand-in, windowed) in a temporary HOME and
// steps it frame by frame through the XNA stand-in's internal hook, feeding keys and mouse clicks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GameLib.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using talvidor;
using talvidor.Properties;
using talvidor.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.Game
{
    public class GameDriver : IDisposable
    {
        /// <summary>
        /// One frame at 60 frames a second: 10,000,000 / 60 = 166,666 ticks, about 16.67 ms.
        /// Integer division drops the fraction, so 60 frames come to slightly under one second.
        /// </summary>
        private static readonly TimeSpan FRAME = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        public readonly string mHome;
        public LiceGame mGame;
        private MouseState mMouse;

        public GameDriver() : this(newHome())
        {
        }

        // A second driver on the same home is a restart of the game with the files the first one saved.
        public GameDriver(string home)
        {
            mHome = home;
            // Both variables are set before any Steam or game set-up below runs, so all of it sees
            // this home. The save folder lies under HOME.
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("STEAM_STANDIN_DIR", Path.Combine(home, "steam"));
            Program.sFullScreen = false;
            // The test expects no restart request and a successful init. The achievement and
            // leaderboard set-up runs only after both.
            Assert.False(Program.steam_restartAppIfNecessary(0));
            Assert.True(Program.steam_init());
            Program.ach_init();
            Program.lead_init();
            // Must run before new LiceGame, or lice recycled by an earlier driver's game would
            // still sit in the statics.
            forgetRecycledLice();
            mGame = new LiceGame();
            mMouse = new MouseState(640, 360, 0, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
            Mouse.sState = mMouse;
            step(1);
            mGame.IsActive = true;
        }

        public static string newHome()
        {
            // The GUID in "N" format (32 hex digits) keeps the homes of different drivers apart,
            // so no two runs share save files.
            string home = Path.Combine(Path.GetTempPath(), "ydab-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            return home;
        }

        public string SaveFolder
        {
            // Lies under the temporary HOME. Tests look for local.sav, lang.sav and the doodle
            // files here.
            get { return Path.Combine(mHome, "Saved Games", "Your Doodles Are Bugged"); }
        }

        public void step(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                mGame.RunFrame(FRAME);
                System.Threading.Thread.Sleep(2);   // the game loads on a thread in real time
            }
        }

        // Steps until the condition holds; fails after the given number of game seconds.
        public void waitFor(Func<bool> condition, float seconds, string what)
        {
            // Tries the condition up to seconds * 60 times, one frame apart. For example, 5
            // seconds gives 300 tries. The check after the loop gives the failure message.
            for (int i = 0; i < seconds * 60; i++)
            {
                if (condition())
                {
                    return;
                }
                step(1);
            }
            Assert.True(condition(), "timed out waiting for " + what);
        }

        public void press(Keys key)
        {
            // The key is down for one frame and up for the next, so the game sees the press and
            // the release in separate frames.
            Keyboard.setKey(key, true);
            step(1);
            Keyboard.setKey(key, false);
            step(1);
        }

        public void moveMouse(int x, int y)
        {
            // Moving keeps the left and right buttons as they are. The middle and X buttons are
            // always released.
            mMouse = new MouseState(x, y, mMouse.ScrollWheelValue, mMouse.LeftButton, ButtonState.Released, mMouse.RightButton, ButtonState.Released, ButtonState.Released);
            Mouse.sState = mMouse;
            step(1);
        }

        public void setButtons(ButtonState left, ButtonState right)
        {
            mMouse = new MouseState(mMouse.X, mMouse.Y, mMouse.ScrollWheelValue, left, ButtonState.Released, right, ButtonState.Released, ButtonState.Released);
            Mouse.sState = mMouse;
            step(1);
        }

        public void click(int x, int y)
        {
            // The move, the press and the release each fall in their own frame, so the button goes
            // down only once the mouse is over the target.
            moveMouse(x, y);
            setButtons(ButtonState.Pressed, ButtonState.Released);
            setButtons(ButtonState.Released, ButtonState.Released);
        }

        // A home whose saved game has doodles 1..count complete, saved by the game itself after a first run (without the
        // sample doodles that run copied).
        public static string homeWithDoodlesComplete(int count)
        {
            // The driver is disposed before its home is returned. Its queued saves are then
            // written and its threads ended, so a new driver on that home restarts from them.
            using (GameDriver game = new GameDriver())
            {
                game.startFirstDoodle();
                for (int i = 1; i <= count; i++)
                {
                    game.mGame.SaveGame.setLevelComplete(i);
                }
                // Queues the saved game for writing. Dispose waits until the worker is no longer
                // saving.
                game.mGame.SaveWorker.addSaveClient(game.mGame.SaveGame);
                foreach (string sample in Directory.GetFiles(game.SaveFolder, "UserDoodle_*.sav"))
                {
                    File.Delete(sample);
                }
                return game.mHome;
            }
        }

        // From the start screen of a player with progress to the level-select map.
        public void toLevelSelect()
        {
            // Enter is pressed on every try, so presses the start screen was not yet ready for are
            // repeated.
            waitFor(() => { press(Keys.Enter); return mGame.Phase == Phase.LEVEL_SELECT; }, 60, "the level select");
        }

        // From the start screen of a first run to doodle 1 being played.
        public void startFirstDoodle()
        {
            waitFor(() =>
            {
                press(Keys.Enter);
                // On a first run the language dialog shows after Enter. English is picked, then
                // the mouse goes back to 640,360.
                if (mGame.Language == Language.NONE && startLanguageDialog() != null)
                {
                    clickButton(startLanguageDialog(), Resources.languageDialog_msg_english);
                    moveMouse(640, 360);
                }
                return mGame.Phase == Phase.PLAY && mGame.Doodle.CurrentState == Doodle.State.PLAY;
            }, 60, "doodle 1 in play");
        }

        // Ends the game's threads (the doodle loader, then the save worker after the queued saves) as its exit does.
        public void Dispose()
        {
            // The 60 frames after exitGame let the game run its exit. A save may still be in
            // progress afterwards, so the loop waits for it before the game is disposed.
            mGame.exitGame();
            step(60);
            while (mGame.SaveWorker.isSavingActive())
            {
                System.Threading.Thread.Sleep(10);
            }
            mGame.Dispose();
            Program.steam_shutdown();
            Program.ach_cleanup();
            Program.lead_cleanup();
        }

        // The language dialog of the start screen, shown while no language is saved (null until shown).
        public Dialog2DBase startLanguageDialog()
        {
            // Reads the private mDialog field of the init component by reflection, so renaming
            // that field breaks this helper.
            return (Dialog2DBase)typeof(LiceGameInitComponent).GetField("mDialog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mGame.GameInitComponent);
        }

        // Clicks the dialog's button that shows the given text.
        public void clickButton(Dialog2DBase dialog, string text)
        {
            ClickableTextElem button = findButton(dialog, text);
            Assert.True(button != null, "no button " + text);
            click((int)button.Pos.X, (int)button.Pos.Y);
        }

        // The current dialog's enabled button that shows the given text, once the dialog takes clicks; else null.
        public ClickableTextElem findButton(string text)
        {
            Dialog2DBase dialog = mGame.Dialogs.getCurrent() as Dialog2DBase;
            // While the private mAllowClicks is false the dialog takes no clicks, so no button is
            // reported yet.
            if (dialog == null || !(bool)typeof(ClickableElemManager).GetField("mAllowClicks", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(clickableElems(dialog)))
            {
                return null;
            }
            ClickableTextElem button = findButton(dialog, text);
            return button != null && button.Enabled ? button : null;
        }

        // Waits until the current dialog takes clicks on the button that shows the given text, then clicks it.
        public void clickButton(string text)
        {
            ClickableTextElem button = null;
            // The condition stores the button it found, so the click goes to the button from the
            // successful try.
            waitFor(() => (button = findButton(text)) != null, 5, "the button " + text);
            click((int)button.Pos.X, (int)button.Pos.Y);
        }

        private static ClickableTextElem findButton(Dialog2DBase dialog, string text)
        {
            // Only ClickableTextElem entries are compared. The first one whose text is equal wins.
            for (IEnumerator<IClickableElem> e = clickableElems(dialog).getElems(); e.MoveNext(); )
            {
                ClickableTextElem button = e.Current as ClickableTextElem;
                if (button != null && button.Text == text)
                {
                    return button;
                }
            }
            return null;
        }

        private static ClickableElemManager clickableElems(Dialog2DBase dialog)
        {
            return (ClickableElemManager)typeof(Dialog2DBase).GetField("mClickableElems", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
        }

        // Louse recycles its lice in statics, bound to the game that made them: a restarted game starts without any.
        private static void forgetRecycledLice()
        {
            // Clears the lists the static fields hold, so the fields keep the same list objects.
            foreach (string name in new string[] { "sActiveLice", "sInactiveLice" })
            {
                ((System.Collections.IList)typeof(Louse).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            }
        }
    }
}
