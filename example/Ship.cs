// The player ship's prefabs: the hangar model (ShipConfig.MenuShip), the weapons of its PlayerWeaponConfigs with their bullet, the
// mission ship (ShipConfig.GameShip) and its abilities' prefabs and buttons; made anew with each Setup (Engine.Reset destroys them)
// and handed to the config assets, which live for the whole process.
using UnityEngine;
using UnityEngine.UI;
using aldetor;
using aldetor.ui;

namespace Example
{
	/// <summary>
	/// Parents every object to Scenes.prefabs, so Scenes.Register must have created that root
	/// before Build or Game runs.
	/// </summary>
	public static class Ship
	{
		/// <summary>
		/// Indexed by weapon position w, for example weapon 2 gets 25 damage. Configs.Weapons
		/// therefore needs at most three entries.
		/// </summary>
		static readonly float[] Damage = { 10f, 6f, 25f };

		public static void Build()
		{
			// Made with new GameObject instead of Go, so the menu ship keeps a plain Transform and
			// gets no RectTransform.
			var menu = new GameObject("FalconMenuShip");
			menu.transform.SetParent(Scenes.prefabs, false);
			menu.AddComponent<UniqueId>().ID = "falcon_menu";
			var model = new GameObject("Model");
			model.transform.SetParent(menu.transform, false);
			// Every call to Build creates a new Material from the shader.
			model.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("aldetor/Hangar/PlayerShip"));
			model.AddComponent<SelfRotating>();
			Configs.Ship.MenuShip = menu;

			// Each ability's menu image text is its name followed by " x##1##".
			foreach (var ability in Configs.Ship.Abilities) ability.MenuImage = Hangar.Icon(ability.Name, ability.Name + " x##1##");

			// One bullet prefab is shared by every gun. Only the damage differs between weapons.
			var bullet = MissionPrefabs.Bullet("PlayerBullet", "player_bullet", MissionPrefabs.PlayerProjectile);
			for (int w = 0; w < Configs.Weapons.Length; w++)
			{
				var gun = MissionPrefabs.Gun(Scenes.prefabs, bullet, Damage[w], 40f, 4, 0.08f, 0.3f);
				gun.name = Configs.Weapons[w].name;
				// The weapon type is the cast index, so the order of Configs.Weapons must match
				// the order of WeaponType.
				gun.DefaultWeaponType = (WeaponType)w;
				Configs.Weapons[w].Weapon = gun.gameObject;
			}
		}

		/// <summary>The mission ship and the abilities' prefabs; after MissionPrefabs.Build (explosions).</summary>
		internal static void Game()
		{
			var ship = MissionPrefabs.Body("FalconShip", null, MissionPrefabs.Player, 2.5f, false);
			var player = ship.AddComponent<PlayerShip>();
			player.ShipModelTransform = MissionPrefabs.Model(ship.transform);
			player.ShieldPrefab = MissionPrefabs.PlayerShield;
			Scenes.Go("LensFlare", ship.transform).AddComponent<LensFlare>();
			var hull = ship.AddComponent<Destructible>();
			hull.Health = 50f;
			hull.ExplosionPrefab = MissionPrefabs.Explosions;
			var warp = ship.AddComponent<Animation>();
			// The clip names match the keys they are added under, so playing "WarpOut" or "WarpIn"
			// finds the right clip.
			warp.AddClip(Hangar.Clip("WarpOut", 1f), "WarpOut");
			warp.AddClip(Hangar.Clip("WarpIn", 1f), "WarpIn");
			Configs.Ship.GameShip = player;

			foreach (var ability in Configs.Ship.Abilities)
			{
				// Spaces are stripped for the object names. For example, "Time Shift" gives
				// TimeShiftAbility and TimeShiftButton.
				string name = ability.Name.Replace(" ", "");
				var effect = new GameObject(name + "Ability");
				effect.transform.SetParent(Scenes.prefabs, false);
				// Heal gets a HealAbility and Bomb gets a BombAbility. Every other type falls
				// through to a TimeShiftAbility.
				ability.Ability = ability.Type == ConsumableAbilityType.Heal ? effect.AddComponent<HealAbility>()
					: ability.Type == ConsumableAbilityType.Bomb ? effect.AddComponent<BombAbility>() : (ConsumableAbility)effect.AddComponent<TimeShiftAbility>();

				var button = Scenes.Go<CountableAbilityButton>(name + "Button", Scenes.prefabs);
				button.gameObject.AddComponent<Button>();
				button.gameObject.AddComponent<Image>();
				button.gameObject.AddComponent<CanvasGroup>();
				button.CountLabel = Scenes.Go<Text>(name + "Count", button.transform);
				button.Name = Scenes.Go<Text>(name + "Name", button.transform);
				// The visible label keeps the original name, spaces included.
				button.Name.text = ability.Name;
				button.DisabledColor = new Color(0.5f, 0.5f, 0.5f);
				ability.Button = button;
			}
		}
	}
}
