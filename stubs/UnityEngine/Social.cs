// Stand-in for UnityEngine (Unity 4.6): not the engine, a small replacement that lets the game run.
// Social: a local sign-in service that keeps reported progress and scores and prints what its UIs would list.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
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

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	public class Local : ISocialPlatform
	{
		class User : ILocalUser
		{
			public string userName { get { return "Player"; } }
			public string id { get { return "0"; } }
			public bool authenticated { get; set; }
			public void Authenticate(Action<bool> callback) { authenticated = true; if (callback != null) callback(true); }
		}

		readonly User user = new User();
		public ILocalUser localUser { get { return user; } }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			double old;
			// Progress only rises: a report of 40 after 60 is logged but 60 stays stored, and the
			// callback gets true whatever the id.
			if (!Social.Progress.TryGetValue(achievementID, out old) || progress > old) Social.Progress[achievementID] = progress;
			Debug.Log("[Social] achievement " + achievementID + " " + progress + "%");
			if (callback != null) callback(true);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Social.Scores.Add(new KeyValuePair<string, long>(board, score));
			Debug.Log("[Social] score " + score + " on " + board);
			if (callback != null) callback(true);
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("[Social] achievements: " + (Social.Progress.Count == 0 ? "none" : string.Join(", ", Social.Progress.Select(p => p.Key + " " + p.Value + "%"))));
		}

		public void ShowLeaderboardUI()
		{
			Debug.Log("[Social] leaderboards: " + (Social.Scores.Count == 0 ? "none"
				: string.Join(", ", Social.Scores.GroupBy(s => s.Key).Select(g => g.Key + " best " + g.Max(s => s.Value)))));
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		// Stand-in: what was reported (achievement id -> highest progress; every score with its board).
		public static readonly Dictionary<string, double> Progress = new Dictionary<string, double>();
		public static readonly List<KeyValuePair<string, long>> Scores = new List<KeyValuePair<string, long>>();

		public static ISocialPlatform Active = new Local();
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }

		/// <summary>
		/// Clear also puts back a fresh Local, so a signed-in user or a platform set into Active
		/// does not carry into the next run.
		/// </summary>
		internal static void Clear() { Progress.Clear(); Scores.Clear(); Active = new Local(); }
	}
}
