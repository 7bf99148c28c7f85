// The mission scenes, one per MissionConfig under its SceneId: LevelManager, the screens (in-game overlays, pause menu, level end),
// touch and time control, the HUD, the camera with FlightCamera, the level path and the mission's own script of command groups,
// whose command lists are read from their serialized form as Unity does when it loads a scene.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using aldetor;
using aldetor.ui;

namespace Example
{
	/// <summary>
	/// Registers one scene builder per mission config, keyed by SceneId, and builds those scenes.
	/// The script for each scene is chosen by SceneId from the scripts table. Register first builds
	/// the mission prefabs and the ship, so that every scene reads finished prefabs. Scene creates
	/// the event system, camera, path, HUD, controller, control object and level, all inactive. It
	/// runs the script on the level's transform, then switches everything on in a fixed order with
	/// the level last. The script helpers turn commands into command groups and state machines
	/// chained one after another along the path.
	/// </summary>
	public static class Mission
	{
		/// <summary>The level path runs straight ahead (+z) from the origin; the camera looks down on the level plane (y = 0).</summary>
		const float PathLength = 1500f;

		/// <summary>
		/// Mission1 sends 3 scouts and 4 fighters at enemy level 1. Mission2 sends 5 scouts and 6
		/// fighters at level 3. Mission3 uses its own script.
		/// </summary>
		static readonly Dictionary<string, Action<Transform>> scripts = new Dictionary<string, Action<Transform>>
		{
			{ "Mission1", _level => Script(_level, 3, 4, 1) },
			{ "Mission2", _level => Script(_level, 5, 6, 3) },
			{ "Mission3", TriggerLevel.Script },
		};

		public static void Register()
		{
			MissionPrefabs.Build();
			Ship.Game();
			foreach (var m in Configs.Missions)
			{
				// A config whose SceneId has no entry here makes the dictionary lookup throw
				// KeyNotFoundException during Register.
				var script = scripts[m.SceneId];
				// script is declared inside the loop, so each lambda captures its own mission's
				// script.
				Engine.Scenes[m.SceneId] = () => Scene(script);
			}
		}

		internal static void Scene(Action<Transform> _script)
		{
			var events = Scenes.Go<EventSystem>("EventSystem", null);

			var camera = new GameObject("Main Camera") { tag = "MainCamera" };
			camera.SetActive(false);
			camera.AddComponent<Camera>();
			var flight = camera.AddComponent<FlightCamera>();
			// The camera sits 50 above and 25 ahead of its target. Its 90° pitch about x turns its
			// forward axis to point straight down at the y = 0 plane.
			flight.Offset = new Vector3(0f, 50f, 25f);
			flight.Rotation = new Vector3(90f, 0f, 0f);

			var path = new GameObject("LevelPath") { tag = "LevelPath" };
			path.SetActive(false);
			var spline = path.AddComponent<Spline>();
			// A two-point spline: the origin at time 0 and (0, 0, 1500) at time 1.
			spline.points.Add(new PointWithTime { point = Vector3.zero, time = 0f });
			spline.points.Add(new PointWithTime { point = new Vector3(0f, 0f, PathLength), time = 1f });

			var hud = Hud();
			// Unlike the hangar, the controller is given no default screen, only the in-game
			// overlays prefab.
			var sc = Scenes.Controller(null);
			sc.InGameOverlaysPrefab = MissionPrefabs.Overlays;

			var control = new GameObject("GameControl");
			control.SetActive(false);
			control.AddComponent<TimeManager>();
			control.AddComponent<TouchController>();

			var level = new GameObject("Level");
			level.SetActive(false);
			var lm = level.AddComponent<LevelManager>();
			lm.MissionSuccededOverlay = MissionPrefabs.LevelEnd;
			lm.CollectableStarPrefab = MissionPrefabs.Stars;
			lm.CollectableStarPrefabBig = MissionPrefabs.BigStars;
			lm.WeaponPowerupPrefab = MissionPrefabs.WeaponPowerup;
			lm.HealthHUD = MissionPrefabs.HealthBar;
			// The script runs while the level is still inactive, so every group and state machine
			// exists before any of their components wake.
			_script(level.transform);

			// The activation order is events, camera, path, controller, HUD, time and touch
			// control, tutorial popup, and the level last.
			events.gameObject.SetActive(true);
			camera.SetActive(true);
			path.SetActive(true);
			sc.gameObject.SetActive(true);
			hud.SetActive(true);
			control.SetActive(true);
			Tutorial.Popup().SetActive(true);
			level.SetActive(true);
		}

		/// <summary>The HUD on its own canvas.</summary>
		static GameObject Hud()
		{
			var hud = Scenes.Go<HudController>("Hud", null);
			hud.gameObject.AddComponent<Canvas>();
			var h = hud.transform;
			hud.PauseMenu = MissionPrefabs.PauseMenu;
			hud.EnemyWaveResult = MissionPrefabs.WaveResult;

			hud.pauseButton = Scenes.Go<PauseButton>("PauseButton", h);
			// Button and CanvasGroup are added onto the PauseButton's own object.
			hud.pauseButton.gameObject.AddComponent<Button>();
			hud.pauseButton.gameObject.AddComponent<CanvasGroup>();
			hud.pauseButton.FadeTimeIn = hud.pauseButton.FadeTimeOut = 0.3f;

			var stats = hud.shipStats = Scenes.Go<ShipStats>("ShipStats", h);
			stats.gameObject.AddComponent<CanvasGroup>();
			stats.HealthImage = Scenes.Go<Image>("ShieldBar", stats.transform);
			// Both bar maxima are set to 1.
			stats.HealthMaxValue = stats.EnergyMaxValue = 1f;
			stats.HealthText = Hangar.Label("Shield", stats.transform, "Shield ##1##%");
			// The energy bar sits one level deeper, under an "Energy" child of the stats object.
			stats.EnergyImage = Scenes.Go<Image>("EnergyBar", Scenes.Go("Energy", stats.transform).transform);
			stats.EnergyText = Hangar.Label("EnergyValue", stats.transform, "##1##");
			stats.BatteryButton = Scenes.Go<Button>("BatteryButton", stats.transform);
			stats.BatteryCount = Scenes.Go<Text>("BatteryCount", stats.BatteryButton.transform);
			stats.FadeTimeIn = stats.FadeTimeOut = 0.3f;

			var group = hud.abilityGroup = Scenes.Go<AbilityGroup>("AbilityGroup", h);
			group.ButtonGroup = Scenes.Go<CanvasGroup>("AbilityButtons", group.transform);
			var slots = group.ButtonGroup.transform;
			group.Ability1 = Scenes.Go("Ability1", slots).transform;
			group.Ability2 = Scenes.Go("Ability2", slots).transform;
			group.Ability3 = Scenes.Go("Ability3", slots).transform;
			group.Consumables = new Transform[3];
			// The three consumable slots, "Consumable1" to "Consumable3", sit under the same
			// CanvasGroup as the three ability slots.
			for (int i = 0; i < 3; i++) group.Consumables[i] = Scenes.Go("Consumable" + (i + 1), slots).transform;
			group.FadeTimeIn = group.FadeTimeOut = 0.3f;

			var points = Scenes.Go<PointsDisplay>("PointsDisplay", h);
			points.PointsLabel = Scenes.Go<Text>("Points", points.transform);
			// The labels start at "0", "x1" and "0".
			points.PointsLabel.text = "0";
			points.MultiplierLabel = Scenes.Go<Text>("Multiplier", points.transform);
			points.MultiplierLabel.text = "x1";
			points.PremiumLabel = Scenes.Go<Text>("Stars", points.transform);
			points.PremiumLabel.text = "0";
			points.WeaponSegments = new Image[3];
			for (int i = 0; i < 3; i++) points.WeaponSegments[i] = Scenes.Go<Image>("WeaponSegment" + (i + 1), points.transform);

			hud.DamageIndicator = Scenes.Go<HudDamageIndicator>("DamageIndicator", h);
			// An alpha of 0 keeps the damage indicator invisible until it fades in.
			hud.DamageIndicator.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
			hud.DamageIndicator.FadeTime = 0.2f;

			hud.TimeShiftStats = Scenes.Go<TimeshiftStats>("TimeShiftStats", h);
			hud.TimeShiftStats.ShieldGroup = Scenes.Go("TimeShift", hud.TimeShiftStats.transform);
			hud.TimeShiftStats.ShieldImage = Scenes.Go<Image>("TimeShiftBar", hud.TimeShiftStats.ShieldGroup.transform);
			hud.TimeShiftStats.ShieldMaxValue = 1f;
			Scenes.Go<Text>("TimeShiftLabel", hud.TimeShiftStats.ShieldGroup.transform).text = "Time shift";

			// The EnergyUI's label is a sibling Text under the HUD root, not a child of the
			// EnergyDisplay.
			Scenes.Go<EnergyUI>("EnergyDisplay", h).EnergyLabel = Scenes.Go<Text>("Energy", h);

			hud.BlackPanel = Scenes.Go<CanvasGroup>("BlackPanel", h);
			// The black panel starts inactive.
			hud.BlackPanel.gameObject.SetActive(false);
			hud.DebugText = Scenes.Go<Text>("DebugText", h);
			return hud.gameObject;
		}

		// ----- the mission scripts -----

		internal static T Child<T>(string _name, Transform _parent) where T : Component
		{
			var g = new GameObject(_name);
			// Passing false keeps the child's local position, rotation and scale, so it sits at
			// its parent's origin until moved.
			g.transform.SetParent(_parent, false);
			return g.AddComponent<T>();
		}

		internal static CommandGroup Group(Transform _level, string _name, float _z, CommandGroupStartBehaviour _start, ComboGroup _combo)
		{
			var g = Child<CommandGroup>(_name, _level);
			// _z is the group's distance along the path, which runs along +z.
			g.transform.localPosition = new Vector3(0f, 0f, _z);
			g.StartBehaviour = _start;
			g.Combo = _combo;
			return g;
		}

		/// <summary>A state machine at _at (relative to its group or other parent), run _count times _delay apart, with the command list as the scene stores it.</summary>
		internal static CommandStateMachine Machine(Component _parent, string _name, Vector3 _at, int _count, float _delay, params ICommand[] _commands)
		{
			var m = Child<CommandStateMachine>(_name, _parent.transform);
			m.transform.localPosition = _at;
			// Repeat is set only for counts above 1, so a count of 1 runs the machine once.
			m.Repeat = _count > 1;
			m.Count = _count;
			m.Delay = _delay;
			// Each command is serialized into serializedCommands in argument order, and
			// OnAfterDeserialize then rebuilds the runtime commands from that list. The order of
			// _commands is therefore the order the machine stores.
			foreach (var c in _commands) m.serializedCommands.Add(c.Serialize());
			m.OnAfterDeserialize();
			return m;
		}

		/// <summary>
		/// _onGround sets IgnoreRelativeMovement. It is used for the turrets.
		/// </summary>
		internal static InstantiateObjectCmd Spawn(UniqueId _prefab, bool _onGround = false) =>
			new InstantiateObjectCmd { Prefab = _prefab, IgnoreRelativeMovement = _onGround, DestroyMode = CommandContextDestroyMode.OutOfScreen };

		/// <summary>A flight over _seconds through points relative to the ship's place on the path.</summary>
		internal static MoveOnSplineCmd Fly(float _seconds, params Vector3[] _points)
		{
			var fly = new MoveOnSplineCmd();
			// Times are spread evenly from 0 to _seconds. For example, 4 points over 7 s get times
			// 0, 2.33, 4.67 and 7. At least two points are needed, since the divisor is Length −
			// 1.
			for (int i = 0; i < _points.Length; i++) fly.points.Add(new PointWithTime { point = _points[i], time = _seconds * i / (_points.Length - 1) });
			return fly;
		}

		/// <summary>
		/// Uses QuadOut easing. The boss and turret scripts use a zero-second tween as their first
		/// placement.
		/// </summary>
		internal static TweenToCmd Tween(Vector3 _to, float _seconds) => new TweenToCmd { position = _to, duration = _seconds, easing = aldetor.util.SplineEasing.QuadOut };

		/// <summary>A chain of waves from the start (scouts, then fighters, one of them carrying the weapon power-up, then the boss) and
		/// two ground turrets that open fire where the ship reaches them; a message once they are all done and one when the ship is lost.</summary>
		static void Script(Transform _level, int _scouts, int _fighters, int _enemyLevel)
		{
			// The level's EnemyBalancing carries the script's _enemyLevel.
			_level.gameObject.AddComponent<EnemyBalancing>().GlobalLevel = _enemyLevel;

			// Only the scouts group is active on start. The others follow through
			// NextCommandGroup: scouts, then fighters, then the boss fight.
			var scouts = Group(_level, "Scouts", 0f, CommandGroupStartBehaviour.LevelEnd, ComboGroup.Combo_1);
			scouts.ActivateOnStart = true;
			// Each scout waits 4 s, spawns, arms its weapon and flies 7 s from (−25, 60) across to
			// (45, 10). The scouts run _scouts times, 0.8 s apart.
			Machine(scouts, "Scout", Vector3.zero, _scouts, 0.8f, new WaitCmd { Duration = 4f }, Spawn(MissionPrefabs.Fighter), new ActivateWeaponCmd(),
				Fly(7f, new Vector3(-25f, 0f, 60f), new Vector3(-8f, 0f, 40f), new Vector3(4f, 0f, 30f), new Vector3(45f, 0f, 10f)));

			var fighters = scouts.NextCommandGroup = Group(_level, "Fighters", 0f, CommandGroupStartBehaviour.LevelEnd, ComboGroup.Combo_3);
			// The fighters mirror the scouts' route, from (25, 60) to (−45, 10), and run _fighters
			// times, 0.6 s apart.
			var wave = Machine(fighters, "Fighter", Vector3.zero, _fighters, 0.6f, Spawn(MissionPrefabs.Fighter), new ActivateWeaponCmd(),
				Fly(7f, new Vector3(25f, 0f, 60f), new Vector3(8f, 0f, 40f), new Vector3(-4f, 0f, 30f), new Vector3(-45f, 0f, 10f)));
			wave.DropsWeaponPowerup = true;
			// The enemy that drops the power-up is picked by WeaponPowerupEnemy = 2.
			wave.WeaponPowerupEnemy = 2;

			var boss = fighters.NextCommandGroup = Group(_level, "BossFight", 0f, CommandGroupStartBehaviour.LevelEnd, ComboGroup.Combo_Boss);
			// The boss is set at z 70, tweened to z 40 over 2 s, activated, and then held by a 600
			// s wait.
			Machine(boss, "Boss", Vector3.zero, 1, 0f, Spawn(MissionPrefabs.Boss), Tween(new Vector3(0f, 0f, 70f), 0f), Tween(new Vector3(0f, 0f, 40f), 2f),
				new ActivateBossCmd(), new WaitCmd { Duration = 600f });

			// The turret group stands 200 along the path and starts by Position. Its two turrets
			// sit at x −10 and +10, 50 further ahead.
			var turrets = Group(_level, "Turrets", 200f, CommandGroupStartBehaviour.Position, ComboGroup.Combo_2);
			foreach (float x in new[] { -10f, 10f })
				Machine(turrets, x < 0 ? "LeftTurret" : "RightTurret", new Vector3(x, 0f, 50f), 1, 0f, Spawn(MissionPrefabs.Turret, true), Tween(Vector3.zero, 0f),
					new ActivateWeaponCmd(), new WaitCmd { Duration = 60f });

			// Two more groups start on PlayerWon and PlayerDeath, and each shows a 2 s popup.
			Machine(Group(_level, "Victory", 0f, CommandGroupStartBehaviour.PlayerWon, ComboGroup.Combo_1), "Message", Vector3.zero, 1, 0f,
				new ShowTutorialPopupCmd { Text = "Sector cleared. Warp drive charging.", Duration = 2f });
			Machine(Group(_level, "Mayday", 0f, CommandGroupStartBehaviour.PlayerDeath, ComboGroup.Combo_1), "Message", Vector3.zero, 1, 0f,
				new ShowTutorialPopupCmd { Text = "Mayday! The Falcon is going down.", Duration = 2f });
		}
	}
}
