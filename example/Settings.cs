// The top bar's settings and Play Games screens: HangarSettingsScreen with its Play Games sign-in overlay and the cheat screen
// (SettingsScreenController with its quality profile button), the Play Games panel GoogleServicesOverlay, and the hangar's
// cloud-save conflict overlay ResolveSavegameOverlay.
using UnityEngine;
using UnityEngine.UI;
using aldetor;
using aldetor.ui;
using aldetor.ui.settings;

namespace Example
{
	/// <summary>
	/// Builds the settings, cheat, Play Games and cloud-save overlays, and hands them to
	/// Hangar.TopBar and Hangar.Screen. Both of those must exist before Build runs.
	/// </summary>
	public static class Settings
	{
		/// <summary>A Checkbox (Button and Mark) whose mark carries a text, so that `show` lists it while it is checked.</summary>
		internal static Checkbox Box(string _name, Transform _parent, bool _onlyAllowChecking = false)
		{
			var box = Scenes.Go<Checkbox>(_name, _parent);
			// The Button is added to the checkbox's own GameObject, not to a child, while the Mark
			// is a child image.
			box.Button = box.gameObject.AddComponent<Button>();
			box.Mark = Scenes.Go<Image>(_name + "Mark", box.transform);
			Scenes.Go<Text>(_name + "On", box.Mark.transform).text = "checked";
			// Defaults to false. Only callers that pass true get checkboxes restricted to
			// checking.
			box.onlyAllowChecking = _onlyAllowChecking;
			return box;
		}

		public static void Build()
		{
			var p = Scenes.prefabs;

			// The sign-in overlay follows the same Hangar.Popup pattern as the rating overlays:
			// its content goes under PopupTransform, and it fades in 0.2 seconds.
			var signIn = Scenes.Go<SettingsGoogleSignInOverlay>("SettingsGoogleSignInOverlay", p);
			(signIn.BackgroundCatcher, signIn.PopupTransform) = Hangar.Popup(signIn.transform);
			Scenes.Go<Text>("Text", signIn.PopupTransform).text = "Sign in to Google Play Games to keep your game in the cloud.";
			signIn.SignInButton = Scenes.Go<Button>("SignInButton", signIn.PopupTransform);
			signIn.FadeTime = 0.2f;

			// The profile button prefab is a Button with a "Profile" text child. The cheat screen
			// receives it as a GameObject rather than as a Button.
			var profile = Scenes.Go<Button>("ProfileButton", p);
			Scenes.Go<Text>("Profile", profile.transform);
			var cheat = Scenes.Go<SettingsScreenController>("CheatScreen", p);
			var c = cheat.transform;
			cheat.TextField = Scenes.Go<Text>("SystemInfo", c);
			cheat.ButtonList = Scenes.Go("Profiles", c).transform;
			cheat.ProfileButtonPrefab = profile.gameObject;
			cheat.AnisotropicToggle = Scenes.Go<Toggle>("Anisotropic", c);
			cheat.AntiAliasDropDown = Scenes.Go<Dropdown>("AntiAlias", c);
			cheat.ShaderQualityDropDown = Scenes.Go<Dropdown>("ShaderQuality", c);
			cheat.OnHitQuality = Scenes.Go<Dropdown>("OnHitQuality", c);
			cheat.ExplosionQuality = Scenes.Go<Dropdown>("ExplosionQuality", c);
			cheat.CollectableQuality = Scenes.Go<Dropdown>("CollectableQuality", c);
			// The GameObject names here differ from the field names (ApplyButton is
			// ApplyCustomButton, ResetButton is ForceRestartButton), so look these objects up by
			// field, not by name.
			cheat.ApplyButton = Scenes.Go<Button>("ApplyCustomButton", c);
			cheat.ScreenshotModeToggle = Scenes.Go<Toggle>("ScreenshotMode", c);
			cheat.CheatMissionsButton = Scenes.Go<Button>("UnlockAllMissionsButton", c);
			cheat.CheatCurrencyButton = Scenes.Go<Button>("AddCreditsButton", c);
			cheat.ResetButton = Scenes.Go<Button>("ForceRestartButton", c);
			cheat.LoadCloudButton = Scenes.Go<Button>("LoadCloudSaveButton", c);

			// Built after the sign-in overlay and the cheat screen, because both are assigned to
			// it further down.
			var settings = Scenes.Go<HangarSettingsScreen>("HangarSettingsScreen", p);
			var s = settings.transform;
			settings.BackgroundCatcher = Scenes.Go<Button>("SettingsBackground", s);
			settings.musicSlider = Scenes.Go<Slider>("MusicVolume", s);
			settings.sfxSlider = Scenes.Go<Slider>("EffectsVolume", s);
			// Only the two control-mode boxes pass true for onlyAllowChecking. The notifications
			// and cloud-save boxes keep the default of false.
			settings.controllModeFollowCB = Box("FollowControl", s, true);
			settings.controllModeFreeCB = Box("FreeControl", s, true);
			settings.NotificationsCB = Box("Notifications", s);
			// A plain GameObject that wraps the cloud-save checkbox, so the checkbox sits one
			// level deeper than the other boxes.
			settings.CloudSaveContainer = Scenes.Go("CloudSave", s);
			settings.CloudSaveCB = Box("CloudSaveCheckbox", settings.CloudSaveContainer.transform);
			settings.SupportButton = Scenes.Go<Button>("SupportButton", s);
			settings.CheatButton = Scenes.Go<Button>("CheatButton", s);
			settings.GoogleSignInOverlay = signIn;
			settings.CheatScreen = cheat;
			// The settings screen is handed to the top bar as a prefab, not shown directly.
			Hangar.TopBar.SettingsScreenPrefab = settings;

			var google = Scenes.Go<GoogleServicesOverlay>("GoogleServicesOverlay", p);
			google.CloseButton = Scenes.Go<Button>("GoogleCloseButton", google.transform);
			// Both the close button and the popup get a CanvasGroup, and neither CanvasGroup is
			// stored in a field.
			google.CloseButton.gameObject.AddComponent<CanvasGroup>();
			google.PopupTransform = Scenes.Go<RectTransform>("Popup", google.transform);
			google.PopupTransform.gameObject.AddComponent<CanvasGroup>();
			var g = google.PopupTransform;
			// The available, fixable and unavailable sections are three sibling plain GameObjects
			// under the popup, each stored by its Transform.
			google.GoogleAvailable = Scenes.Go("GoogleAvailable", g).transform;
			Scenes.Go<Text>("GoogleTitle", google.GoogleAvailable).text = "Google Play Games";
			google.SignInButton = Scenes.Go<Button>("GoogleSignInButton", google.GoogleAvailable);
			google.SignOutButton = Scenes.Go<Button>("GoogleSignOutButton", google.GoogleAvailable);
			google.AchievementButton = Scenes.Go<Button>("AchievementsButton", google.GoogleAvailable);
			google.LeaderboardButton = Scenes.Go<Button>("LeaderboardsButton", google.GoogleAvailable);
			google.GoogleFixable = Scenes.Go("GoogleFixable", g).transform;
			Scenes.Go<Text>("GoogleFixText", google.GoogleFixable).text = "Google Play Games needs a repair.";
			google.FixGPGSButton = Scenes.Go<Button>("RepairButton", google.GoogleFixable);
			google.GoogleUnavailable = Scenes.Go("GoogleUnavailable", g).transform;
			Scenes.Go<Text>("GoogleUnavailableText", google.GoogleUnavailable).text = "Google Play Games is not available on this device.";
			google.FadeTime = 0.2f;
			Hangar.TopBar.GoogleSettingsOverlay = google;

			// The chained assignment creates the overlay and stores it in Hangar.Screen in a
			// single statement.
			var resolve = Hangar.Screen.ResolveSavegameOverlay = Scenes.Go<ResolveSavegameOverlay>("ResolveSavegameOverlay", p);
			var r = resolve.transform;
			Scenes.Go<Text>("Question", r).text = "Another game is saved in the cloud. Which one do you want to play?";
			resolve.CloudButton = Scenes.Go<Button>("CloudButton", r);
			// Each date and tech label is a child of its own button's transform, so the cloud and
			// local details travel with their buttons.
			resolve.CloudDateText = Hangar.Label("CloudDate", resolve.CloudButton.transform, "Cloud: started ##1##");
			resolve.CloudTechText = Hangar.Label("CloudTech", resolve.CloudButton.transform, "Tech level ##1##");
			resolve.LocalButton = Scenes.Go<Button>("LocalButton", r);
			resolve.LocalDateText = Hangar.Label("LocalDate", resolve.LocalButton.transform, "This device: started ##1##");
			resolve.LocalTechText = Hangar.Label("LocalTech", resolve.LocalButton.transform, "Tech level ##1##");
			resolve.DisableCloudButton = Scenes.Go<Button>("DisableCloudButton", r);
		}
	}
}
