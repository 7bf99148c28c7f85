// Stand-in for Google Play Games (GooglePlayGames, .BasicApi): the platform object; sign-in lives in UnityEngine.Social, saved games in SavedGame.cs.
using UnityEngine;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames.BasicApi
{
	public enum DataSource { ReadCacheOrNetwork = 0 }

	public struct PlayGamesClientConfiguration
	{
		public class Builder
		{
			public Builder EnableSavedGames() => this;
			public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
		public static bool DebugLogEnabled { get; set; }
		/// <summary>Nothing to set up: saved games are always on.</summary>
		public static void InitializeInstance(PlayGamesClientConfiguration configuration) { }
		public static PlayGamesPlatform Activate() => Instance;

		public ISavedGameClient SavedGame { get; } = new SavedGameClient();
		public void SignOut() => Social.SignOut();
	}
}
