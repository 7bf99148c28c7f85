// Stand-in for Unity's UnityEngine.Social with Google Play Games active: sign-in on the local machine, scores and achievement progress kept in memory.
using System;
using System.Collections.Generic;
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
		/// <summary>Best score per leaderboard id and progress (0..100) per achievement id reported while signed in.</summary>
		public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
		public static readonly Dictionary<string, double> Progress = new Dictionary<string, double>();

		public static ILocalUser localUser => user;

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (user.authenticated) Scores[board] = Math.Max(score, Scores.GetValueOrDefault(board, long.MinValue));
			callback(user.authenticated);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (user.authenticated) Progress[achievementID] = Math.Max(progress, Progress.GetValueOrDefault(achievementID));
			callback(user.authenticated);
		}

		public static void ShowAchievementsUI() { }
		public static void ShowLeaderboardUI() { }

		internal static void SignOut() => user.authenticated = false;
	}
}
