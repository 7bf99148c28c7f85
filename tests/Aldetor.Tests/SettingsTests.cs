/*
 * Tests the settings screen, the pause menu's volume and the cheat screen by pressing buttons and
 * setting controls. A second EnterHangar relaunches on the same data folder, which shows what was
 * stored. CloudSave reads the saved-game file that the Play Games tests also check.
 * File.ReadAllText throws if that file is missing, so the cheat test waits on File.Exists before
 * reading it.
 */
using System.IO;
using aldetor;
using UnityEngine;
using Xunit;
using static Aldetor.Tests.TestHost;

namespace Aldetor.Tests
{
	/// <summary>The settings from the hangar's top bar: volumes, checkboxes, support, cloud save, cheat screen.</summary>
	public class SettingsTests : ServerTest
	{
		internal static string CloudSave => File.ReadAllText(Path.Combine(Application.persistentDataPath, "SavedGames", "hyperforce_default"));

		[Fact]
		public void VolumesAndCheckboxesAreKeptAfterARestartSupportMailsTheUserId()
		{
			EnterHangar(port);
			Press("SettingsButton");
			Until(() => Shows("MusicVolume = 1") && Shows("FreeControlOn: checked") && Shows("NotificationsOn: checked"), "the settings");
			Assert.True(Example.Host.Set("MusicVolume", 0.5f) && Example.Host.Set("EffectsVolume", 0.1f));
			Press("FollowControl");
			Press("Notifications");
			Press("SettingsBackground");
			Until(() => Shows("[MissionButton]"), "the hangar");

			EnterHangar(port); // a restart with the same data folder
			Press("SettingsButton");
			// After the restart, follow control has replaced free control and notifications stay
			// off.
			Until(() => Shows("MusicVolume = 0.5") && Shows("EffectsVolume = 0.1") && Shows("FollowControlOn: checked") && !Shows("FreeControlOn: checked")
				&& !Shows("NotificationsOn: checked"), "the stored choices");
			Press("SupportButton");
			// The support mail's subject ends with the URL-encoded user id.
			string mail = "Application.OpenURL: mailto:helpdesk@mail.example?subject=Support%20Request%20-%20UserID%3A%20" + LocalDataManager.Instance.GetUserId();
			Until(() => output.Has(mail) && Shows("[MissionButton]"), "the support mail and the hangar");
		}

		[Fact]
		public void AVolumeSetInThePauseMenuIsKeptAfterARestart()
		{
			EnterHangar(port);
			Fly();
			Until(() => !Shows("[ContinueButton]"), "the flight");
			Input.PressKey(KeyCode.Escape);
			Until(() => Shows("EffectsVolume = 1"), "the pause menu");
			Assert.True(Example.Host.Set("EffectsVolume", 0.1f));
			Press("ContinueButton");
			Until(() => !Shows("[ContinueButton]"), "the pause menu to close");

			// The relaunch shows the volume that was set in the pause menu has been saved.
			EnterHangar(port);
			Press("SettingsButton");
			Until(() => Shows("EffectsVolume = 0.1"), "the stored volume");
		}

		[Fact]
		public void CloudSaveOffDisablesItOnSignsInToPlayGamesAndSavesTheUser()
		{
			EnterHangar(port);
			Press("SettingsButton");
			Press("CloudSaveCheckbox");
			Until(() => !Shows("CloudSaveCheckboxOn: checked"), "the cloud save off");
			// A single press turns cloud save off in both the stored setting and the manager.
			Assert.False(LocalDataManager.Instance.GetUseCloudSave() || CloudSaveManager.Instance.IsEnabled);

			Press("CloudSaveCheckbox");
			Press("SignInButton");
			Until(() => Shows("CloudSaveCheckboxOn: checked") && !Shows("[SignInButton]"), "the cloud save on");
			Assert.True(Social.localUser.authenticated && LocalDataManager.Instance.GetGooglePlayAutoLogin());
			Assert.True(LocalDataManager.Instance.GetUseCloudSave() && CloudSaveManager.Instance.IsEnabled);
			// Turning cloud save back on offers sign-in. After it, authentication, auto-login and
			// cloud save are all on, and the user id is in the cloud file.
			Assert.Contains(LocalDataManager.Instance.GetUserId(), CloudSave);
		}

		[Fact]
		public void CheatScreenGrantsCreditsUnlocksAppliesQualityAndRestarts()
		{
			EnterHangar(port);
			Press("SettingsButton");
			Press("CheatButton");
			Press("AddCreditsButton");
			Press("UnlockAllMissionsButton");
			Assert.True(Example.Host.Set("ScreenshotMode", 1));
			Until(() => Shows("Credits: 100500"), "the cheat credits");
			// Both cheats are confirmed on the manager's flags, not only on screen.
			Assert.True(CheatSettingsManager.Instance.AllMissionsUnlocked && CheatSettingsManager.Instance.ScreenshotMode);

			Assert.True(Example.Host.Set("AntiAlias", 1) && Example.Host.Set("ExplosionQuality", 0));
			Press("ApplyCustomButton");
			Until(() => Shows("Text: All Systems ready"), "the restart through RefreshScreen");
			Assert.Equal("custom", QualityManager.Instance.CurrentConfig.Name);
			Assert.Equal(4, QualitySettings.antiAliasing);
			Assert.Equal(ExplosionQuality.Low, QualityManager.Instance.ExplosionQuality);
			// AntiAlias index 1 comes out as 4x anti-aliasing and ExplosionQuality index 0 as Low,
			// while WeaponHitQuality stays High; applying the custom profile restarts the game.
			Assert.Equal(WeaponHitQuality.High, QualityManager.Instance.WeaponHitQuality);

			Press("PlayButton");
			Press("SettingsButton");
			Press("CheatButton");
			Until(() => Shows("AntiAlias = 1") && Shows("ExplosionQuality = 0"), "the custom quality");
			Press("ProfileButton(Clone)");
			// Picking the profile button switches straight back to Default, whose anti-aliasing is
			// 0.
			Assert.True(QualityManager.Instance.CurrentConfig.Name == "Default" && QualitySettings.antiAliasing == 0);
			Press("LoadCloudSaveButton");
			Until(() => File.Exists(Path.Combine(Application.persistentDataPath, "SavedGames", "hyperforce_default")), "the cloud save");
			Assert.Contains(LocalDataManager.Instance.GetUserId(), CloudSave);

			Press("ForceRestartButton");
			Press("RestartButton");
			// Restart is pressed on the screen that ForceRestart opens, and the game comes back to
			// All Systems ready.
			Until(() => Shows("Text: All Systems ready"), "the restart");
		}
	}
}
