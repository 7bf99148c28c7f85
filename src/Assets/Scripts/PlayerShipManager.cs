/*
 * Loads ship and ship-level configs from Resources, tracks which ship is selected and raises
 * SelectedShipChanged when that changes. ShipLevelData stores a level per type, defaulting to 1,
 * and the toText extension gives each ShipLevelType a string form.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace aldetor
{
	public static class ShipLevelTypeExtension
	{
		/// <summary>
		/// The three weapon types map to camel-case names, and every other value uses its
		/// lower-cased enum name.
		/// </summary>
		public static string toText(this ShipLevelType _type)
		{
			if (_type == ShipLevelType.AreaWeapon) {
				return "areaWeapon";
			} else if (_type == ShipLevelType.FocusWeapon) {
				return "focusWeapon";
			} else if (_type == ShipLevelType.SecondaryWeapon) {
				return "secondaryWeapon";
			} else {
				return _type.ToString ().ToLower ();
			}
		}
	}

	public class ShipLevelData
	{
		private Dictionary<ShipLevelType, int> levels = new Dictionary<ShipLevelType, int> ();

		public ShipLevelData ()
		{
		}

		public void SetLevel(ShipLevelType _type, int _value)
		{
			if (!levels.ContainsKey (_type)) {
				levels.Add (_type, _value);
			} else {
				levels [_type] = _value;
			}
		}

		/// <summary>
		/// Types that were never set report level 1.
		/// </summary>
		public int GetLevel(ShipLevelType _type)
		{
			if (!levels.ContainsKey (_type)) {
				return 1;
			} else {
				return levels [_type];
			}
		}
	}

	public class PlayerShipManager
	{
		private ShipConfig[] playerShips;
		private ShipConfig selectedShip;

		public event Action<ShipConfig> SelectedShipChanged;
		public event Action ShipLevelsChanged;
		private ShipLevelConfig[] shipLevelConfigs;

		private Dictionary<string, ShipLevelData> shipLevels = new Dictionary<string, ShipLevelData>();

		private static PlayerShipManager instance = null;
		private PlayerShipManager () 
		{
			shipLevelConfigs = Resources.LoadAll<ShipLevelConfig> ("Config");
			playerShips = Resources.LoadAll<ShipConfig> ("Config");
			// The ship with the lowest order becomes the first selection, so at least one
			// ShipConfig must exist under Config.
			selectedShip = GetSortedShips () [0];
		}

		public static PlayerShipManager Instance
		{
			get
			{
				if (instance == null) 
				{
					instance = new PlayerShipManager ();
				}
				return instance;
			}
		}

		public ShipLevelConfig GetShipLevelConfig(ShipLevelType _type)
		{
			if (shipLevelConfigs != null) {
				for (int i = 0; i < shipLevelConfigs.Length; i++) {
					if (shipLevelConfigs [i].Type == _type) {
						return shipLevelConfigs [i];
					}
				}
			}
			return null;
		}

		public ShipConfig SelectedShip
		{
			get { return selectedShip; }
		}

		/// <summary>
		/// Unknown IDs, and re-selecting the ship already selected, are ignored. The event fires
		/// only on a real change.
		/// </summary>
		public void SetSelectedShip(string _id)
		{
			ShipConfig newSelected = GetById (_id);
			if (newSelected && selectedShip != newSelected) {
				selectedShip = newSelected;
				if (SelectedShipChanged != null) {
					SelectedShipChanged (selectedShip);
				}
			}
		}

		/// <summary>
		/// Returns a new list on each call, sorted by ascending order, so callers can change it
		/// without affecting playerShips.
		/// </summary>
		public List<ShipConfig> GetSortedShips ()
		{
			List<ShipConfig> list = new List<ShipConfig> ();
			for (int i = 0; i < playerShips.Length; i++) {
				list.Add (playerShips [i]);
			}
			list.Sort ((ShipConfig _ship1, ShipConfig _ship2) => {
				return _ship1.order.CompareTo(_ship2.order);
			});
			return list;
		}

		public ShipConfig GetById(string _id)
		{
			for (int i = 0; i < playerShips.Length; i++) {
				if (playerShips [i].id == _id) {
					return playerShips [i];
				}
			}
			return null;
		}

		/// <summary>
		/// Spawns the config's GameShip object at the world origin with no rotation. Returns null
		/// when no ship has that ID.
		/// </summary>
		public GameObject InstantiateShip(string _id)
		{
			for (int i = 0; i < playerShips.Length; i++) {
				if (playerShips[i].id.Equals(_id))  {
					return (GameObject) GameObject.Instantiate (playerShips [i].GameShip.gameObject, Vector3.zero, Quaternion.identity);
				}
			}
			return null;
		}
	}
}
