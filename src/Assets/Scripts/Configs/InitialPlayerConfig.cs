/*
 * Starting setup for a new player: hard currency and seconds per credit, battery count, maximum,
 * reload time and cost, and a starting inventory. The three small serializable classes pair a
 * chest or consumable ability asset with a count, or name a ship, and InitialPlayerConfig holds
 * arrays of them next to an id marked as unique.
 */
using UnityEngine;

namespace aldetor
{
    /// <summary>
    /// One starting stack of a chest asset and how many of it the player receives.
    /// </summary>
    [System.Serializable]
    public class InitialPlayerInventoryChestsConfig
    {
        public ChestConfig chest;
        public int count;
    }

    [System.Serializable]
    public class InitialPlayerInventoryShipsConfig
    {
        public ShipConfig ship;
    }

    /// <summary>
    /// One starting stack of a consumable ability and its count.
    /// </summary>
    [System.Serializable]
    public class InitialPlayerInventoryAbilityConfig
    {
        public ConsumableAbilityConfig ability;
        public int count;
    }


    [CreateAssetMenu(menuName = "AldeTor/InitialPlayer")]
    public class InitialPlayerConfig : ScriptableObject
    {
        [UniqueConfigIdentifier]
        public string id;

        [Header("Currency")]
        public int HardCurrency;
        public float SecondsPerCredit;

        [Header("Batteries")]
        public int Batteries;
        public int MaxBatteries;
        public int BatteryReloadTime;
        public int BatteryCost;


        [Header("Inventory")]
        public InitialPlayerInventoryAbilityConfig[] Abilities;
        public InitialPlayerInventoryChestsConfig[] Chests;
        public InitialPlayerInventoryShipsConfig[] Ships;

    }
}
