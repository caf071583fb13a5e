// Stand-in for the Google Play Games plug-in: PlayGamesPlatform (GooglePlayGames), the Social platform on Android, answering as a device without the service.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	/// <summary>
	/// Activate makes this the Social platform. Nobody can sign in: the local user stays
	/// unauthenticated, every report answers false and no UI is shown.
	/// </summary>
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform s_instance;

		public static bool DebugLogEnabled { get; set; }

		public static void Activate()
		{
			if (s_instance == null) s_instance = new PlayGamesPlatform();
			Social.Active = s_instance;
		}

		readonly LocalUser m_localUser = new LocalUser();

		public ILocalUser localUser { get { return m_localUser; } }

		public void SignOut() { }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Log("report progress " + achievementID + ": not signed in");
			if (callback != null) callback(false);
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			Log("increment " + achievementID + ": not signed in");
			if (callback != null) callback(false);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Log("report score " + board + ": not signed in");
			if (callback != null) callback(false);
		}

		public void ShowAchievementsUI()
		{
			Log("achievements UI: not signed in");
		}

		public void ShowLeaderboardUI()
		{
			Log("leaderboard UI: not signed in");
		}

		public void ShowLeaderboardUI(string leaderboardId)
		{
			Log("leaderboard UI " + leaderboardId + ": not signed in");
		}

		static void Log(string message)
		{
			if (DebugLogEnabled) Debug.Log("PlayGamesPlatform: " + message);
		}

		/// <summary>The player on this device: never authenticated.</summary>
		sealed class LocalUser : ILocalUser
		{
			public string userName { get { return string.Empty; } }
			public string id { get { return string.Empty; } }
			public bool isFriend { get { return false; } }
			public UserState state { get { return UserState.Offline; } }
			public bool authenticated { get { return false; } }
			public bool underage { get { return false; } }

			public void Authenticate(Action<bool> callback)
			{
				Log("sign-in: Google Play Games is not available on this device");
				if (callback != null) callback(false);
			}
		}
	}
}
