/*
 * Maps one ship's state in server replies: its id, the selected consumable, six named components
 * with level, unlock and upgrade data, and a list of ability upgrade entries. Component levels and
 * ability entries share the same unlock, cost, in-progress, completion-timestamp and upgradeable
 * fields. Abilities, however, are listed and identified by abilityId rather than held as named
 * fields.
 */
using System.Collections.Generic;

namespace aldetor.server.response
{
    [System.Serializable]
    public class ShipResponseData : IServerResponse
    {
        [System.Serializable]
        public class ShipResponseLevelData
        {
            public int level;
            public bool unlocked;
            public int unlockCost;
            public int upgradeCost;
            public bool upgradeInProgress;
            /// <summary>
            /// This is an int field, so JsonUtility reads it as a 32-bit value.
            /// </summary>
            public int upgradeCompletedTs;
            public bool upgradeable;
        }

        [System.Serializable]
        public class ShipResponseLevels
        {
            public ShipResponseLevelData shield;
            public ShipResponseLevelData energy;
            public ShipResponseLevelData magnet;
            public ShipResponseLevelData focusWeapon;
            public ShipResponseLevelData areaWeapon;
            public ShipResponseLevelData secondaryWeapon;
        }

        [System.Serializable]
        public class ShipResponseAbilityLevelData
        {
            public string abilityId;
            public bool unlocked;
            public int unlockCost;
            public int level;
            public int upgradeCost;
            public bool upgradeInProgress;
            /// <summary>
            /// Also an int, matching upgradeCompletedTs on the component levels.
            /// </summary>
            public int upgradeCompletedTs;
            public bool upgradeable;
        }

        public string id;
        public ShipResponseLevels upgrades;
        public string selectedConsumable;
        public List<ShipResponseAbilityLevelData> abilityUpgrades;
    }
}
