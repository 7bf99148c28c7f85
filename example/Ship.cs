// The player ship's prefabs: the hangar model (ShipConfig.MenuShip) and the weapons of its PlayerWeaponConfigs; made anew with each
// Setup (Engine.Reset destroys them) and handed to the config assets, which live for the whole process.
using UnityEngine;
using aldetor;
using aldetor.ui;

namespace Example
{
	public static class Ship
	{
		static readonly float[] Damage = { 10f, 6f, 25f };

		public static void Build()
		{
			var menu = new GameObject("FalconMenuShip");
			menu.transform.SetParent(Scenes.prefabs, false);
			menu.AddComponent<UniqueId>().ID = "falcon_menu";
			var model = new GameObject("Model");
			model.transform.SetParent(menu.transform, false);
			model.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("aldetor/Hangar/PlayerShip"));
			model.AddComponent<SelfRotating>();
			Configs.Ship.MenuShip = menu;

			foreach (var ability in Configs.Ship.Abilities)
			{
				var icon = Scenes.Go<IconWithCount>(ability.Name + "Icon", Scenes.prefabs);
				icon.gameObject.AddComponent<CanvasGroup>();
				icon.CountLabel = Hangar.Label(ability.Name + "Count", icon.transform, ability.Name + " x##1##");
				ability.MenuImage = icon;
			}

			for (int w = 0; w < Configs.Weapons.Length; w++)
			{
				var weapon = new GameObject(Configs.Weapons[w].name);
				weapon.transform.SetParent(Scenes.prefabs, false);
				var gun = weapon.AddComponent<BurstProjectileWeapon>();
				gun.DefaultWeaponType = (WeaponType)w;
				gun.Damage = Damage[w];
				Configs.Weapons[w].Weapon = weapon;
			}
		}
	}
}
