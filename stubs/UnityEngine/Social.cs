// Stand-in for Unity's UnityEngine.Social with Google Play Games active: sign-in on the local machine; achievement progress and best
// leaderboard scores reported while signed in are kept for the process, and the Play Games screens print what they would show.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine.SocialPlatforms;

[assembly: InternalsVisibleTo("Plugins")]

namespace UnityEngine
{
	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated { get; set; }
			public void Authenticate(Action<bool> callback) { authenticated = true; callback(true); }
		}

		static readonly LocalUser user = new LocalUser();
		static readonly Dictionary<string, double> progress = new Dictionary<string, double>();
		static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

		public static ILocalUser localUser => user;

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (user.authenticated) scores[board] = Math.Max(score, scores.GetValueOrDefault(board, long.MinValue));
			callback(user.authenticated);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (user.authenticated) Social.progress[achievementID] = Math.Max(progress, Social.progress.GetValueOrDefault(achievementID));
			callback(user.authenticated);
		}

		public static void ShowAchievementsUI() => Debug.Log("Play Games achievements: " + List(progress.Select(p => p.Key + " " + p.Value + "%")));
		public static void ShowLeaderboardUI() => Debug.Log("Play Games leaderboards: " + List(scores.Select(s => s.Key + " " + s.Value)));

		static string List(IEnumerable<string> _entries) => _entries.Any() ? string.Join(", ", _entries) : "none";

		internal static void SignOut() => user.authenticated = false;

		/// <summary>A new process: signed out, nothing reported yet.</summary>
		internal static void Reset()
		{
			SignOut();
			progress.Clear();
			scores.Clear();
		}
	}
}
