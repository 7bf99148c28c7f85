// The "Hangar" scene: a ScreenController with HangarScreen as its default screen, the top and bottom bars, the exit dialog and the
// global popups; the HangarShip showing the ship's MenuShip, the main camera and an EventSystem. The hangar's own overlays are here too.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using aldetor;
using aldetor.ui;
using aldetor.ui.hangar;
using aldetor.ui.shiplevel;

namespace Example
{
	/// <summary>
	/// Builds the hangar's prefabs under Scenes.prefabs and registers a builder for the "Hangar"
	/// scene in Engine.Scenes. Register runs the build steps in a fixed order: BuildOverlays fills
	/// the static overlay and bar fields, and Shop, MissionSelect and Upgrades build their screens
	/// before BuildScreen reads them and wires them into HangarScreen and the two bars. Scene runs
	/// later, when the engine builds the scene, and reads the finished fields. Its objects start
	/// inactive, are wired, and are switched on together at the end. Clip, Aware, Label, Icon and
	/// Popup are shared helpers that the mission prefabs and scenes also call.
	/// </summary>
	public static class Hangar
	{
		/// <summary>The prefabs other screens push or wire.</summary>
		internal static HangarScreen Screen;
		/// <summary>
		/// Set by BuildOverlays and read by BuildScreen, which gives the screen screens to open
		/// from the top and bottom bars, and by Scene, which hands both bars to the controller.
		/// </summary>
		internal static TopMenuHud TopBar;
		internal static BottomMenuHud BottomBar;
		internal static NotEnoughCreditsOverlay NotEnoughCredits;
		internal static CurrencyRewardOverlay CurrencyReward;
		/// <summary>
		/// Private hand-offs: BuildOverlays sets these three, BuildScreen reads fuelOverlay and
		/// rewardBox, and Scene reads exitGame.
		/// </summary>
		static ExitGameOverlay exitGame;
		static NotEnoughFuelOverlay fuelOverlay;
		static RewardBox rewardBox;

		/// <summary>
		/// Order matters. BuildScreen must come after BuildOverlays, Shop, MissionSelect and
		/// Upgrades, because it reads their screens and overlays once, when it runs.
		/// </summary>
		public static void Register()
		{
			Ship.Build();
			BuildOverlays();
			Shop.Build();
			MissionSelect.Build();
			Upgrades.Build();
			BuildScreen();
			Settings.Build();
			Rating.Build();
			Tutorials.Build();
			// Only the delegate is stored here. Scene runs when the engine builds the scene, by
			// which point every prefab built above exists.
			Engine.Scenes["Hangar"] = Scene;
		}

		/// <summary>
		/// Returns an empty clip that carries only a name and a length. The default length is 0.3
		/// s; MissionPrefabs asks for 1 s and 2 s clips.
		/// </summary>
		internal static AnimationClip Clip(string _name, float _length = 0.3f)
		{
			var clip = new AnimationClip { length = _length };
			clip.name = _name;
			return clip;
		}

		internal static TutorialAwareButton Aware(string _name, Transform _parent, string _id)
		{
			// The Button is made first, so the TutorialAwareButton sits on the same object. _id is
			// a key such as "top_back" or "hangar_shop".
			var b = Scenes.Go<Button>(_name, _parent).gameObject.AddComponent<TutorialAwareButton>();
			b.ButtonId = _id;
			return b;
		}

		internal static LocalizedText Label(string _name, Transform _parent, string _text)
		{
			// LocalizedText is added beside the Text it needs. _text is a template whose ##1##,
			// ##2## … markers hold the values, as in "##1##/##2##" for fuel.
			var l = Scenes.Go<Text>(_name, _parent).gameObject.AddComponent<LocalizedText>();
			l.Text = _text;
			return l;
		}

		/// <summary>An icon with a count (IconWithCount and the CanvasGroup it fades), under the prefab root; _template holds the count as ##1##.</summary>
		internal static IconWithCount Icon(string _name, string _template)
		{
			// For _name "Credits" this gives "CreditsIcon", with a child label "CreditsCount".
			var icon = Scenes.Go<IconWithCount>(_name + "Icon", Scenes.prefabs);
			icon.gameObject.AddComponent<CanvasGroup>();
			icon.CountLabel = Label(_name + "Count", icon.transform, _template);
			return icon;
		}

		/// <summary>A popup overlay's backdrop and box: a Button and a RectTransform, each with the CanvasGroup the overlay fades.</summary>
		internal static (Button, RectTransform) Popup(Transform _overlay)
		{
			// The backdrop is created before the box, so the box comes later among its siblings,
			// and Unity UI draws it over the backdrop. Callers deconstruct the tuple straight into
			// BackgroundCatcher and PopupTransform.
			var background = Scenes.Go<Button>("BackgroundCatcher", _overlay);
			background.gameObject.AddComponent<CanvasGroup>();
			var popup = Scenes.Go<RectTransform>("Popup", _overlay);
			popup.gameObject.AddComponent<CanvasGroup>();
			return (background, popup);
		}

		static IconWithText Stat(string _name, Transform _parent)
		{
			// A stat row: an Image named "Icon" and a label named _name + "Value" with a single
			// ##1## value, for example "HealthValue".
			var s = Scenes.Go<IconWithText>(_name, _parent);
			s.Icon = Scenes.Go<Image>("Icon", s.transform);
			s.Text = Label(_name + "Value", s.transform, "##1##");
			return s;
		}

		static void BuildOverlays()
		{
			var p = Scenes.prefabs;

			// Each popup overlay gets its backdrop and box from Popup, then children under
			// PopupTransform. Each fades over 0.2 s.
			NotEnoughCredits = Scenes.Go<NotEnoughCreditsOverlay>("NotEnoughCreditsOverlay", p);
			(NotEnoughCredits.BackgroundCatcher, NotEnoughCredits.PopupTransform) = Popup(NotEnoughCredits.transform);
			NotEnoughCredits.Text = Label("Text", NotEnoughCredits.PopupTransform, "You need ##1## more credits.");
			NotEnoughCredits.CloseButton = Scenes.Go<Button>("CloseButton", NotEnoughCredits.PopupTransform);
			NotEnoughCredits.ShopButton = Scenes.Go<Button>("GoToShopButton", NotEnoughCredits.PopupTransform);
			NotEnoughCredits.FadeTime = 0.2f;

			// Kept in the private field as well, because BuildScreen hands it to the screen.
			var fuel = fuelOverlay = Scenes.Go<NotEnoughFuelOverlay>("NotEnoughFuelOverlay", p);
			(fuel.BackgroundCatcher, fuel.PopupTransform) = Popup(fuel.transform);
			Scenes.Go<Text>("Title", fuel.PopupTransform).text = "Out of fuel";
			fuel.WithAdTransform = Scenes.Go<BuyAndWatchButton>("WithAd", fuel.PopupTransform);
			fuel.WithoutAdTransform = Scenes.Go<BuyAndWatchButton>("WithoutAd", fuel.PopupTransform);
			foreach (var b in new[] { fuel.WithAdTransform, fuel.WithoutAdTransform })
			{
				b.Cost = Scenes.Go<Text>("FuelCost", b.transform);
				b.BuyButton = Scenes.Go<Button>("BuyFuelButton", b.transform);
			}
			fuel.WithAdTransform.WatchButton = Scenes.Go<Button>("WatchAdButton", fuel.WithAdTransform.transform);
			fuel.FadeTime = 0.2f;

			// The full-screen reward has its own Canvas. It is not placed anywhere itself;
			// CurrencyRewardOverlay holds it as its Prefab.
			var reward = Scenes.Go<FullScreenCurrencyReward>("FullScreenCurrencyReward", p);
			reward.gameObject.AddComponent<Canvas>();
			reward.CurrencyText = Scenes.Go<Text>("Credits", reward.transform);
			reward.AdditionalCurrency = Scenes.Go<Text>("AdditionalCredits", reward.transform);
			reward.AdditionalCurrency.gameObject.AddComponent<CanvasGroup>();
			reward.CloseButton = Scenes.Go<Button>("CollectButton", reward.transform);
			reward.CloseButton.gameObject.AddComponent<CanvasGroup>();
			reward.CurrencyDelay = 0.5f;
			CurrencyReward = Scenes.Go<CurrencyRewardOverlay>("CurrencyRewardOverlay", p);
			CurrencyReward.Prefab = reward;

			var box = rewardBox = Scenes.Go<RewardBox>("RewardBox", p);
			box.BoxButton = Scenes.Go<Button>("RewardBoxButton", box.transform);
			box.TimerLabel = Scenes.Go<Text>("RewardTimer", box.transform);
			box.HighlightImage = Scenes.Go<CanvasGroup>("Highlight", box.transform);
			box.Duration = 0.5f;
			box.Factor = 1.2f;

			exitGame = Scenes.Go<ExitGameOverlay>("ExitGameOverlay", p);
			(exitGame.BackgroundCatcher, exitGame.PopupTransform) = Popup(exitGame.transform);
			Scenes.Go<Text>("Question", exitGame.PopupTransform).text = "Quit the game?";
			exitGame.YesButton = Scenes.Go<Button>("QuitButton", exitGame.PopupTransform);
			exitGame.NoButton = Scenes.Go<Button>("StayButton", exitGame.PopupTransform);
			exitGame.FadeTime = 0.2f;

			// The top bar's four buttons are tutorial-aware, with "top_" ids. The credits amount
			// is a child of CurrencyButton, not of the bar.
			TopBar = Scenes.Go<TopMenuHud>("TopMenuHud", p);
			var t = TopBar.transform;
			TopBar.BackButton = Aware("BackButton", t, "top_back");
			TopBar.SettingsButton = Aware("SettingsButton", t, "top_settings");
			TopBar.GoogleButton = Aware("GoogleButton", t, "top_google");
			TopBar.CurrencyButton = Aware("CurrencyButton", t, "top_currency");
			TopBar.CurrencyAmount = Scenes.Go<Text>("Credits", TopBar.CurrencyButton.transform);
			TopBar.Duration = 0.5f;
			TopBar.BatteryAmount = Label("Fuel", t, "##1##/##2##");
			TopBar.BatteryTimer = Label("FuelTimer", t, "##1##");
			TopBar.FadeInClip = Clip("TopFadeIn");
			TopBar.FadeOutClip = Clip("TopFadeOut");

			// Unlike the top bar, these tabs are plain Buttons. The screens they open are set at
			// the end of BuildScreen.
			BottomBar = Scenes.Go<BottomMenuHud>("BottomMenuHud", p);
			var bottom = BottomBar.transform;
			BottomBar.ShopButton = Scenes.Go<Button>("ShopTab", bottom);
			BottomBar.InventoryButton = Scenes.Go<Button>("InventoryTab", bottom);
			BottomBar.MissionsButton = Scenes.Go<Button>("MissionsTab", bottom);
			BottomBar.LevelButton = Scenes.Go<Button>("LevelTab", bottom);
			BottomBar.FadeInClip = Clip("BottomFadeIn");
			BottomBar.FadeOutClip = Clip("BottomFadeOut");
		}

		static void BuildScreen()
		{
			Screen = Scenes.Go<HangarScreen>("HangarScreen", Scenes.prefabs);
			var s = Screen.transform;
			// The hangar screen also carries a SimpleTouchController on its own object.
			Screen.gameObject.AddComponent<SimpleTouchController>();
			Screen.FadeInAnim = Clip("HangarFadeIn");
			Screen.FadeOutAnim = Clip("HangarFadeOut");
			Screen.ShopButton = Aware("ShopButton", s, "hangar_shop");
			Screen.LevelButton = Aware("LevelButton", s, "hangar_level");
			// Each "upgrade possible" badge is an Image under its button, with a Text under that.
			Screen.LevelNotification = Scenes.Go<Image>("LevelUpgradePossible", Screen.LevelButton.transform);
			Scenes.Go<Text>("LevelBadge", Screen.LevelNotification.transform).text = "upgrade possible";
			Screen.AbilityButton = Aware("AbilityButton", s, "hangar_ability");
			Screen.AbilityNotification = Scenes.Go<Image>("AbilityUpgradePossible", Screen.AbilityButton.transform);
			Scenes.Go<Text>("AbilityBadge", Screen.AbilityNotification.transform).text = "upgrade possible";
			Screen.MissionButton = Aware("MissionButton", s, "hangar_mission");
			// From here on, fields built elsewhere are wired in. They must already be set, which
			// Register's order ensures.
			Screen.NotEnoughFuelOverlay = fuelOverlay;
			Screen.ShopScreen = Shop.Screen;
			Screen.MissionScreen = MissionSelect.Screen;
			Screen.LevelScreen = Upgrades.LevelScreen;
			Screen.AbilityScreen = Upgrades.AbilityScreen;
			Screen.NotEnoughCreditsOverlay = NotEnoughCredits;
			Screen.RewardOverlay = CurrencyReward;
			Screen.Health = Stat("Health", s);
			Screen.Energy = Stat("Energy", s);
			Screen.Magnet = Stat("Magnet", s);
			Screen.FocusWeapon = Stat("FocusWeapon", s);
			Screen.AreaWeapon = Stat("AreaWeapon", s);
			Screen.SecondaryWeapon = Stat("SecondaryWeapon", s);
			Screen.SpecialMode = Stat("SpecialMode", s);
			// Starts with an empty condition list.
			Screen.conditions = new GameConditionList();
			Screen.RewardBox = rewardBox;
			Screen.RewardTransform = Scenes.Go<RectTransform>("RewardTransform", s);
			Screen.TechLevel = Label("TechLevel", s, "Tech level ##1##");
			// Two entries, "TechEntry0" and "TechEntry1". Each holds a level text and a bonus
			// group, and the group holds an icon and a bonus value.
			Screen.TechEntries = new TechEntry[2];
			for (int i = 0; i < Screen.TechEntries.Length; i++)
			{
				var e = Screen.TechEntries[i] = Scenes.Go<TechEntry>("TechEntry" + i, s);
				e.TechLevel = Scenes.Go<Text>("TechEntry" + i + "Level", e.transform);
				e.BonusGroup = Scenes.Go("TechEntry" + i + "Bonus", e.transform);
				e.Icon = Scenes.Go<Image>("Icon", e.BonusGroup.transform);
				e.BonusText = Scenes.Go<Text>("TechEntry" + i + "BonusValue", e.BonusGroup.transform);
			}
			// A bare AudioClip that has only a name.
			Screen.backgroundMusic = new AudioClip { name = "HangarMusic" };

			// The chained assignment gives both bars the same shop screen as the hangar. The
			// inventory tab is then pointed at the ability screen.
			TopBar.ShopScreen = BottomBar.ShopScreen = Screen.ShopScreen;
			BottomBar.MissionScreen = Screen.MissionScreen;
			BottomBar.LevelScreen = Screen.LevelScreen;
			BottomBar.InventoryScreen = Screen.AbilityScreen;
		}

		static void Scene()
		{
			// Each object is built or kept inactive while it is set up, so Unity defers Awake and
			// OnEnable until the activation block at the end.
			var events = Scenes.Go<EventSystem>("EventSystem", null);
			var camera = new GameObject("Main Camera") { tag = "MainCamera" };
			camera.SetActive(false);
			camera.AddComponent<Camera>();
			// The camera is placed 1 unit up and 6 units back from the origin.
			camera.transform.position = new Vector3(0f, 1f, -6f);

			var ship = new GameObject("HangarShip").AddComponent<HangarShip>();
			ship.gameObject.SetActive(false);
			ship.FadeTime = 0.5f;

			// The controller gets the bar prefabs and the exit dialog from the static fields
			// before its object is switched on last.
			var sc = Scenes.Controller(Screen);
			sc.TopMenuHudPrefab = TopBar;
			sc.BottomMenuHudPrefab = BottomBar;
			sc.ExitGameOverlay = exitGame;

			events.gameObject.SetActive(true);
			camera.SetActive(true);
			ship.gameObject.SetActive(true);
			sc.gameObject.SetActive(true);
		}
	}
}
