// The trigger level: the last sector's scene (Mission3), scripted with the trigger volumes of src/Assets/Scripts/Trigger instead of
// command groups. Boxes on the Trigger layer across the path, which the ship flies into: an ambush of state machines (ActivatableTrigger),
// a formation flying its own paths (EnemyFormationTrigger), two tutorial selections that pause the game (TutorialEventTrigger, and
// TutorialTrigger with its popup), the boss (BossTrigger) and the level end (LevelTrigger), after which LevelFinishedController offers
// Next (the first sector's scene, as the chain has no later one) and Hangar. The scene's PooledObjectManager holds the pools of what the triggers spawn.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using aldetor;

namespace Example
{
	public static class TriggerLevel
	{
		/// <summary>The formation's fighter, which a SplineMover carries along its path; made at the first load after each Setup.</summary>
		static UniqueId raider;

		/// <summary>A box across the path at _z that the ship's collider enters.</summary>
		static T Box<T>(string _name, Transform _level, float _z) where T : Component
		{
			// The box goes on the Trigger layer, 60 wide, 10 high and 4 deep, so the ship cannot
			// pass beside it.
			var g = new GameObject(_name) { layer = MissionPrefabs.Trigger };
			g.transform.SetParent(_level, false);
			g.transform.localPosition = new Vector3(0f, 0f, _z);
			var box = g.AddComponent<BoxCollider>();
			box.size = new Vector3(60f, 10f, 4f);
			box.isTrigger = true;
			return g.AddComponent<T>();
		}

		/// <summary>A formation path (points relative to the ship, seconds), under the trigger that SplineMover measures it from.</summary>
		static EnemyPath Path(EnemyFormationTrigger _trigger, float _x, float _delay)
		{
			var spline = Mission.Child<Spline>("FormationPath", _trigger.transform);
			spline.withTiming = true;
			// For _x = 8 the path runs (8, 0, 56) at 0 s, (4, 0, 24) at 4 s and (8, 0, -8) at 8 s.
			spline.points.Add(new PointWithTime { point = new Vector3(_x, 0f, 56f), time = 0f });
			spline.points.Add(new PointWithTime { point = new Vector3(_x * 0.5f, 0f, 24f), time = 4f });
			spline.points.Add(new PointWithTime { point = new Vector3(_x, 0f, -8f), time = 8f });
			return new EnemyPath { path = spline, EnemyObj = raider, delay = _delay };
		}

		public static void Script(Transform _level)
		{
			// The raider reuses the fighter's projectile, so both share one bullet pool.
			var bullet = MissionPrefabs.Fighter.GetComponentInChildren<BurstProjectileWeapon>().Projectile;
			// The raider is made once and kept in the static field. Later loads reuse it.
			if (raider == null)
			{
				raider = MissionPrefabs.Foe("Raider", "raider", null, 4f, 10f, 100, 1f, bullet, 1.5f).GetComponent<UniqueId>();
				raider.gameObject.AddComponent<SplineMover>();
			}
			_level.gameObject.AddComponent<LevelConfiguration>().EnemyBaseLevel = 2;
			var pools = Mission.Child<PooledObjectManager>("PooledObjectManager", _level);
			// The pool sizes are how many copies of each prefab the pool manager holds for this
			// scene.
			foreach (var (prefab, count) in new[] { (MissionPrefabs.Fighter, 4), (raider, 3), (MissionPrefabs.Boss, 1), (bullet, 30), (MissionPrefabs.Explosions.HighQuality, 8) })
				pools.PooledObjects.Add(new PooledObjectManager.PooledObjectConfig { PrefabObj = prefab, Count = count });

			// the ambush: two pairs of fighters crossing ahead, from state machines that the trigger shows and activates
			var ambush = Scenes.Go("Ambush", _level);
			Mission.Machine(ambush.transform, "LeftPair", Vector3.zero, 2, 0.7f, Mission.Spawn(MissionPrefabs.Fighter), new ActivateWeaponCmd(),
				Mission.Fly(6f, new Vector3(-22f, 0f, 50f), new Vector3(-6f, 0f, 34f), new Vector3(10f, 0f, 30f), new Vector3(30f, 0f, 44f)));
			Mission.Machine(ambush.transform, "RightPair", Vector3.zero, 2, 0.7f, Mission.Spawn(MissionPrefabs.Fighter), new ActivateWeaponCmd(),
				Mission.Fly(6f, new Vector3(22f, 0f, 50f), new Vector3(6f, 0f, 34f), new Vector3(-10f, 0f, 30f), new Vector3(-30f, 0f, 44f)));
			// The ambush and its tutorial sit at the same z of 100, so one crossing fires both.
			// The formation and its tutorial share z = 150 the same way.
			Box<ActivatableTrigger>("AmbushTrigger", _level, 100f).Config = new List<FSMTriggerConfig> { new FSMTriggerConfig { obj = ambush, delay = 0.5f } };
			var mark = Box<TutorialEventTrigger>("AmbushTutorial", _level, 100f);
			mark.TriggerObject = MissionPrefabs.Fighter;
			(mark.ViewPortMin, mark.ViewPortMax) = (new Vector2(0.2f, 0.5f), new Vector2(0.8f, 0.95f));
			mark.PauseGame = mark.Modal = true;

			var formation = Box<EnemyFormationTrigger>("FormationTrigger", _level, 150f);
			formation.enemyList.Add(Path(formation, 0f, 0f));
			formation.enemyList.Add(Path(formation, -8f, 0.4f));
			formation.enemyList.Add(Path(formation, 8f, 0.4f));
			var tutorial = Box<TutorialTrigger>("FormationTutorial", _level, 150f);
			tutorial.WaitForTrigger = tutorial.ShowPopup = tutorial.ShowMarker = tutorial.PauseGame = tutorial.Modal = true;
			tutorial.TriggerObject = raider;
			(tutorial.SearchViewportMin, tutorial.SearchViewportMax) = (new Vector2(0.3f, 0.4f), new Vector2(0.7f, 0.9f));
			tutorial.Text = "The leader first: shoot it down!";

			var boss = Box<BossTrigger>("BossTrigger", _level, 200f);
			boss.enemyId = MissionPrefabs.Boss.ID;
			boss.offset = new Vector3(0f, 0f, 45f);

			// Configs.Missions[0] is mission1, whose SceneId is "Mission1".
			Box<LevelTrigger>("LevelTrigger", _level, 290f).LevelName = Configs.Missions[0].SceneId; // the last sector: Next goes back to the first
			var end = Mission.Child<LevelFinishedController>("LevelFinished", _level);
			end.UI = Scenes.Go<CanvasGroup>("LevelFinishedScreen", end.transform);
			Scenes.Go<Text>("LevelFinishedTitle", end.UI.transform).text = "Sector passed";
			end.NextLevelButton = Scenes.Go<Button>("NextLevelButton", end.UI.transform);
			end.HangerButton = Scenes.Go<Button>("HangarButton", end.UI.transform);
			// The end screen and the loading panel start hidden.
			end.UI.gameObject.SetActive(false);
			end.LoadingPanel = Scenes.Go("LoadingPanel", end.transform);
			Scenes.Go<Text>("LoadingText", end.LoadingPanel.transform).text = "Loading";
			end.LoadingPanel.SetActive(false);
		}
	}
}
