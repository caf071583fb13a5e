// Stand-in for the Unity engine (UnityEngine) for this project: Social and UnityEngine.SocialPlatforms (no platform to sign in to: every request answers false).
using System;

namespace UnityEngine.SocialPlatforms
{
	public enum TimeScope { Today = 0, Week = 1, AllTime = 2 }
	public enum UserScope { Global = 0, FriendsOnly = 1 }
	public enum UserState { Online = 0, OnlineAndAway = 1, OnlineAndBusy = 2, Offline = 3, Playing = 4 }

	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
		bool isFriend { get; }
		UserState state { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
		bool underage { get; }
	}

	/// <summary>The members Social forwards to.</summary>
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	/// <summary>The default platform: nobody can sign in, reports fail.</summary>
	internal sealed class LocalPlatform : ISocialPlatform
	{
		sealed class NoUser : ILocalUser
		{
			public string userName => "";
			public string id => "0";
			public bool isFriend => false;
			public UserState state => UserState.Offline;
			public bool authenticated => false;
			public bool underage => false;
			/// <summary>
			/// Sign-in always answers false here, unlike Unity's built-in local platform, which
			/// signs the local user in and answers true.
			/// </summary>
			public void Authenticate(Action<bool> callback)
			{
				Debug.Log("Social: no social platform to sign in to");
				callback?.Invoke(false);
			}
		}
		public ILocalUser localUser { get; } = new NoUser();
		public void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback?.Invoke(false); }
		public void ReportScore(long score, string board, Action<bool> callback) { callback?.Invoke(false); }
		public void ShowAchievementsUI() { }
		public void ShowLeaderboardUI() { }
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		static ISocialPlatform s_active;
		public static ISocialPlatform Active
		{
			get { return s_active ??= new LocalPlatform(); }
			set { s_active = value; }
		}
		public static ILocalUser localUser => Active.localUser;
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}
}
