/*
 * Caches per-ship upgrade state received from the server and answers queries about levels,
 * unlocks, costs and running upgrade timers. Server responses arrive through handlers registered
 * with ServerQueue when Instance is first read: hangar and single-ship responses merge into the
 * ships dictionary keyed by ship id, while ship and mission balancing responses push overrides
 * into configs from PlayerShipManager, AbilityManager and MissionManager. Most queries go through
 * getUpgradeData or getAbilityUpgradeData, which also finish any upgrade whose end time has passed
 * and raise HangarUpdated, so reading state can change it.
 */
using aldetor.balancing;
using aldetor.server;
using aldetor.server.response;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace aldetor
{
    public class HangarManager
    {
        private static HangarManager instance;
        /// <summary>
        /// Raised after any change to the cached ship data, including upgrades that the query
        /// methods finish lazily.
        /// </summary>
        public event Action HangarUpdated;

        /// <summary>
        /// Ship state keyed by ship id; entries are replaced whole on each update and are never
        /// removed.
        /// </summary>
        private Dictionary<string, ShipResponseData> ships = new Dictionary<string, ShipResponseData>();
        /// <summary>
        /// Id of the selected ship from the last hangar response; null until one arrives.
        /// </summary>
        private string selectedShipId;

        /// <summary>
        /// All four handlers are registered once, when the singleton is built on first access of
        /// Instance.
        /// </summary>
        private HangarManager()
        {
            ServerQueue.Instance.AddHandler<HangarResponse>(onHangarReceived);
            ServerQueue.Instance.AddHandler<ShipResponse>(onShipReceived);
            ServerQueue.Instance.AddHandler<ShipBalancingResponse>(onShipBalancingReceived);
            ServerQueue.Instance.AddHandler<MissionBalancingResponse>(onMissionBalancingReceived);
        }

        private void NotifyHangarUpdated()
        {
            if (HangarUpdated != null)
            {
                HangarUpdated();
            }
        }

        public static HangarManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new HangarManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Applies server reward values to each mission that MissionManager knows; unknown ids are
        /// skipped. ResetOverwrites runs before the new values, so overwrites from an earlier
        /// response are not mixed with this one's. Each reward category then sets its star, boss
        /// star and alternative point values and its per-quest reward entries.
        /// </summary>
        private void onMissionBalancingReceived(IServerResponse _serverResponse)
        {
            MissionBalancingResponse response = _serverResponse as MissionBalancingResponse;
            if (response != null)
            {
                for (int i = 0; i < response.missions.Count; i++)
                {
                    MissionData data = response.missions[i];

                    MissionConfig config = MissionManager.Instance.GetById(data.id);
                    if (config != null)
                    {
                        config.ResetOverwrites();
                        for (int j = 0; j < data.rewards.Count; j++)
                        {
                            MissionRewards rewards = data.rewards[j];
                            config.OverwriteCollectableStars(rewards.category, rewards.levelCurrency);
                            config.OverwriteBossStars(rewards.category, rewards.bossCurrency);
                            config.OverwriteAlternativePoints(rewards.category, rewards.questPoints);

                            // Each quest reward becomes a RewardEntry stored under its category
                            // and quest id.
                            for (int k = 0; k < rewards.questRewards.Count; k++)
                            {
                                QuestRewards questReward = rewards.questRewards[k];
                                RewardEntry entry = new RewardEntry();
                                entry.Type = questReward.rewardId;
                                entry.Amount = questReward.amount;
                                // Only ability rewards carry an object id to resolve; for other
                                // types Ability stays unset.
                                if (questReward.rewardId == RewardType.ABILITY)
                                {
                                    entry.Ability = AbilityManager.Instance.GetConsumableById(questReward.objectId);
                                }
                                config.OverwriteQuestReward(rewards.category, questReward.questId, entry);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pushes server cost and wait values for the six tech upgrade types into each known ship's
        /// balancing, then handles the per-ability values.
        /// </summary>
        private void onShipBalancingReceived(IServerResponse _serverResponse)
        {
            ShipBalancingResponse response = _serverResponse as ShipBalancingResponse;
            if (response != null)
            {
                for (int i = 0; i < response.ships.Count; i++)
                {
                    var data = response.ships[i];

                    var config = PlayerShipManager.Instance.GetById(data.id);
                    // Ships with no local config are skipped.
                    if (config)
                    {
                        config.Balancing.GetCostBalancing(ShipLevelType.FocusWeapon).SetOverride(data.focusWeaponCost);
                        config.Balancing.GetCostBalancing(ShipLevelType.AreaWeapon).SetOverride(data.areaWeaponCost);
                        config.Balancing.GetCostBalancing(ShipLevelType.SecondaryWeapon).SetOverride(data.secondaryWeaponCost);
                        config.Balancing.GetCostBalancing(ShipLevelType.Shield).SetOverride(data.shieldCost);
                        config.Balancing.GetCostBalancing(ShipLevelType.Energy).SetOverride(data.energyCost);
                        config.Balancing.GetCostBalancing(ShipLevelType.Magnet).SetOverride(data.magnetCost);

                        config.Balancing.GetWaitBalancing(ShipLevelType.FocusWeapon).SetOverride(data.focusWeaponWait);
                        config.Balancing.GetWaitBalancing(ShipLevelType.AreaWeapon).SetOverride(data.areaWeaponWait);
                        config.Balancing.GetWaitBalancing(ShipLevelType.SecondaryWeapon).SetOverride(data.secondaryWeaponWait);
                        config.Balancing.GetWaitBalancing(ShipLevelType.Shield).SetOverride(data.shieldWait);
                        config.Balancing.GetWaitBalancing(ShipLevelType.Energy).SetOverride(data.energyWait);
                        config.Balancing.GetWaitBalancing(ShipLevelType.Magnet).SetOverride(data.magnetWait);

                        // Item cost, unlock cost and unlock wait are set on the config that
                        // AbilityManager returns for the ability id. The per-level cost and wait
                        // go into this ship's balancing under the ability's type.
                        for (int j = 0; j < data.abilityUpgrades.Count; j++)
                        {
                            ShipBalancingData.ShipAbilityBalancingData abilityData = data.abilityUpgrades[j];
                            ConsumableAbilityConfig ability = AbilityManager.Instance.GetConsumableById(abilityData.abilityId);
                            ability.OverrideItemCost(abilityData.itemCost);
                            ability.OverrideUnlockCost(abilityData.unlockCost);
                            ability.OverrideUnlockWait(abilityData.unlockWait);

                            config.Balancing.GetCostBalancing(ability.Type).SetOverride(abilityData.cost);
                            config.Balancing.GetWaitBalancing(ability.Type).SetOverride(abilityData.wait);
                        }
                    }
                }
            }
        }

        public string SelectedShipId
        {
            get
            {
                return selectedShipId;
            }
        }

        /// <summary>
        /// Listed ships replace their cached entries, and ships not listed keep their old data. The
        /// selected ship id is overwritten from every response, and HangarUpdated fires afterwards.
        /// </summary>
        private void onHangarReceived(IServerResponse _serverResponse)
        {
            HangarResponse response = _serverResponse as HangarResponse;
            this.selectedShipId = response.selectedShip;
            for (int i = 0; i < response.ships.Count; i++)
            {
                var ship = response.ships[i];
                if (ships.ContainsKey(ship.id))
                {
                    ships[ship.id] = ship;
                }
                else
                {
                    ships.Add(ship.id, ship);
                }
            }
            NotifyHangarUpdated();
        }

        /// <summary>
        /// Same replace-or-add merge, for a single ship, followed by HangarUpdated.
        /// </summary>
        private void onShipReceived(IServerResponse _serverResponse)
        {
            ShipResponse response = _serverResponse as ShipResponse;
            ShipResponseData ship = response.ship;
            if (ships.ContainsKey(ship.id))
            {
                ships[ship.id] = ship;
            }
            else
            {
                ships.Add(ship.id, ship);
            }
            NotifyHangarUpdated();
        }

        /// <summary>
        /// Reads the cache directly, without the lazy completion in getUpgradeData. Shield, energy,
        /// magnet and focus weapon levels always count, the other two only once unlocked: levels 2,
        /// 1, 0 and 3 with a locked area weapon at level 1 give 6.
        /// </summary>
        public int GetTechLevel(string _shipId)
        {
            if (ships.ContainsKey(_shipId))
            {
                ShipResponseData ship = ships[_shipId];
                int level = 0;
                level += ship.upgrades.shield.level;
                level += ship.upgrades.energy.level;
                level += ship.upgrades.magnet.level;
                level += ship.upgrades.focusWeapon.level;
                // A locked weapon is skipped even if its level is above zero.
                if (ship.upgrades.areaWeapon.unlocked)
                {
                    level += ship.upgrades.areaWeapon.level;
                }
                if (ship.upgrades.secondaryWeapon.unlocked)
                {
                    level += ship.upgrades.secondaryWeapon.level;
                }
                return level;
            }
            return 0;
        }

        /// <summary>
        /// Returns the cached entry for one of the six tech types, or null for an unknown ship. If
        /// that upgrade is in progress and its completion time has passed, it is finished here: a
        /// locked upgrade becomes unlocked with no level change, and an unlocked one goes up one
        /// level, for example from 2 to 3. The flag is cleared before HangarUpdated fires, so a
        /// listener that queries again does not finish it twice.
        /// </summary>
        private ShipResponseData.ShipResponseLevelData getUpgradeData(string _shipId, ShipLevelType _type)
        {
            if (ships.ContainsKey(_shipId))
            {
                ShipResponseData.ShipResponseLevels upgrades = ships[_shipId].upgrades;
                ShipResponseData.ShipResponseLevelData upgrade = null;

                // A type that matches none of these six fields leaves upgrade null.
                if (_type == ShipLevelType.Shield)
                {
                    upgrade = upgrades.shield;
                }
                if (_type == ShipLevelType.Energy)
                {
                    upgrade = upgrades.energy;
                }
                if (_type == ShipLevelType.Magnet)
                {
                    upgrade = upgrades.magnet;
                }
                if (_type == ShipLevelType.FocusWeapon)
                {
                    upgrade = upgrades.focusWeapon;
                }
                if (_type == ShipLevelType.AreaWeapon)
                {
                    upgrade = upgrades.areaWeapon;
                }
                if (_type == ShipLevelType.SecondaryWeapon)
                {
                    upgrade = upgrades.secondaryWeapon;
                }
                // The server timestamp is converted to local time before it is compared with the
                // local clock.
                if (upgrade != null && upgrade.upgradeInProgress && ServerTimeManager.Instance.ServerToLocalTime(upgrade.upgradeCompletedTs) <= GameUtil.UnixTime())
                {
                    // Clearing the flag lets later reads see the finished state without a new
                    // server response.
                    upgrade.upgradeInProgress = false;
                    if (!upgrade.unlocked)
                    {
                        upgrade.unlocked = true;
                    }
                    else
                    {
                        upgrade.level++;
                    }
                    NotifyHangarUpdated();
                }
                return upgrade;
            }
            return null;
        }

        /// <summary>
        /// Finds the ability entry by a linear scan, where the last match wins if an id repeats. It
        /// finishes an elapsed upgrade the same way getUpgradeData does.
        /// </summary>
        private ShipResponseData.ShipResponseAbilityLevelData getAbilityUpgradeData(string _shipId, string _abilityId)
        {
            if (ships.ContainsKey(_shipId))
            {
                List<ShipResponseData.ShipResponseAbilityLevelData> upgrades = ships[_shipId].abilityUpgrades;
                ShipResponseData.ShipResponseAbilityLevelData upgrade = null;
                for (int i = 0; i < upgrades.Count; i++)
                {
                    if (upgrades[i].abilityId == _abilityId)
                    {
                        upgrade = upgrades[i];
                    }
                }

                if (upgrade != null && upgrade.upgradeInProgress && ServerTimeManager.Instance.ServerToLocalTime(upgrade.upgradeCompletedTs) <= GameUtil.UnixTime())
                {
                    if (!upgrade.unlocked)
                    {
                        upgrade.unlocked = true;
                    }
                    else
                    {
                        upgrade.level++;
                    }
                    upgrade.upgradeInProgress = false;
                    NotifyHangarUpdated();
                }
                return upgrade;
            }
            return null;
        }

        /// <summary>
        /// These getters return 0 or false for an unknown ship or entry, and each can finish an
        /// elapsed upgrade and raise HangarUpdated as a side effect.
        /// </summary>
        public int GetLevel(string _shipId, ShipLevelType _type)
        {
            ShipResponseData.ShipResponseLevelData data = getUpgradeData(_shipId, _type);
            if (data != null)
            {
                return data.level;
            }
            return 0;
        }

        public int GetAbilityLevel(string _shipId, string _abilityId)
        {
            ShipResponseData.ShipResponseAbilityLevelData data = getAbilityUpgradeData(_shipId, _abilityId);
            if (data != null)
            {
                return data.level;
            }
            return 0;
        }

        public bool IsUpgradeUnlocked(string _shipId, ShipLevelType _type)
        {
            ShipResponseData.ShipResponseLevelData data = getUpgradeData(_shipId, _type);
            if (data != null)
            {
                return data.unlocked;
            }
            return false;
        }

        public bool IsAbilityUnlocked(string _shipId, string _abilityId)
        {
            ShipResponseData.ShipResponseAbilityLevelData data = getAbilityUpgradeData(_shipId, _abilityId);
            if (data != null)
            {
                return data.unlocked;
            }
            return false;
        }

        public bool IsUpgradeInProgress(string _shipId, ShipLevelType _type)
        {
            ShipResponseData.ShipResponseLevelData data = getUpgradeData(_shipId, _type);
            if (data != null)
            {
                return data.upgradeInProgress;
            }
            return false;
        }

        public bool IsAbilityUpgradeInProgress(string _shipId, string _abilityId)
        {
            ShipResponseData.ShipResponseAbilityLevelData data = getAbilityUpgradeData(_shipId, _abilityId);
            if (data != null)
            {
                return data.upgradeInProgress;
            }
            return false;
        }

        /// <summary>
        /// The remaining wait is the local completion time minus now: an upgrade completing at now
        /// plus 90 is priced for 90 through WalletManager. A finished or unknown upgrade gives a
        /// wait of zero or less and costs 0.
        /// </summary>
        public int GetFastForwardCost(string _shipId, ShipLevelType _type)
        {
            int waitTime = GetUpgradeCompletionTime(_shipId, _type) - GameUtil.UnixTime();
            if (waitTime > 0)
            {
                return WalletManager.Instance.getFastForwardCost(waitTime);
            }
            return 0;
        }

        /// <summary>
        /// Same calculation as GetFastForwardCost, for an ability upgrade.
        /// </summary>
        public int GetAbilityFastForwardCost(string _shipId, string _abilityId)
        {
            int waitTime = GetAbilityCompletionTime(_shipId, _abilityId) - GameUtil.UnixTime();
            if (waitTime > 0)
            {
                return WalletManager.Instance.getFastForwardCost(waitTime);
            }
            return 0;
        }

        /// <summary>
        /// Returns 0 for an unknown ship or type, which callers see as a time already passed.
        /// </summary>
        public int GetUpgradeCompletionTime(string _shipId, ShipLevelType _type)
        {
            ShipResponseData.ShipResponseLevelData data = getUpgradeData(_shipId, _type);
            if (data != null)
            {
                return ServerTimeManager.Instance.ServerToLocalTime(data.upgradeCompletedTs);
            }
            return 0;
        }

        public int GetAbilityCompletionTime(string _shipId, string _abilityId)
        {
            ShipResponseData.ShipResponseAbilityLevelData data = getAbilityUpgradeData(_shipId, _abilityId);
            if (data != null)
            {
                return ServerTimeManager.Instance.ServerToLocalTime(data.upgradeCompletedTs);
            }
            return 0;
        }

        /// <summary>
        /// Expects data for the ship and type. An unlocked upgrade compares the next level's cost
        /// with the currency, and a locked one compares its unlock cost.
        /// </summary>
        private bool checkPossibleTechUpgrade(string _shipId, ShipLevelType _type, int _currency)
        {
            ShipResponseData.ShipResponseLevelData data = getUpgradeData(_shipId, _type);
            if (!data.upgradeable)
            {
                return false;
            }
            if(data.unlocked)
            {
                return (GetUpgradeCost(_shipId, _type) <= _currency);
            }
            return (GetUnlockCost(_shipId, _type) <= _currency);
        }

        /// <summary>
        /// A missing ability entry counts as not upgradeable.
        /// </summary>
        private bool checkPossibleAbilityUpgrade(string _shipId, string _abilityId, int _currency)
        {
            ShipResponseData.ShipResponseAbilityLevelData data = getAbilityUpgradeData(_shipId, _abilityId);
            if (data == null || !data.upgradeable)
            {
                return false;
            }
            if (data.unlocked)
            {
                return (GetAbilityUpgradeCost(_shipId, _abilityId) <= _currency);
            }
            return (GetAbilityUnlockCost(_shipId, _abilityId) <= _currency);
        }

        /// <summary>
        /// True as soon as any cached ship can pay for any of the six tech upgrades with the
        /// wallet's current currency. Each check may also finish elapsed upgrades.
        /// </summary>
        public bool IsTechUpgradePossible
        {
            get
            {
                int currency = WalletManager.Instance.Currency;

                foreach (var kvp in ships)
                {
                    // The ship id comes from the cached data, which is stored under that same key.
                    string id = kvp.Value.id;
                    if (checkPossibleTechUpgrade(id, ShipLevelType.FocusWeapon, currency))
                    {
                        return true;
                    }
                    if (checkPossibleTechUpgrade(id, ShipLevelType.Shield, currency))
                    {
                        return true;
                    }
                    if (checkPossibleTechUpgrade(id, ShipLevelType.Energy, currency))
                    {
                        return true;
                    }
                    if (checkPossibleTechUpgrade(id, ShipLevelType.Magnet, currency))
                    {
                        return true;
                    }
                    if (checkPossibleTechUpgrade(id, ShipLevelType.AreaWeapon, currency))
                    {
                        return true;
                    }
                    if (checkPossibleTechUpgrade(id, ShipLevelType.SecondaryWeapon, currency))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Cost of the next level from this ship's balancing: a cached level of 3 asks
        /// CostBalancing for level 4.
        /// </summary>
        public int GetUpgradeCost(string _shipId, ShipLevelType _type)
        {
            ShipResponseData.ShipResponseLevelData data = getUpgradeData(_shipId, _type);
            if (data != null)
            {
                ShipConfig config = PlayerShipManager.Instance.GetById(_shipId);
                CostBalancing cb = config.Balancing.GetCostBalancing(_type);
                return cb.GetCost(data.level + 1);
            }
            return 0;
        }

        /// <summary>
        /// Walks the abilities in each ship's config rather than the cached ability entries, so an
        /// ability without server data counts as not upgradeable.
        /// </summary>
        public bool IsAbilityUpgradePossible
        {
            get
            {
                int currency = WalletManager.Instance.Currency;

                foreach (var kvp in ships)
                {
                    string id = kvp.Value.id;
                    ShipConfig config = PlayerShipManager.Instance.GetById(id);
                    for (int i = 0; i < config.Abilities.Length; i++)
                    {
                        ConsumableAbilityConfig ability = config.Abilities[i];
                        if (checkPossibleAbilityUpgrade(id, ability.id, currency))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Next-level cost from this ship's balancing under the ability's type, as in
        /// GetUpgradeCost.
        /// </summary>
        public int GetAbilityUpgradeCost(string _shipId, string _abilityId)
        {
            ShipResponseData.ShipResponseAbilityLevelData data = getAbilityUpgradeData(_shipId, _abilityId);
            if (data != null)
            {
                ShipConfig config = PlayerShipManager.Instance.GetById(_shipId);
                ConsumableAbilityConfig ability = AbilityManager.Instance.GetConsumableById(_abilityId);
                CostBalancing cb = config.Balancing.GetCostBalancing(ability.Type);
                return cb.GetCost(data.level + 1);
            }
            return 0;
        }

        /// <summary>
        /// The tech unlock cost comes straight from the server data.
        /// </summary>
        public int GetUnlockCost(string _shipId, ShipLevelType _type)
        {
            ShipResponseData.ShipResponseLevelData data = getUpgradeData(_shipId, _type);
            if (data != null)
            {
                return data.unlockCost;
            }
            return 0;
        }

        /// <summary>
        /// The ability unlock cost comes from the ability config; the cached entry only decides
        /// whether 0 is returned instead.
        /// </summary>
        public int GetAbilityUnlockCost(string _shipId, string _abilityId)
        {
            ShipResponseData.ShipResponseAbilityLevelData data = getAbilityUpgradeData(_shipId, _abilityId);
            if (data != null)
            {
                ConsumableAbilityConfig ability = AbilityManager.Instance.GetConsumableById(_abilityId);
                return ability.GetUnlockCost();
            }
            return 0;
        }

        public bool isUpgradeable(string _shipId, ShipLevelType _type)
        {
            ShipResponseData.ShipResponseLevelData data = getUpgradeData(_shipId, _type);
            if (data != null)
            {
                return data.upgradeable;
            }
            return false;
        }

        public bool isAbilityUpgradeable(string _shipId, string _abilityId)
        {
            ShipResponseData.ShipResponseAbilityLevelData data = getAbilityUpgradeData(_shipId, _abilityId);
            if (data != null)
            {
                return data.upgradeable;
            }
            return false;
        }

        /// <summary>
        /// Longest remaining wait over every ship and level type, or 0 when nothing is pending: an
        /// upgrade ending in 120 and another ending in 300 give 300.
        /// </summary>
        public int GetTimeForPendingUpgrades()
        {
            int timeForPendingUpgrades = 0;
            // now is read once, so every upgrade is measured against the same moment.
            int now = GameUtil.UnixTime();
            foreach (var kvp in ships)
            {
                string id = kvp.Value.id;
                // An enum value with no matching upgrade gives a completion time of 0 and so a
                // negative wait, which never raises the maximum.
                foreach (var shipLevelType in Enum.GetValues(typeof(ShipLevelType)))
                {
                    int upgradeWaitTime = GetUpgradeCompletionTime(id, (ShipLevelType)shipLevelType) - now;
                    if (upgradeWaitTime > timeForPendingUpgrades)
                    {
                        timeForPendingUpgrades = upgradeWaitTime;
                    }
                }
            }
            return timeForPendingUpgrades;
        }

        /// <summary>
        /// When the ship has no selected consumable and the inventory holds at least one item of
        /// the fixed ability id, that id is returned. Otherwise the stored value is returned,
        /// possibly empty, and an unknown ship gives null.
        /// </summary>
        public string GetSelectedConsumable(string _shipId)
        {
            if (ships.ContainsKey(_shipId))
            {
                string consumable = ships[_shipId].selectedConsumable;
                if (string.IsNullOrEmpty(consumable) && InventoryManager.Instance.GetAbilityCount("93bd241e-3c71-4ed4-9aa4-fe1319a08fe3") > 0)
                {
                    return "93bd241e-3c71-4ed4-9aa4-fe1319a08fe3";
                }
                return ships[_shipId].selectedConsumable;
            }
            return null;
        }
    }
}
