/*
 * Feeds the leaderboard dialog from the native SteamWrapper library. Each doodle has its own
 * board, named "Doodle " plus its index. Selecting a board is native state that later calls act
 * on, so getListSize has to run before getPlayerPosInList and loadNextPage for the same index.
 * Global pages are loaded by rank range; the friends list is loaded whole and sliced into pages
 * here. Native names arrive as UTF-8 bytes and are decoded into strings.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Xna.Framework.Graphics;
using GameLib;
using GameLib.SafeAsset;
using talvidor.UI;

namespace talvidor.TopScore
{
    public class SteamLeaderboardData : LeaderboardDialog.IDataProducer
    {
        private LiceGame mMyGame;

        private string mPlayerName;
        public string PlayerName
        {
            get { return mPlayerName; }
        }

        public SteamLeaderboardData(LiceGame myGame)
        {
            mMyGame = myGame;
            // The local player's name is read once here; loadNextPage compares leaderboard names
            // against it to find the player's own row.
            mPlayerName = getPlayerName();
        }

        public bool isUsingLeaderboard()
        {
            return true;
        }

        /// <summary>
        /// The name functions fill the given buffer and return the number of bytes written, which
        /// is then used as the decode length.
        /// </summary>
        [DllImport("SteamWrapper")]
        public static extern int steam_getPlayerName(byte[] buffer, int bufferSize);

        [DllImport("SteamWrapper")]
        public static extern void lead_selectLeaderboard([MarshalAs(UnmanagedType.LPStr)] String leaderboardName);
        [DllImport("SteamWrapper")]
        public static extern void lead_uploadScore(int score);
        [DllImport("SteamWrapper")]
        public static extern int lead_getListSize();
        [DllImport("SteamWrapper")]
        public static extern int lead_getRankOfPlayer();

        [DllImport("SteamWrapper")]
        public static extern void lead_loadGlobalPage(int from, int to);
        [DllImport("SteamWrapper")]
        public static extern void lead_loadFriendsPage();
        [DllImport("SteamWrapper")]
        public static extern int lead_getPageSize();
        [DllImport("SteamWrapper")]
        public static extern int lead_findPlayerIndexInPage();
        [DllImport("SteamWrapper")]
        public static extern int lead_getRank(int indexOnPage);
        [DllImport("SteamWrapper")]
        public static extern int lead_getScore(int indexOnPage);
        [DllImport("SteamWrapper")]
        public static extern int lead_getName(int indexOnPage, byte[] buffer, int bufferSize);

        /// <summary>
        /// Selects the board. For the global view it returns the total number of entries. For
        /// friends it loads the friends page and returns that page's size.
        /// </summary>
        public int getListSize(int index, LeaderboardDialog.Type type)
        {
            lead_selectLeaderboard("Doodle " + index);
            if(type == LeaderboardDialog.Type.GLOBAL)
                return lead_getListSize();
            lead_loadFriendsPage();
            return lead_getPageSize();
        }

        /// <summary>
        /// The global view returns the player's rank directly. The friends view turns the
        /// zero-based page index into a one-based position and passes -1 through when the player is
        /// not on the page.
        /// </summary>
        public int getPlayerPosInList(int index, LeaderboardDialog.Type type)
        {
            if (type == LeaderboardDialog.Type.GLOBAL)
                return lead_getRankOfPlayer();

            int i = lead_findPlayerIndexInPage();
            if (i == -1)
                return -1;
            return i + 1;
        }

        /// <summary>
        /// Builds three newline-joined column strings (rank, name, time) for one page; firstOnPage
        /// is one-based. The out strings stay empty unless the local player's name appears on the
        /// page.
        /// </summary>
        public LeaderboardDialog.Representation loadNextPage(out String nextPlayerRankInList, out String nextPlayerTimeInList,
            int firstOnPage, int index, bool newList, LeaderboardDialog.Type type)
        {
            nextPlayerRankInList = "";
            nextPlayerTimeInList = "";
            LeaderboardDialog.Representation result = new LeaderboardDialog.Representation();

            int i,
                n;

            if (type == LeaderboardDialog.Type.GLOBAL)
            {
                // Loads the ranks firstOnPage through firstOnPage + PAGE_SIZE - 1. Entries on the
                // loaded page are read from index 0.
                lead_loadGlobalPage(firstOnPage, firstOnPage + LeaderboardDialog.PAGE_SIZE - 1);
                i = 0;
                n = lead_getPageSize();
            }
            else
            {
                // Reloads the friends page unless the list is new, in which case getListSize has
                // just loaded it.
                if (!newList)
                    lead_loadFriendsPage();
                // Slices the page here. For example, with 14 friends and firstOnPage 11, i is 10
                // and n is at most 4.
                i = firstOnPage - 1;
                n = Math.Min(LeaderboardDialog.PAGE_SIZE, lead_getPageSize() - i);
            }

            int actuallyFilled = 0;
            for (int j = i; j < i + n; j++)
            {
                String playerName = getNameOnLeaderboard(j);
                int rank = lead_getRank(j);
                // Scores are milliseconds, clamped to between 5 seconds and 24 hours. Hours appear
                // only when nonzero: 3,725,000 ms gives "01:02:05" and 65,000 ms gives "01:05".
                TimeSpan time = TimeSpan.FromMilliseconds(Util.clamp(lead_getScore(j), (int)(5 * 1000f), (int)(24f * 60f * 60f * 1000f)));
                String timeString = (time.Hours > 0) ? time.Hours.ToString("D2") + ":" : "";
                timeString += time.Minutes.ToString("D2") + ":" + time.Seconds.ToString("D2");

                // A newline goes before each row except the first, so the columns have no trailing
                // newline.
                if (actuallyFilled > 0)
                {
                    result.mPlayerNameColumn += "\n";
                    result.mRankColumn += "\n";
                    result.mTimeColumn += "\n";
                }
                result.mPlayerNameColumn += playerName;
                result.mRankColumn += rank;
                result.mTimeColumn += timeString;
                actuallyFilled++;

                if (playerName == mPlayerName)
                {
                    nextPlayerRankInList = rank.ToString();
                    nextPlayerTimeInList = timeString;
                }
            }
            // Pads short pages with single-space rows, so the columns fill up to PAGE_SIZE lines.
            for (; actuallyFilled < LeaderboardDialog.PAGE_SIZE; actuallyFilled++)
            {
                if (actuallyFilled > 0)
                {
                    result.mRankColumn += "\n";
                    result.mPlayerNameColumn += "\n";
                    result.mTimeColumn += "\n";
                }
                result.mRankColumn += " ";
                result.mPlayerNameColumn += " ";
                result.mTimeColumn += " ";
            }

            return result;
        }

        /// <summary>
        /// Selects the doodle's board and uploads the time as whole milliseconds, dropping any
        /// fraction.
        /// </summary>
        public static void uploadScore(int doodleIndex, TimeSpan time)
        {
            lead_selectLeaderboard("Doodle " + doodleIndex);
            lead_uploadScore((int)time.TotalMilliseconds);
        }

        public static String getPlayerName()
        {
            // Names are read into a 256-byte buffer, and only the returned byte count is decoded.
            byte[] buffer = new byte[256];
            int nameLength = steam_getPlayerName(buffer, buffer.Length);
            return Encoding.UTF8.GetString(buffer, 0, nameLength);
        }

        public static String getNameOnLeaderboard(int indexOnPage)
        {
            byte[] buffer = new byte[256];
            int nameLength = lead_getName(indexOnPage, buffer, buffer.Length);
            return Encoding.UTF8.GetString(buffer, 0, nameLength);
        }
    }
}
