// Stand-in for Unity's UnityEngine.Social with Google Play Games active: sign-in on the local machine; reports succeed while signed in.
using System;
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

		public static ILocalUser localUser => user;

		public static void ReportScore(long score, string board, Action<bool> callback) => callback(user.authenticated);
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback(user.authenticated);
		public static void ShowAchievementsUI() { }
		public static void ShowLeaderboardUI() { }

		internal static void SignOut() => user.authenticated = false;
	}
}
