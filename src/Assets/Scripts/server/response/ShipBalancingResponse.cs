/*
 * Maps ship balancing data. For each ship id it gives integer cost and wait lists for the focus,
 * area and secondary weapon, shield, energy and magnet, plus per-ability entries.
 * ShipBalancingResponse wraps all ships in one list.
 */
using System;
using System.Collections.Generic;

namespace aldetor.server.response
{
    [Serializable]
    public class ShipBalancingData
    {
        [Serializable]
        public class ShipAbilityBalancingData
        {
            /// <summary>
            /// Each ability entry has a single item cost, unlock cost and unlock wait and, like the
            /// components, lists of costs and waits.
            /// </summary>
            public string abilityId;
            public int itemCost;
            public int unlockCost;
            public int unlockWait;
            public List<int> cost;
            public List<int> wait;
        }
        
        public string id;
        public List<int> focusWeaponCost;
        public List<int> focusWeaponWait;
        public List<int> areaWeaponCost;
        public List<int> areaWeaponWait;
        public List<int> secondaryWeaponCost;
        public List<int> secondaryWeaponWait;
        public List<int> shieldCost;
        public List<int> shieldWait;
        public List<int> energyCost;
        public List<int> energyWait;
        public List<int> magnetCost;
        public List<int> magnetWait;
        public List<ShipAbilityBalancingData> abilityUpgrades;
    }

    [Serializable]
    public class ShipBalancingResponse: IServerResponse
    {
        public List<ShipBalancingData> ships;
    }
}
