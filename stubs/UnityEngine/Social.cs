// Stands in for Unity's Social API, Game Center and Unity Ads. Social: a player who is not signed in
// (Authenticate, ReportScore and ReportProgress answer false). Ads: supported, ready after Initialize, and Show
// reports Finished to the callback.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
	public interface ISocialPlatform
	{
		void ShowLeaderboardUI();
	}
	class SignedOutPlayer : ILocalUser, ISocialPlatform
	{
		public bool authenticated { get { return false; } }
		public void Authenticate(Action<bool> callback) { callback(false); }
		public void ShowLeaderboardUI() { }
	}
}
namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform
	{
		public static void ShowDefaultAchievementCompletionBanner(bool value) { }
	}
}
namespace UnityEngine
{
	public static class Social
	{
		static readonly SocialPlatforms.SignedOutPlayer s_player = new SocialPlatforms.SignedOutPlayer();
		/// <summary>Not Unity's API: the reports made, as "leaderboard=score" or "achievement=progress", for tests to read.</summary>
		public static readonly System.Collections.Generic.List<string> Reports = new System.Collections.Generic.List<string>();
		public static SocialPlatforms.ILocalUser localUser { get { return s_player; } }
		public static SocialPlatforms.ISocialPlatform Active { get { return s_player; } }
		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Reports.Add(board + "=" + score);
			callback(false);
		}
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Reports.Add(achievementID + "=" + progress);
			callback(false);
		}
	}
}
namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }
	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}
	public static class Advertisement
	{
		public static bool isSupported { get { return true; } }
		public static bool isInitialized { get; private set; }
		public static void Initialize(string gameId, bool testMode) { isInitialized = true; }
		public static bool IsReady() { return isInitialized; }
		public static bool IsReady(string placementId) { return isInitialized; }
		public static void Show(string placementId, ShowOptions options)
		{
			if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
		}
	}
}
