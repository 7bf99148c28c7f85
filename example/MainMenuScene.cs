// The legacy main menu, reached only as a first scene: "MainMenu" with MainMenu (ship, weapon and mission selection), the level
// list, GameStateManager, the LoadingCanvas, and a ScreenController whose bottom bar opens the old mission list and the equip-power-ups screen; the ability type configs.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using aldetor;
using aldetor.ui;
using static Example.Scenes;

namespace Example
{
	/// <summary>
	/// Builds the shared prefabs once in Register; Build then creates a fresh scene each time
	/// "MainMenu" loads and links it to those prefabs.
	/// </summary>
	public static class MainMenuScene
	{
		/// <summary>
		/// Bottom bar prefab, later handed to the scene's ScreenController; it holds the mission
		/// screen and the equip screen.
		/// </summary>
		static BottomMenuHud bottomMenu;
		/// <summary>
		/// One prefab shared by the bottom bar and by the ship selection's missions button.
		/// </summary>
		static MissionSelectScreenController missions;

		/// <summary>Registers the prefabs (under Scenes' prefab root) and the "MainMenu" builder. The inventory lists the energy abilities (Configs.EnergyAbilities).</summary>
		public static void Register()
		{
			// Must run before any Build, because Build reads the static prefab fields.
			BuildPrefabs();
			Engine.Scenes["MainMenu"] = Build;
		}

		/// <summary>A power-up entry (inventory item or drop slot) at (_x, _y) under _parent.</summary>
		static PowerupGroupEntry Entry(string _name, Transform _parent, float _x, float _y)
		{
			// The added Button makes each entry clickable. The image is 120×120, with level and
			// amount labels as children.
			var e = Go<PowerupGroupEntry>(_name, _parent);
			e.transform.localPosition = new Vector3(_x, _y, 0);
			e.gameObject.AddComponent<Button>();
			e.PowerupImage = Go<Image>("PowerupImage", e.transform);
			e.PowerupImage.rectTransform.sizeDelta = new Vector2(120, 120);
			e.LevelLabel = Go<Text>("LevelLabel", e.transform);
			e.AmountLabel = Go<Text>("AmountLabel", e.transform);
			return e;
		}

		static void BuildPrefabs()
		{
			// Template for the mission screen's buttons: a name label and a highlight image.
			var missionButton = Go<MissionSelectionButton>("MissionButton", prefabs);
			missionButton.gameObject.AddComponent<Button>();
			missionButton.Name = Go<Text>("Name", missionButton.transform);
			missionButton.Highlight = Go<Image>("Highlight", missionButton.transform);

			missions = Go<MissionSelectScreenController>("MissionSelectScreen", prefabs);
			missions.UI = Go("UI", missions.transform);
			// UI starts hidden, and the proceed button and the slots sit under it, so the screen
			// stays hidden until UI is switched on.
			missions.UI.SetActive(false);
			missions.ProceedButton = Go<Button>("ProceedButton", missions.UI.transform);
			missions.MissionButtonPrefab = missionButton;
			missions.MissionButtonTransforms = new Transform[3];
			// Three slots, one for each mission in the chain.
			for (int i = 0; i < 3; i++) missions.MissionButtonTransforms[i] = Go("MissionSlot" + i, missions.UI.transform).transform;
			missions.FadeInClip = Hangar.Clip("FadeIn");
			missions.FadeOutClip = Hangar.Clip("FadeOut");

			var inventory = Go<InventoryControll>("InventoryControll", prefabs);
			var inv = inventory.transform;
			// One tab per ability type, the same three types Configs makes AbilityTypeConfig
			// assets for.
			AbilityType[] tabs = { AbilityType.Drone, AbilityType.Missile, AbilityType.Shield };
			inventory.ButtonConfigs = new InventoryControllButtonConfig[tabs.Length];
			for (int k = 0; k < tabs.Length; k++)
				inventory.ButtonConfigs[k] = new InventoryControllButtonConfig { button = Go<Button>(tabs[k] + "Tab", inv), type = tabs[k] };
			inventory.AbilityTypeName = Go<Text>("AbilityTypeName", inv);
			inventory.AbilityDescription = Typing("AbilityDescription", inv);
			inventory.PowerupEntryPrefab = Entry("PowerupEntry", prefabs, 0, 0).gameObject;
			// Four slots 160 apart, at x = -240, -80, 80 and 240.
			inventory.ItemSlots = new Transform[4];
			for (int k = 0; k < 4; k++)
			{
				inventory.ItemSlots[k] = Go("ItemSlot" + k, inv).transform;
				inventory.ItemSlots[k].localPosition = new Vector3(160 * k - 240, 0, 0);
			}

			// Four drop slots at y = 300 use the same x spacing as the item slots, so each slot
			// lines up above an inventory slot; DropAllowed marks them as targets.
			var equip = Go<EquipPowerupsScreenController>("EquipPowerupsScreen", prefabs);
			equip.PowerupDropSlots = new List<PowerupGroupEntry>();
			for (int k = 0; k < 4; k++)
			{
				var slot = Entry("DropSlot" + k, equip.transform, 160 * k - 240, 300);
				slot.DropAllowed = true;
				equip.PowerupDropSlots.Add(slot);
			}
			// The equip screen gets the inventory as a prefab and places it at the Inventory
			// anchor 200 below the centre.
			equip.InventoryControllPrefab = inventory;
			equip.InventoryTransform = Go("Inventory", equip.transform).transform;
			equip.InventoryTransform.localPosition = new Vector3(0, -200, 0);
			equip.StartButton = Go<Button>("StartButton", equip.transform);
			equip.AutoEquipButton = Go<Button>("AutoEquipButton", equip.transform);

			// The bottom bar gets four buttons; its mission and inventory screens are the prefabs
			// built above, with fade clips from Hangar.Clip.
			bottomMenu = Go<BottomMenuHud>("BottomMenuHud", prefabs);
			var b = bottomMenu.transform;
			bottomMenu.ShopButton = Go<Button>("ShopButton", b);
			bottomMenu.InventoryButton = Go<Button>("InventoryButton", b);
			bottomMenu.MissionsButton = Go<Button>("MissionsButton", b);
			bottomMenu.LevelButton = Go<Button>("LevelButton", b);
			bottomMenu.MissionScreen = missions;
			bottomMenu.InventoryScreen = equip;
			bottomMenu.FadeInClip = Hangar.Clip("FadeIn");
			bottomMenu.FadeOutClip = Hangar.Clip("FadeOut");
		}

		/// <summary>
		/// Builds the four step buttons and the display; the weapon and mission selections each get
		/// their own copy.
		/// </summary>
		static LevelInputField LevelInput(Transform _parent)
		{
			var l = Go<LevelInputField>("LevelInput", _parent);
			l.UpButton = Go<Button>("UpButton", l.transform);
			l.Up5Button = Go<Button>("Up5Button", l.transform);
			l.DownButton = Go<Button>("DownButton", l.transform);
			l.Down5Button = Go<Button>("Down5Button", l.transform);
			l.LevelDisplay = Go<Text>("LevelDisplay", l.transform);
			return l;
		}

		/// <summary>
		/// One Button per name, added to the group in the order given.
		/// </summary>
		static ButtonGroup Group(Transform _parent, params string[] _names)
		{
			var g = Go<ButtonGroup>("ButtonGroup", _parent);
			foreach (string n in _names) g.buttons.Add(Go<Button>(n, g.transform));
			return g;
		}

		/// <summary>
		/// The roots are switched active only at the end, after every reference has been wired.
		/// </summary>
		static void Build()
		{
			var events = Go<EventSystem>("EventSystem", null);
			var state = Go<GameStateManager>("GameStateManager", null);
			var canvas = Go<Canvas>("Canvas", null);
			var t = canvas.transform;
			var menu = canvas.gameObject.AddComponent<MainMenu>();

			var levels = Go<LevelSelection>("LevelSelection", t);
			levels.UI = Go("UI", levels.transform);
			levels.UI.SetActive(false);
			levels.config = new List<LevelSelectionConfig>();
			// Buttons Level1 to Level3 load "Mission1" to "Mission3", which are the SceneIds of
			// the missions in Configs.
			for (int i = 1; i <= 3; i++)
				levels.config.Add(new LevelSelectionConfig { ButtonObj = Go<Button>("Level" + i, levels.UI.transform), LevelName = "Mission" + i });
			levels.OKButton = Go<Button>("OKButton", levels.UI.transform);
			levels.BackButton = Go<Button>("BackButton", levels.UI.transform);

			// The level list and the loading panel lie beside the ship selection, so they stay up when MainMenu moves on to the weapons.
			menu.ShipSelection = Go<ShipSelectionScreen>("ShipSelection", t);
			var s = menu.ShipSelection.transform;
			menu.ShipSelection.Ships = new List<ButtonWithGO>();
			// ShipId is the lowercased name; "falcon" matches Configs.Ship.id.
			foreach (string ship in new[] { "Falcon", "Hawk" })
				menu.ShipSelection.Ships.Add(new ButtonWithGO { Button = Go<Button>(ship + "Button", s), GO = Go(ship, s), ShipId = ship.ToLowerInvariant() });
			menu.ShipSelection.NextButton = Go<Button>("NextButton", s);
			menu.ShipSelection.LevelSelector = levels;
			menu.ShipSelection.LoadingPanel = Go("LoadingPanel", t);
			// The loading panel starts hidden.
			menu.ShipSelection.LoadingPanel.SetActive(false);
			menu.ShipSelection.MissionsButton = Go<Button>("MissionsButton", s);
			menu.ShipSelection.MissionSelectionScreen = missions;

			menu.WeaponSelection = Go<WeaponSelectionScreen>("WeaponSelection", t);
			var w = menu.WeaponSelection.transform;
			menu.WeaponSelection.WeaponGroup = Group(w, "FocusWeapon", "AreaWeapon", "SecondaryWeapon");
			menu.WeaponSelection.LevelInput = LevelInput(w);
			menu.WeaponSelection.NextButton = Go<Button>("NextButton", w);

			menu.MissionSelection = Go<MissionSelectionScreen>("MissionSelection", t);
			var m = menu.MissionSelection.transform;
			menu.MissionSelection.MissionGroup = Group(m, "Mission1", "Mission2", "Mission3");
			menu.MissionSelection.LevelSelection = LevelInput(m);
			menu.MissionSelection.NextButton = Go<Button>("NextButton", m);

			// The ScreenController receives the bottom bar prefab; Loading builds the
			// LoadingCanvas.
			var sc = Controller(null);
			sc.BottomMenuHudPrefab = bottomMenu;
			var lc = Loading();

			events.gameObject.SetActive(true);
			state.gameObject.SetActive(true);
			canvas.gameObject.SetActive(true);
			sc.gameObject.SetActive(true);
			lc.gameObject.SetActive(true);
		}
	}
}
