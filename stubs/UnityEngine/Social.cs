// Stands in for the Unity engine (UnityEngine.Social, UnityEngine.SocialPlatforms): a machine with no game service,
// so no user is signed in, sign-in fails, and every query gives nothing.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	/// <summary>
	/// Every callback runs at once on the calling thread, and a null callback is skipped:
	/// Authenticate, ReportProgress and ReportScore pass false, LoadAchievements and LoadScores
	/// pass an empty array.
	/// </summary>
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
	}

	public interface IScore
	{
		string leaderboardID { get; set; }
		long value { get; set; }
	}

	sealed class NoLocalUser : ILocalUser
	{
		public string userName { get { return string.Empty; } }
		public string id { get { return string.Empty; } }
		public bool authenticated { get { return false; } }
		public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static readonly ILocalUser s_LocalUser = new NoLocalUser();

		public static ILocalUser localUser { get { return s_LocalUser; } }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
		public static void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }
		public static void LoadAchievements(Action<IAchievement[]> callback) { if (callback != null) callback(new IAchievement[0]); }
		public static void LoadScores(string leaderboardID, Action<IScore[]> callback) { if (callback != null) callback(new IScore[0]); }
		public static void ShowAchievementsUI() { }
		public static void ShowLeaderboardUI() { }
	}
}
