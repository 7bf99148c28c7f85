/*
 * Tests the Play Games panel and the cloud-save conflict through button presses, checking the UI
 * lines as well as server and local state. Conflict builds a conflict between two users and
 * returns both ids. The three conflict tests then resolve it in different ways: taking the cloud
 * user, writing the local user to the cloud, or backing out with the back key.
 */
using aldetor;
using aldetor.server.command;
using UnityEngine;
using Xunit;
using static Aldetor.Tests.TestHost;

namespace Aldetor.Tests
{
	/// <summary>The Play Games panel and the cloud-save conflict.</summary>
	public class PlayGamesTests : ServerTest
	{
		[Fact]
		public void PanelSignsInShowsAchievementsAndLeaderboardsSignsOutAndRepairs()
		{
			EnterHangar(port);
			Press("GoogleButton");
			Press("GoogleSignInButton");
			Until(() => Shows("[AchievementsButton]") && Shows("[LeaderboardsButton]"), "signed in");
			string user = LocalDataManager.Instance.GetUserId();
			// The achievements and leaderboards buttons appear only after sign-in; the won
			// mission's score values then reappear in the printed leaderboard line.
			FlySector(user, 1, true, _won => _won.SetScore(300, 150, 12));
			Until(() => server.GetUser(user).Achievements.Contains("first_victory"), "the achievement on the server");
			Press("AchievementsButton");
			Press("LeaderboardsButton");
			Assert.True(output.Has("Play Games achievements: first_victory 100%"));
			Assert.True(output.Has("Play Games leaderboards: OverallPoints 300, KilledEnemies 12, CollectedCredits 150"));

			Press("GoogleSignOutButton");
			Until(() => Shows("[GoogleSignInButton]") && !Shows("[AchievementsButton]"), "signed out");
			// Signing out clears both the social authentication and the stored auto-login flag.
			Assert.False(Social.localUser.authenticated || LocalDataManager.Instance.GetGooglePlayAutoLogin());
			Press("GoogleCloseButton");
			Until(() => !Shows("GoogleTitle: Google Play Games"), "the panel to close");

			// Clearing GPGS_INIT puts the panel in the state where Repair is pressed; after Repair
			// and close, reopening the panel shows sign-in again.
			GameContext.Instance.SetState("GPGS_INIT", false);
			Press("GoogleButton");
			Press("RepairButton");
			Press("GoogleCloseButton");
			Until(() => !Shows("[RepairButton]"), "the panel to close");
			Press("GoogleButton");
			Until(() => Shows("[GoogleSignInButton]"), "the repaired panel");
		}

		/// <summary>A run keeps user A (tech level 5) in the cloud; the next run deletes the local data, registers B and signs in to
		/// Play Games, which brings up the conflict. Returns (A, B).</summary>
		(string, string) Conflict()
		{
			// Upgrading falcon's shield tech gives the cloud user tech level 5, against the new
			// local user's 4.
			EnterHangar(port, user => Send(new UpgradeTechCommand(user, "falcon", ShipLevelType.Shield)));
			string cloud = LocalDataManager.Instance.GetUserId();
			Press("GoogleButton");
			Press("GoogleSignInButton");
			Until(() => SettingsTests.CloudSave.Contains(cloud), "the cloud save");

			Launch(port);
			// The relaunch uses the same data folder, and Delete wipes the local data, so the
			// sign-in that follows registers a new user.
			Press("DeleteButton");
			SignIn();
			string local = LocalDataManager.Instance.GetUserId();
			var done = new SetTutorialStateCommand(local);
			done.SetData("Tutorial_Mission_Completed", "true");
			Send(done);
			Press("PlayButton");
			Press("GoogleButton");
			Press("GoogleSignInButton");
			// Formats a user's creation time as the conflict screen shows it: server time
			// converted to local time, then to text.
			string Started(string _user) => GameUtil.UnixtimeToText(ServerTimeManager.Instance.ServerToLocalTime(server.GetUser(_user).Created));
			Until(() => Shows("CloudDate: Cloud: started " + Started(cloud)) && Shows("CloudTech: Tech level 5")
				&& Shows("LocalDate: This device: started " + Started(local)) && Shows("LocalTech: Tech level 4"), "the conflict");
			return (cloud, local);
		}

		[Fact]
		public void ConflictCloudRestartsAsTheCloudUser()
		{
			var (cloud, _) = Conflict();
			Press("CloudButton");
			Until(() => Shows("Text: All Systems ready"), "the restart");
			Assert.Equal(cloud, LocalDataManager.Instance.GetUserId());
			// Choosing the cloud restarts the game as user A, with A's tech level of 5.
			Assert.Equal(5, HangarManager.Instance.GetTechLevel("falcon"));
		}

		[Fact]
		public void ConflictLocalWritesTheLocalUserToTheCloudAndIsSettled()
		{
			var (_, local) = Conflict();
			Press("LocalButton");
			Until(() => !Shows("[LocalButton]") && SettingsTests.CloudSave.Contains(local), "the local user in the cloud");
			Fly();
			Step(30);
			Input.PressKey(KeyCode.Escape);
			Press("AbortButton");
			Press("ConfirmAbortButton");
			Until(() => Shows("[MissionButton]"), "the hangar");
			Step(90);
			// After a mission and 90 more frames in the hangar, the conflict must not be asked
			// again.
			Assert.False(Shows("[LocalButton]"), "the settled conflict asked again");
		}

		[Fact]
		public void ConflictBackKeyDisablesTheCloudSave()
		{
			Conflict();
			Input.PressKey(KeyCode.Escape);
			Until(() => !Shows("[DisableCloudButton]"), "the overlay to close");
			// The back key turns cloud save off in both the manager and the stored setting.
			Assert.False(CloudSaveManager.Instance.IsEnabled || LocalDataManager.Instance.GetUseCloudSave());
		}
	}
}
