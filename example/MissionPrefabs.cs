// The mission's prefabs: explosions, projectiles, the enemies (a fighter, a ground turret, a boss of three parts) with their balancing,
// the star collectables and the weapon power-up, the enemy health bar, the wave result, the in-game overlays, the pause menu with its
// abort confirmation and the level end screen. Made anew with each Setup under Scenes.prefabs.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using aldetor;
using aldetor.balancing;
using aldetor.ui;
using aldetor.ui.settings;

namespace Example
{
	/// <summary>
	/// Builds the mission prefabs under Scenes.prefabs and publishes them in static fields that the
	/// mission scenes and scripts read. Build runs in dependency order. The explosion comes first
	/// because Foe reads Explosions; the enemy bullet precedes the enemies that fire it; the boss
	/// is assembled from Foe parts; the abort overlay precedes the pause menu that holds it. Body,
	/// Model, Bullet, Gun and Foe are the shared builders. Every enemy gets per-category, per-level
	/// health and points tables. EnergyAbilities pairs three ability prefabs with their buttons in
	/// Configs.EnergyAbilities, by index.
	/// </summary>
	public static class MissionPrefabs
	{
		/// <summary>
		/// Layer numbers given to the bodies below: the player shield, enemies, missiles, enemy
		/// bullets, and collectables.
		/// </summary>
		internal const int Player = 8, Enemy = 9, PlayerProjectile = 10, EnemyProjectile = 11, Trigger = 12;

		internal static QualityAwareExplosion Explosions;
		/// <summary>
		/// UniqueId handles that Spawn and the level use to name what to create.
		/// </summary>
		internal static UniqueId Fighter, Turret, Boss, WeaponPowerup, HealthBar;
		internal static QualityAwareCollectable Stars, BigStars;
		internal static EnemyWaveResultController WaveResult;
		internal static InGameOverlaysController Overlays;
		internal static MissionSettingsScreen PauseMenu;
		internal static LevelEndScreen LevelEnd;
		/// <summary>
		/// Set in EnergyAbilities.
		/// </summary>
		internal static PlayerShield PlayerShield;

		/// <summary>A pooled body: a UniqueId, a kinematic Rigidbody and a box collider on _layer.</summary>
		internal static GameObject Body(string _name, string _id, int _layer, float _size, bool _trigger, Transform _parent = null)
		{
			var g = new GameObject(_name) { layer = _layer };
			// Without a parent, the body goes under the prefab root.
			g.transform.SetParent(_parent ?? Scenes.prefabs, false);
			// A null _id adds no UniqueId. The boss's wings and core pass null, so only the Boss
			// root carries one.
			if (_id != null) g.AddComponent<UniqueId>().ID = _id;
			var body = g.AddComponent<Rigidbody>();
			body.isKinematic = true;
			body.useGravity = false;
			var box = g.AddComponent<BoxCollider>();
			// The box is _size wide and deep but 1 tall, flat on the level plane.
			box.size = new Vector3(_size, 1f, _size);
			box.isTrigger = _trigger;
			return g;
		}

		/// <summary>A blank model (the renderer the health bar and the materials need).</summary>
		internal static Transform Model(Transform _parent)
		{
			var model = new GameObject("Model");
			model.transform.SetParent(_parent, false);
			// Each model gets its own new Material, using the shader found by name.
			model.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("aldetor/Enemy/Default"));
			return model.transform;
		}

		internal static UniqueId Bullet(string _name, string _id, int _layer)
		{
			var g = Body(_name, _id, _layer, 0.5f, true);
			g.AddComponent<Projectile>().relative = true;
			// The UniqueId comes from Body, so _id must not be null here.
			return g.GetComponent<UniqueId>();
		}

		internal static BurstProjectileWeapon Gun(Transform _parent, UniqueId _bullet, float _damage, float _speed, int _magazine, float _burstDelay, float _reload)
		{
			var gun = Mission.Child<BurstProjectileWeapon>("Gun", _parent);
			gun.Projectile = _bullet;
			gun.Damage = _damage;
			gun.BulletSpeed = _speed;
			// Every gun's bullets last 3 s, deal Projectile damage, and start with an empty
			// control-point list.
			gun.LifeTime = 3f;
			gun.MagazineSize = _magazine;
			gun.BurstDelay = _burstDelay;
			gun.ReloadTime = _reload;
			gun.ProjectileDamageType = DamageType.Projectile;
			gun.ControllPoints = new List<Vector3>();
			return gun;
		}

		/// <summary>An enemy (or boss part): Enemy with its balancing per category, Destructible, collision damage, a model and a gun.</summary>
		internal static GameObject Foe(string _name, string _id, Transform _parent, float _size, float _health, int _points, float _stars, UniqueId _bullet, float _reload)
		{
			var g = Body(_name, _id, Enemy, _size, true, _parent);
			Model(g.transform);
			var enemy = g.AddComponent<aldetor.Enemy>();
			enemy.CollectableStarDistribution = _stars;
			enemy.balancing = new EnemyBalancingProvider();
			// Four categories times five levels. Health is _health × (1 + 0.5c) × (1 + 0.25(level
			// − 1)); for the fighter (10), c = 3 at level 5 gives 10 × 2.5 × 2 = 50. Points are
			// _points × (c + 1) × level; for the fighter, 100 × 4 × 5 = 2000.
			for (int c = 0; c < 4; c++)
			{
				var health = new HealthBalancing();
				var points = new PointsBalancing();
				health.SetCategory((MissionCategory)c);
				points.SetCategory((MissionCategory)c);
				for (int level = 1; level <= 5; level++)
				{
					health.health.Set(level, _health * (1 + 0.5f * c) * (1 + 0.25f * (level - 1)));
					points.points.Set(level, _points * (c + 1) * level);
				}
				enemy.balancing.data.Add(health);
				enemy.balancing.data.Add(points);
			}
			g.AddComponent<Destructible>().ExplosionPrefab = Explosions;
			g.AddComponent<CollisionDamage>().Damage = 20f;
			// Every foe fires 5-damage bullets at speed 12, one per burst, after a 0.5 s start
			// delay. Only the reload time differs per foe.
			var gun = Gun(g.transform, _bullet, 5f, 12f, 1, 0.1f, _reload);
			gun.StartDelay = 0.5f;
			gun.TargetPlayer = true;
			// A 180° target angle lets the gun aim at the player from any side.
			gun.MaxTargetAngle = 180f;
			return g;
		}

		static QualityAwareCollectable Collectable(string _name, string _id, int _stars)
		{
			var g = Body(_name, _id, Trigger, 1f, true);
			var item = g.AddComponent<CollectableItem>();
			item.floatingSpeed = 6f;
			item.MagnetSpeed = 30f;
			// Only a positive _stars adds IncStarsBehaviour. The power-up passes 0.
			if (_stars > 0) g.AddComponent<IncStarsBehaviour>().count = _stars;
			var quality = g.AddComponent<QualityAwareCollectable>();
			// High and low quality both point to the collectable's own UniqueId.
			quality.HighQuality = quality.LowQuality = g.GetComponent<UniqueId>();
			return quality;
		}

		public static void Build()
		{
			var p = Scenes.prefabs;

			// The explosion is built directly, not through Body, so it has no collider or
			// Rigidbody.
			var explosion = new GameObject("Explosion") { tag = "Explosion" };
			explosion.transform.SetParent(p, false);
			explosion.AddComponent<UniqueId>().ID = "explosion";
			var blast = explosion.AddComponent<OneTimeExplosion>();
			blast.particles = new[] { explosion.AddComponent<ParticleSystem>() };
			blast.particles[0].duration = 0.5f;
			blast.ExplosionMaxTime = 0.2f;
			blast.CameraShake = true;
			blast.ShakeIntensity = 0.5f;
			Explosions = explosion.AddComponent<QualityAwareExplosion>();
			// All three quality levels use the same explosion.
			Explosions.HighQuality = Explosions.MediumQuality = Explosions.LowQuality = explosion.GetComponent<UniqueId>();

			var bullet = Bullet("EnemyBullet", "enemy_bullet", EnemyProjectile);
			// The fighter is a size-4 foe with 10 health, 100 points, star distribution 1, and a
			// 1.5 s reload.
			Fighter = Foe("Fighter", "fighter", null, 4f, 10f, 100, 1f, bullet, 1.5f).GetComponent<UniqueId>();

			var turret = Foe("Turret", "turret", null, 3f, 30f, 200, 2f, bullet, 2f);
			// GetComponentInChildren finds the "Gun" child that Foe added. The turret gun turns at
			// 90 and the boss core's at 60.
			turret.GetComponentInChildren<BurstProjectileWeapon>().gameObject.AddComponent<PlayerTargetingTurrent>().RotationSpeed = 90f;
			Turret = turret.GetComponent<UniqueId>();

			// the boss: two wings, then the core, which opens (an animation) once both wings are destroyed
			var boss = new GameObject("Boss");
			boss.transform.SetParent(p, false);
			Boss = boss.AddComponent<UniqueId>();
			Boss.ID = "boss";
			boss.SetActive(false); // saved inactive: a pool filled as a scene loads wakes its copies only when they are spawned, once LevelManager (read by Boss.OnEnable) runs
			boss.AddComponent<aldetor.Boss>();
			var wings = new BossPart[2];
			for (int i = 0; i < 2; i++)
			{
				// The two wings have 60 health and 500 points, and are set 7 units to either side
				// of the boss root.
				var wing = Foe(i == 0 ? "LeftWing" : "RightWing", null, boss.transform, 4f, 60f, 500, 1f, bullet, 1f);
				wing.transform.localPosition = new Vector3(i == 0 ? 7f : -7f, 0f, 0f);
				wings[i] = wing.AddComponent<BossPart>();
			}
			var core = Foe("Core", null, boss.transform, 5f, 100f, 2000, 2f, bullet, 0.8f);
			core.GetComponentInChildren<BurstProjectileWeapon>().gameObject.AddComponent<PlayerTargetingTurrent>().RotationSpeed = 60f;
			var part = core.AddComponent<BossPart>();
			// The core depends on both wings. Its 1 s "CoreOpen" clip is added under that same
			// name.
			part.Dependency = wings;
			part.animation = core.AddComponent<Animation>();
			part.animation.AddClip(Hangar.Clip("CoreOpen", 1f), "CoreOpen");

			// The small star counts 1 and the big star 5.
			Stars = Collectable("Star", "star", 1);
			BigStars = Collectable("BigStar", "star_big", 5);
			var powerup = Collectable("WeaponPowerup", "weapon_powerup", 0);
			// The power-up lowers Focus weapons' reload by 0.1.
			var reload = powerup.gameObject.AddComponent<DecReloadTime>();
			reload.Filter = WeaponType.Focus;
			reload.value = 0.1f;
			WeaponPowerup = powerup.GetComponent<UniqueId>();

			var bar = Scenes.Go<EnemyHealthBar>("EnemyHealthBar", p);
			bar.gameObject.AddComponent<CanvasGroup>();
			bar.Bar = Scenes.Go<RectTransform>("Bar", bar.transform);
			Scenes.Go<Text>("Enemy", bar.transform).text = "health bar";
			HealthBar = bar.gameObject.AddComponent<UniqueId>();
			HealthBar.ID = "health_bar";

			WaveResult = Scenes.Go<EnemyWaveResultController>("EnemyWaveResult", p);
			WaveResult.UI = Scenes.Go("Banner", WaveResult.transform);
			WaveResult.CountLabel = Scenes.Go<Text>("WaveResult", WaveResult.UI.transform);
			// The wave result's Animation gets a 2 s "WaveResultShow" clip.
			WaveResult.gameObject.AddComponent<Animation>().AddClip(Hangar.Clip("WaveResultShow", 2f), "WaveResultShow");

			Overlays = Scenes.Go<InGameOverlaysController>("InGameOverlays", p);
			var o = Overlays.transform;
			Overlays.MissileTargetLayer = Scenes.Go("MissileTargets", o).transform;
			Overlays.DamageTextLayer = Scenes.Go("DamageTexts", o).transform;
			Overlays.HealthBarsLayer = Scenes.Go("HealthBars", o).transform;
			Overlays.PowerupIndicatorLayer = Scenes.Go<CanvasGroup>("PowerupIndicators", o).transform;
			// The indicator prefab sits under the prefab root, not under the overlays, with a
			// "power-up" mark.
			Overlays.PowerupIndicatorPrefab = Scenes.Go<EnemySelector>("PowerupIndicator", p).gameObject;
			Scenes.Go<Text>("PowerupMark", Overlays.PowerupIndicatorPrefab.transform).text = "power-up";

			EnergyAbilities();

			// Built before the pause menu, which takes it as its ConfirmationPopup.
			var abort = Scenes.Go<AbortConfirmationOverlay>("AbortConfirmationOverlay", p);
			abort.ClickCatcher = Scenes.Go<Button>("BackgroundCatcher", abort.transform);
			Scenes.Go<Text>("AbortQuestion", abort.transform).text = "Abort the mission?";
			abort.AbortButton = Scenes.Go<Button>("ConfirmAbortButton", abort.transform);
			abort.BackButton = Scenes.Go<Button>("CancelAbortButton", abort.transform);

			PauseMenu = Scenes.Go<MissionSettingsScreen>("MissionSettingsScreen", p);
			var m = PauseMenu.transform;
			Scenes.Go<Text>("PauseTitle", m).text = "Paused";
			PauseMenu.musicSlider = Scenes.Go<Slider>("MusicVolume", m);
			PauseMenu.sfxSlider = Scenes.Go<Slider>("EffectsVolume", m);
			// Both control-mode checkboxes come from Settings.Box with the same arguments apart
			// from the name.
			PauseMenu.controllModeFreeCB = Settings.Box("FreeControl", m, true);
			PauseMenu.controllModeFollowCB = Settings.Box("FollowControl", m, true);
			PauseMenu.ContinueButton = Scenes.Go<Button>("ContinueButton", m);
			PauseMenu.AbortButton = Scenes.Go<Button>("AbortButton", m);
			PauseMenu.ConfirmationPopup = abort;

			LevelEnd = Scenes.Go<LevelEndScreen>("LevelEndScreen", p);
			var e = LevelEnd.transform;
			LevelEnd.SectorCleared = Scenes.Go("SectorCleared", e);
			Scenes.Go<Text>("ClearedText", LevelEnd.SectorCleared.transform).text = "Sector cleared";
			LevelEnd.SectorFailed = Scenes.Go("SectorFailed", e);
			Scenes.Go<Text>("FailedText", LevelEnd.SectorFailed.transform).text = "Sector failed";
			LevelEnd.ContinueButton = Scenes.Go<Button>("LevelEndContinueButton", e);
			LevelEnd.Score = Hangar.Label("Score", e, "Score ##1##");
			LevelEnd.Currency = Hangar.Label("EarnedCredits", e, "Credits ##1##");
			LevelEnd.CreditDoublerIcon = Scenes.Go<CanvasGroup>("CreditDoubler", e);
			LevelEnd.DestroyedEnemies = Hangar.Label("DestroyedEnemies", e, "##1## destroyed");
			LevelEnd.DestryoedBeacons = Hangar.Label("DestroyedBeacons", e, "##1## of ##2## beacons");
			LevelEnd.EnemyProgress = Progress("EnemyProgress", e);
			LevelEnd.BeaconProgress = Progress("BeaconProgress", e);
			LevelEnd.Enemy60Reward = Scenes.Go("Enemy60Reward", e).transform;
			LevelEnd.Enemy100Reward = Scenes.Go("Enemy100Reward", e).transform;
			LevelEnd.BeaconReward = Scenes.Go("BeaconReward", e).transform;
			LevelEnd.NoDamageReward = Scenes.Go("NoDamageReward", e).transform;
			// These two are stored as GameObjects, so their texts are set through GetComponent.
			LevelEnd.DamageTakenText = Scenes.Go<Text>("DamageTaken", e).gameObject;
			LevelEnd.DamageTakenText.GetComponent<Text>().text = "Damage taken";
			LevelEnd.NoDamageTakenText = Scenes.Go<Text>("NoDamageTaken", e).gameObject;
			LevelEnd.NoDamageTakenText.GetComponent<Text>().text = "No damage taken";
			// Each reward's icon template drops "Reward" from its name: a reward named
			// "EnemyReward" gets "Enemy +##1##", and its icon is "EnemyRewardIcon".
			foreach (var reward in Configs.Rewards) reward.Icon = Hangar.Icon(reward.name, reward.name.Replace("Reward", "") + " +##1##");
		}

		/// <summary>The energy abilities' prefabs and buttons: drones that beam the nearest enemy, a missile salvo, a shield.</summary>
		static void EnergyAbilities()
		{
			var p = Scenes.prefabs;
			// The drone has no body. It carries a UniqueId and two 0.3 s warp clips, "WarpIn" and
			// "WarpOut".
			var drone = Mission.Child<Drone>("Drone", p);
			drone.gameObject.AddComponent<UniqueId>().ID = "drone";
			drone.LaserWidth = 0.5f;
			var warp = drone.gameObject.AddComponent<Animation>();
			warp.AddClip(Hangar.Clip("WarpIn", 0.3f), "WarpIn");
			warp.AddClip(Hangar.Clip("WarpOut", 0.3f), "WarpOut");
			var drones = Mission.Child<DronesAbility>("DronesAbility", p);
			drones.DronePrefab = drone.GetComponent<UniqueId>();
			// Two drones, each dealing 40 damage, for 5 s.
			drones.Count = 2;
			drones.Damage = 40f;
			drones.Duration = 5f;
			drones.RotationSpeed = 90f;

			var trail = Mission.Child<Trail>("MissileTrail", p);
			trail.gameObject.AddComponent<UniqueId>().ID = "missile_trail";
			// The missile is a trigger body on the PlayerProjectile layer, and its trail prefab is
			// linked by UniqueId.
			var missile = Body("Missile", "missile", PlayerProjectile, 1f, true).AddComponent<MissileProjectile>();
			missile.MissileTrail = trail.GetComponent<UniqueId>();
			var missiles = Mission.Child<MissileAbility>("MissileAbility", p);
			missiles.Projectile = missile.GetComponent<UniqueId>();
			missiles.ProjectileCount = 4;
			// Four missiles, with control points 6 to each side and 4 ahead, and a flat damage of
			// 25.
			missiles.ControlPoints = new List<Vector3> { new Vector3(-6f, 0f, 4f), new Vector3(6f, 0f, 4f) };
			missiles.Damage = new BalancingFormula();
			missiles.Damage.SetStaticVal(25f);

			// The shield is a solid collider, not a trigger, on the Player layer, and 4 wide.
			PlayerShield = Body("PlayerShield", "player_shield", Player, 4f, false).AddComponent<PlayerShield>();
			var shield = Mission.Child<PlayerShieldAbility>("ShieldAbility", p);
			shield.ShieldType = PlayerShieldType.Nothing;
			shield.Duration = 5f;

			Ability[] abilities = { drones, missiles, shield };
			string[] names = { "Drones", "Missiles", "Shield" };
			// Pairing is by index: drones, missiles, then shield. Configs.EnergyAbilities needs at
			// least three entries in that order, or the indexing throws.
			for (int i = 0; i < abilities.Length; i++)
			{
				var button = Scenes.Go<AbilityButton>(names[i] + "Button", p);
				button.gameObject.AddComponent<Button>();
				button.gameObject.AddComponent<Image>();
				button.gameObject.AddComponent<CanvasGroup>();
				button.EnergyLabel = Scenes.Go<Text>(names[i] + "Energy", button.transform);
				// Buttons gray out at half brightness when disabled.
				button.DisabledColor = new Color(0.5f, 0.5f, 0.5f);
				Configs.EnergyAbilities[i].Ability = abilities[i];
				Configs.EnergyAbilities[i].Button = button;
			}
		}

		static ProgressBar Progress(string _name, Transform _parent)
		{
			// A progress bar is a ProgressBar with one RectTransform child named "Bar".
			var bar = Scenes.Go<ProgressBar>(_name, _parent);
			bar.Bar = Scenes.Go<RectTransform>("Bar", bar.transform);
			return bar;
		}
	}
}
