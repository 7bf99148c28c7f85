// The tech and ability upgrades: ShipLevelScreen with a ShipLevelEntry per tech line, AbilityScreen with an AbilityLevelEntry per
// ability of the ship. Each entry sits in a slot named after its line or ability (Shield, FocusWeapon..., Heal, Bomb, TimeShift), so
// that `click Shield/UpgradeButton` reaches its buttons.
using UnityEngine;
using UnityEngine.UI;
using aldetor;
using aldetor.ui;
using aldetor.ui.ability;
using aldetor.ui.shiplevel;
using aldetor.util;

namespace Example
{
	/// <summary>
	/// Build makes templates under Scenes.prefabs (one ShipLevelEntry and one AbilityLevelEntry)
	/// and the ShipLevelScreen and AbilityScreen that use them. It reads Shop.Screen,
	/// Hangar.NotEnoughCredits and Configs.Ship as they are when it runs, and hands the finished
	/// AbilityScreen to MissionSelect.Screen.
	/// </summary>
	public static class Upgrades
	{
		/// <summary>
		/// Null until Build runs; kept static so other setup code can reach the two screens.
		/// </summary>
		internal static ShipLevelScreen LevelScreen;
		internal static AbilityScreen AbilityScreen;

		/// <summary>
		/// Tech lines that get a slot on ShipLevelScreen, in this order: six of the seven
		/// ShipLevelType values, with Health left out.
		/// </summary>
		static readonly ShipLevelType[] Lines = { ShipLevelType.Shield, ShipLevelType.Energy, ShipLevelType.Magnet,
			ShipLevelType.FocusWeapon, ShipLevelType.AreaWeapon, ShipLevelType.SecondaryWeapon };

		/// <summary>Draws the LevelPoints under it into its Text, as the stand-in renders no colours: '#' on, '.' off, '*' maxed.</summary>
		internal class PointRow : MonoBehaviour
		{
			/// <summary>
			/// LateUpdate runs after every Update of the frame, so colours set in an Update this
			/// frame already show in the text.
			/// </summary>
			void LateUpdate()
			{
				var row = "";
				// Only active LevelPoints are returned, in hierarchy order, so the characters
				// follow Point0 to Point9 as Points created them.
				foreach (var p in GetComponentsInChildren<LevelPoint>())
				{
					var c = p.GetComponent<Image>().color;
					// On is tested before Maxed, both by exact colour equality; anything else,
					// whether Off or a colour in between, prints '.'. Three of ten points lit
					// gives "###.......".
					row += c.Equals(p.On) ? '#' : c.Equals(p.Maxed) ? '*' : '.';
				}
				GetComponent<Text>().text = row;
			}
		}

		/// <summary>
		/// Builds ten LevelPoints as children of a Points Text that carries PointRow, so an index
		/// in the array matches the child's name and its place in the text.
		/// </summary>
		static LevelPoint[] Points(Transform _parent)
		{
			// PointRow sits on the Text's own object, which is where its GetComponent<Text> looks.
			var row = Scenes.Go<Text>("Points", _parent).gameObject.AddComponent<PointRow>().transform;
			var points = new LevelPoint[10];
			for (int i = 0; i < points.Length; i++)
			{
				points[i] = Scenes.Go<Image>("Point" + i, row).gameObject.AddComponent<LevelPoint>();
				points[i].Off = new Color(0.3f, 0.3f, 0.3f);
				points[i].On = Color.green;
				points[i].Maxed = Color.yellow;
				points[i].BlinkTime = 0.5f;
			}
			return points;
		}

		/// <summary>
		/// Both entry templates call this, and each call makes a fresh set, so the templates never
		/// share button objects.
		/// </summary>
		static ShipLevelUpgradeButtons Buttons(Transform _parent)
		{
			var b = Scenes.Go<ShipLevelUpgradeButtons>("UpgradeButtons", _parent);
			b.UpgradeButton = Hangar.Aware("UpgradeButton", b.transform, "upgrade");
			b.FastForwardButton = Hangar.Aware("FastForwardButton", b.transform, "fastforward");
			b.Cost = Scenes.Go<Text>("Cost", b.transform);
			return b;
		}

		/// <summary>
		/// Returns the container rather than its label; the entry stores that container as
		/// MaxedTransform.
		/// </summary>
		static GameObject Maxed(Transform _parent)
		{
			var m = Scenes.Go("Maxed", _parent);
			Scenes.Go<Text>("MaxedLabel", m.transform).text = "maxed";
			return m;
		}

		public static void Build()
		{
			var p = Scenes.prefabs;

			var entry = Scenes.Go<ShipLevelEntry>("ShipLevelEntry", p);
			var e = entry.transform;
			entry.gameObject.AddComponent<Button>();
			entry.Name = Scenes.Go<Text>("Name", e);
			entry.Icon = Scenes.Go<Image>("Icon", e);
			entry.LevelNumber = Scenes.Go<Text>("LevelNumber", e);
			entry.points = Points(e);
			entry.UpgradeButtons = Buttons(e);
			entry.UpgradeTimer = Scenes.Go<Text>("UpgradeTimer", e);
			entry.MaxedTransform = Maxed(e);
			entry.UpgradeBackground = Scenes.Go("UpgradeBackground", e);

			LevelScreen = Scenes.Go<ShipLevelScreen>("ShipLevelScreen", p);
			var s = LevelScreen.transform;
			LevelScreen.gameObject.AddComponent<SimpleTouchController>();
			LevelScreen.FadeInAnim = Hangar.Clip("ShipLevelFadeIn");
			LevelScreen.FadeOutAnim = Hangar.Clip("ShipLevelFadeOut");
			LevelScreen.CameraRotation = new Vector3(10f, 30f, 0f);
			LevelScreen.CameraEasing = SplineEasing.QuadEaseInOut;
			LevelScreen.CameraAnimTime = 0.5f;
			LevelScreen.ShipName = Scenes.Go<Text>("ShipName", s);
			LevelScreen.TechLevel = Hangar.Label("TechLevel", s, "Tech level ##1##");
			LevelScreen.Info = Scenes.Typing("Info", s);
			LevelScreen.EntryPrefab = entry;
			// One EntryConfig per tech line, each with a child slot named after the enum, e.g.
			// Shield, and a tutorialIdPrefix built from the enum's text plus an underscore, e.g.
			// "Shield_".
			LevelScreen.Config = new ShipLevelScreen.EntryConfig[Lines.Length];
			for (int i = 0; i < Lines.Length; i++)
				LevelScreen.Config[i] = new ShipLevelScreen.EntryConfig { Container = Scenes.Go(Lines[i].ToString(), s).transform, Type = Lines[i], tutorialIdPrefix = Lines[i] + "_" };
			LevelScreen.ShopScreen = Shop.Screen;
			LevelScreen.NotEnoughCreditsOverlay = Hangar.NotEnoughCredits;

			var ability = Scenes.Go<AbilityLevelEntry>("AbilityLevelEntry", p);
			var a = ability.transform;
			ability.AbilityIconTransform = Scenes.Go("AbilityIcon", a).transform;
			ability.AbilityName = Scenes.Go<Text>("AbilityName", a);
			ability.AbilityDescription = Scenes.Go<Text>("AbilityDescription", a);
			ability.UpgradeDescription = Scenes.Go<Text>("UpgradeDescription", a);
			ability.LevelNumber = Scenes.Go<Text>("LevelNumber", a);
			ability.points = Points(a);
			ability.UpgradeButtons = Buttons(a);
			ability.UpgradeTimer = Scenes.Go<Text>("UpgradeTimer", a);
			ability.MaxedTransform = Maxed(a);
			ability.UpgradeBackground = Scenes.Go("UpgradeBackground", a);
			ability.BuyItemButton = Scenes.Go<Button>("BuyItemButton", a);
			ability.ItemCost = Scenes.Go<Text>("ItemCost", ability.BuyItemButton.transform);
			ability.BuyItemCreditIcon = Scenes.Go<Image>("CreditIcon", ability.BuyItemButton.transform).gameObject;

			AbilityScreen = Scenes.Go<AbilityScreen>("AbilityScreen", p);
			var t = AbilityScreen.transform;
			AbilityScreen.gameObject.AddComponent<SimpleTouchController>();
			AbilityScreen.FadeInAnim = Hangar.Clip("AbilityFadeIn");
			AbilityScreen.FadeOutAnim = Hangar.Clip("AbilityFadeOut");
			// Same camera tilt as the level screen, but turned the other way: -30 degrees against
			// 30.
			AbilityScreen.CameraRotation = new Vector3(10f, -30f, 0f);
			AbilityScreen.CameraEasing = SplineEasing.QuadEaseInOut;
			AbilityScreen.CameraAnimTime = 0.5f;
			AbilityScreen.Prefab = ability;
			// One slot per ship ability, in the ship's order and named after its Type; a ship
			// without abilities gets an empty array.
			var abilities = Configs.Ship.Abilities;
			AbilityScreen.ConsumableTransforms = new Transform[abilities.Length];
			for (int i = 0; i < abilities.Length; i++) AbilityScreen.ConsumableTransforms[i] = Scenes.Go(abilities[i].Type.ToString(), t).transform;
			AbilityScreen.ShopScreen = Shop.Screen;
			AbilityScreen.NotEnoughCreditsOverlay = Hangar.NotEnoughCredits;

			// The mission select screen gets the same AbilityScreen instance that was built above.
			MissionSelect.Screen.AbilityScreen = AbilityScreen;
		}
	}
}
