/*
 * Passes a finished doodle's time to SteamLeaderboardData and always reports that a leaderboard is
 * used.
 */
using System;
using GameLib;
using talvidor.UI;

namespace talvidor.TopScore
{
	public class SteamScoreUploader : DoodleCompleteMessage.IScoreUploader
	{
		public bool isUsingLeaderboard () { return true; }

		public void upload (int doodleIndex, TimeSpan time)
		{
			SteamLeaderboardData.uploadScore (doodleIndex, time);
		}
	}
}
