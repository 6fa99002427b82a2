// Stand-in for Unity's Social API (UnityEngine.dll, UnityEngine.SocialPlatforms): a local user that is never authenticated; the calls answer failure.
using System;
namespace UnityEngine.SocialPlatforms {
	public enum UserState { Online, OnlineAndAway, OnlineAndBusy, Offline, Playing }
	public struct Range { public int from, count; public Range(int fromValue, int valueCount) { from = fromValue; count = valueCount; } }
	public interface IUserProfile { string userName { get; } string id { get; } bool isFriend { get; } UserState state { get; } Texture2D image { get; } }
	public interface ILocalUser : IUserProfile { void Authenticate(Action<bool> callback); void LoadFriends(Action<bool> callback); IUserProfile[] friends { get; } bool authenticated { get; } bool underage { get; } }
	public interface IAchievement { void ReportProgress(Action<bool> callback); string id { get; set; } double percentCompleted { get; set; } bool completed { get; } bool hidden { get; } DateTime lastReportedDate { get; } }
	public interface IScore { void ReportScore(Action<bool> callback); string leaderboardID { get; set; } long value { get; set; } DateTime date { get; } string formattedValue { get; } string userID { get; } int rank { get; } }
	public interface ISocialPlatform {
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
		void LoadScores(string leaderboardID, Action<IScore[]> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}
	public class LocalUser : ILocalUser {
		public string userName => "";
		public string id => "0";
		public bool isFriend => false;
		public UserState state => UserState.Offline;
		public Texture2D image => null;
		public IUserProfile[] friends => new IUserProfile[0];
		public bool authenticated => false;
		public bool underage => false;
		/// <summary>
		/// Authenticate always answers false, and the user never becomes authenticated. Unity's
		/// Local platform instead marks its local user authenticated and answers true.
		/// </summary>
		public void Authenticate(Action<bool> callback) { Debug.Log("Social: no game service on this device"); callback?.Invoke(false); }
		public void LoadFriends(Action<bool> callback) => callback?.Invoke(false);
	}
	public class Local : ISocialPlatform {
		readonly LocalUser user = new LocalUser();
		public ILocalUser localUser => user;
		/// <summary>
		/// Reports here are dropped and answer false, and the Load calls give empty arrays. Unity's
		/// Local platform keeps reported progress and scores in memory and answers true.
		/// </summary>
		public void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback?.Invoke(false);
		public void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(false);
		public void LoadAchievements(Action<IAchievement[]> callback) => callback?.Invoke(new IAchievement[0]);
		public void LoadScores(string leaderboardID, Action<IScore[]> callback) => callback?.Invoke(new IScore[0]);
		public void ShowAchievementsUI() => Debug.Log("Social: ShowAchievementsUI: no game service");
		public void ShowLeaderboardUI() => Debug.Log("Social: ShowLeaderboardUI: no game service");
	}
}
namespace UnityEngine {
	using UnityEngine.SocialPlatforms;
	public static class Social {
		public static ISocialPlatform Active { get; set; } = new Local();
		public static ILocalUser localUser => Active.localUser;
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
		public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
		public static void LoadAchievements(Action<IAchievement[]> callback) => Active.LoadAchievements(callback);
		public static void LoadScores(string leaderboardID, Action<IScore[]> callback) => Active.LoadScores(leaderboardID, callback);
		public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
		public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
	}
}
namespace UnityEngine.SceneManagement {
	public struct Scene { public string name; }
	public static class SceneManager {
		public static void LoadScene(string sceneName) => Application.LoadLevel(sceneName);
		public static void LoadScene(int sceneBuildIndex) => Application.LoadLevel(sceneBuildIndex);
	}
}
