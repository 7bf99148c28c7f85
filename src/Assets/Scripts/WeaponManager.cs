/*
 * Builds a player weapon from its config, attaches it to a ship and remembers one object per
 * WeaponType. AttachWeaponToShip pools the weapon prefab, instantiates it, and sets up each
 * IWeapon component as inactive and running on the unconstrained time scale. It then parents the
 * weapon to the ship. A later attach for the same type replaces the stored reference, and Reset
 * forgets them all.
 */
using System.Collections.Generic;
using UnityEngine;

namespace aldetor {
    public class WeaponManager {
	
	#region singleton
	public static WeaponManager Instance {
		get {
			if(instance == null) {
				instance = new WeaponManager();
			}
			return instance;
		}
	}
	
	private static WeaponManager instance;
	private WeaponManager() {
		playerWeapons = Resources.LoadAll<PlayerWeaponConfig>("Config");
	}
	#endregion
	
	private PlayerWeaponConfig[] playerWeapons;
	
	private Dictionary<WeaponType, GameObject> currentPlayerWeapon = new Dictionary<WeaponType, GameObject>();
	
	public void Reset() {
		currentPlayerWeapon.Clear();	
	}
	
	public static void DisableAllWeapons(PlayerShip _ship) {
		GenericWeapon[] weapons = _ship.GetComponentsInChildren<GenericWeapon>();
		for(int i = 0; i < weapons.Length; i++) {
			weapons[i].gameObject.SetActive(false);
		}
	}
	
	public void AttachWeaponToShip(PlayerShip _ship, WeaponType _weaponType, PlayerWeaponConfig _weaponConfig) {
		PooledObjectManager.PoolObjects(_weaponConfig.Weapon);
		GameObject weaponObject = null;
		weaponObject = (GameObject)GameObject.Instantiate(_weaponConfig.Weapon, Vector3.zero, Quaternion.identity);
		weaponObject.OnAllComponents<IWeapon>(true, delegate(IWeapon _wpn) {
			_wpn.SetPlayerWeaponConfig(_weaponConfig);
			_wpn.SetWeaponType(_weaponType);
			_wpn.ActivateWeapon(false);
			_wpn.SetTimeScaleUnconstrained(true);
		});
		// Passing false for worldPositionStays keeps the prefab's local position and rotation
		// relative to the ship.
		weaponObject.transform.SetParent(_ship.transform, false);
		if(!currentPlayerWeapon.ContainsKey(_weaponType)) {
			currentPlayerWeapon.Add(_weaponType, weaponObject);
		} else {
			currentPlayerWeapon[_weaponType] = weaponObject;
		}
	}
	
}
}
