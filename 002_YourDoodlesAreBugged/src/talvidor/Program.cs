/*
 * Main reads the command-line switches into static flags, removes leftover installer files from
 * the title folder, then starts the game through Steam. It first asks steam_restartAppIfNecessary
 * whether to relaunch. When that returns true, Main does nothing further and exits. Otherwise it
 * calls steam_init, and only if that succeeds does it call ach_init and lead_init and run
 * LiceGame. Because the shutdown calls sit in a finally block guarded by the same success flag,
 * they run even if the game throws, but never after a failed init.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using GameLib.IO;
using System.Timers;
using GameLib;


namespace talvidor
{
    static class Program
    {
        private const UInt32 STEAM_APP_ID = 0u;

        /// <summary>
        /// Defaults to true and only the -window switch clears it, so full screen is used unless
        /// that switch is given.
        /// </summary>
        public static bool sFullScreen = true;
        /// <summary>
        /// Set by -resetsampledoodles. DoodleTOC reads it to copy the sample doodles again even
        /// when the save data says they were already copied.
        /// </summary>
        public static bool sResetSampleDoodles;
        [DllImport("SteamWrapper")]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool steam_restartAppIfNecessary(UInt32 appID);
        [DllImport("SteamWrapper")]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool steam_init();
        [DllImport("SteamWrapper")]
        public static extern void steam_shutdown();
        [DllImport("SteamWrapper")]
        public static extern void ach_init();
        [DllImport("SteamWrapper")]
        public static extern void ach_cleanup();
        [DllImport("SteamWrapper")]
        public static extern void lead_init();
        [DllImport("SteamWrapper")]
        public static extern void lead_cleanup();

        [STAThread]
        static void Main(string[] args)
        {
            if (args != null)
            {
                foreach (String arg in args)
                {
                    // Arguments are matched exactly and case-sensitively. Unknown arguments are
                    // ignored, and repeated ones have no further effect.
                    if (arg == "-window")
                    {
                        sFullScreen = false;
                    }
                    else if (arg == "-resetsampledoodles")
                    {
                        sResetSampleDoodles = true;
                    }
                }
            }

            // Any failure while deleting, such as missing permissions, is swallowed so that
            // startup continues.
            try
            {
                File.Delete(Path.Combine(Microsoft.Xna.Framework.Storage.StorageContainer.TitleLocation, "dotnetfx.cmd"));
                File.Delete(Path.Combine(Microsoft.Xna.Framework.Storage.StorageContainer.TitleLocation, "dotnetfx.exe"));
                File.Delete(Path.Combine(Microsoft.Xna.Framework.Storage.StorageContainer.TitleLocation, "xnafx31_redist.msi"));
            }
            catch
            {
            }

            if (!steam_restartAppIfNecessary(STEAM_APP_ID))
            {
                bool steamInitSucceeded = false;
                try
                {
                    steamInitSucceeded = steam_init();
                    if (steamInitSucceeded)
                    {
                        ach_init();
                        lead_init();
                        Util.runGame<LiceGame>("Fonts/DoodleFont", 0.5f, true);
                    }
                }
                finally
                {
                    // Cleanup is skipped when steam_init failed or threw, so ach_cleanup and
                    // lead_cleanup only follow a successful ach_init and lead_init.
                    if (steamInitSucceeded)
                    {
                        steam_shutdown();
                        ach_cleanup();
                        lead_cleanup();
                    }
                }
            }
        }
    }
}
