/*
 * Holds the player's balancing objects and hands them out by class, weapon type, ship level kind
 * or consumable ability, stamping each with a resolved level. Unlike the enemy provider, no lookup
 * here filters by mission category. Levels come from a weapon-type entry first, then a per-class
 * entry, then the global level. The ship-level and ability mapping methods all route through the
 * generic GetBalancing overloads, and Unity's serialization callbacks convert between data and the
 * tagged SerializedData list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/*
 * Skript zum Speichern der Player-Balancing Variablen
 */

namespace aldetor.balancing
{
    [Serializable]
    public class PlayerBalancingProvider : ISerializationCallbackReceiver, BalancingProvider
    {

        /// <summary>
        /// Saved form of data. OnBeforeSerialize rebuilds it from data, and OnAfterDeserialize
        /// rebuilds data from it.
        /// </summary>
        public List<SerializableBalancingData> SerializedData = new List<SerializableBalancingData>();

        /// <summary>
        /// Runtime list that every lookup searches in order, so the first instance of a class (and
        /// weapon type, where asked) is the one returned.
        /// </summary>
        public List<Balancing> data = new List<Balancing>();
        /// <summary>
        /// Fallback level for classes without their own entry. It starts at 1, and ResetLevels sets
        /// it back to 1.
        /// </summary>
        private int globalLevel = 1;

        /// <summary>
        /// Keyed by weapon type alone, so an entry applies to every weapon balancing class with
        /// that type and outranks class and global levels.
        /// </summary>
        private Dictionary<WeaponType, int> weaponLevels = new Dictionary<WeaponType, int>();
        /// <summary>
        /// Keyed by the exact class passed to SetLevel&lt;T&gt;; a level set for a base class does
        /// not apply to its subclasses.
        /// </summary>
        private Dictionary<Type, int> levels = new Dictionary<Type, int>();

        

        /// <summary>
        /// Returns to the starting state: global level 1 and no per-class or per-weapon entries.
        /// </summary>
        public void ResetLevels()
        {
            globalLevel = 1;
            weaponLevels.Clear();
            levels.Clear();
        }

        public void SetGlobalLevel(int _level)
        {
            globalLevel = _level;
        }

        /// <summary>
        /// Adds a new entry or overwrites an old one; calling it again for the same weapon type
        /// replaces the level.
        /// </summary>
        public void SetWeaponLevel(WeaponType _type, int _level)
        {
            if (!weaponLevels.ContainsKey(_type))
            {
                weaponLevels.Add(_type, _level);
            }
            else
            {
                weaponLevels[_type] = _level;
            }
        }

        /// <summary>
        /// Stores the level under typeof(T), replacing any earlier level for that exact class.
        /// </summary>
        public void SetLevel<T>(int _level)
        {
            if (!levels.ContainsKey(typeof(T)))
            {
                levels.Add(typeof(T), _level);
            }
            else
            {
                levels[typeof(T)]=_level;
            }
        }

        /// <summary>
        /// Example: after SetGlobalLevel(3) and SetLevel&lt;HealthBalancing&gt;(5),
        /// GetLevel&lt;HealthBalancing&gt;() returns 5 and GetLevel&lt;ShieldBalancing&gt;()
        /// returns 3.
        /// </summary>
        public int GetLevel<T>() where T : Balancing
        {
            if(levels.ContainsKey(typeof(T)))
            {
                return levels[typeof(T)];
            }
            else
            {
                return globalLevel;
            }
        }

        /// <summary>
        /// Checks the weapon-type entry first. Without one, it falls back through
        /// GetLevel&lt;T&gt;() to the class entry and then the global level.
        /// </summary>
        public int GetLevel<T>(WeaponType _type) where T : WeaponBalancing
        {
            if (weaponLevels.ContainsKey(_type))
            {
                return weaponLevels[_type];
            }
            else
            {
                return GetLevel<T>();
            }
        }

        /// <summary>
        /// Only checks presence and sets no lookup level, unlike GetBalancing.
        /// </summary>
        public bool Contains<T>()
            where T : Balancing
        {
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i] is T)
                {
                    return true;
                }
            }
            return false;
        }

        public bool Contains<T>(WeaponType _type)
            where T : WeaponBalancing
        {
            for (int i = 0; i < data.Count; i++)
            {
                // The cast runs only after the is T test has passed, and T derives from
                // WeaponBalancing, so it cannot fail.
                if (data[i] is T && ((WeaponBalancing)data[i]).GetWeaponType() == _type)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps a ship level kind to its stat balancing. The three weapon kinds all use
        /// WeaponBaseBalancing picked by weapon type, so a SetWeaponLevel entry decides their level
        /// when one is set. Any other value returns null.
        /// </summary>
        public Balancing GetBalancing(ShipLevelType _type)
        {
            if (_type == ShipLevelType.Health)
            {
                return GetBalancing<HealthBalancing>();
            }
            else if (_type == ShipLevelType.Shield)
            {
                return GetBalancing<ShieldBalancing>();
            }
            else if (_type == ShipLevelType.Energy)
            {
                return GetBalancing<EnergyGeneratorBalancing>();
            }
            else if (_type == ShipLevelType.Magnet)
            {
                return GetBalancing<MagnetBalancing>();
            }
            else if (_type == ShipLevelType.FocusWeapon)
            {
                return GetBalancing<WeaponBaseBalancing>(WeaponType.Focus);
            }
            else if (_type == ShipLevelType.AreaWeapon)
            {
                return GetBalancing<WeaponBaseBalancing>(WeaponType.Area);
            }
            else if (_type == ShipLevelType.SecondaryWeapon)
            {
                return GetBalancing<WeaponBaseBalancing>(WeaponType.Secondary);
            }
            return null;
        }

        /// <summary>
        /// Returns the first instance of T in data, with no regard to category or weapon type. For
        /// weapon classes this means an arbitrary weapon type, so use the WeaponType overload to
        /// pick a specific weapon. It returns null when none is present.
        /// </summary>
        public T GetBalancing<T>()
            where T : Balancing
        {
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i] is T)
                {
                    T balancing = data[i] as T;
                    // SetLookupLevel acts on the shared instance, so references handed out earlier
                    // now read at this level through their getters that take no level.
                    int level = GetLevel<T>();
                    balancing.SetLookupLevel(level);
                    return balancing;
                }
            }
            return null;
        }

        public T GetBalancing<T>(WeaponType _type)
            where T : WeaponBalancing
        {
            for (int i = 0; i < data.Count; i++)
            {
                // Matches both class and weapon type; the first such entry in list order wins.
                if (data[i] is T && ((WeaponBalancing)data[i]).GetWeaponType() == _type)
                {
                    T balancing = data[i] as T;
                    // Weapon-aware resolution: SetWeaponLevel for _type outranks SetLevel<T> and
                    // the global level.
                    int level = GetLevel<T>(_type);
                    balancing.SetLookupLevel(level);
                    return balancing;
                }
            }
            return null;
        }

        /// <summary>
        /// Maps each of the three consumable abilities to its cost class; any other value returns
        /// null.
        /// </summary>
        public CostBalancing GetCostBalancing(ConsumableAbilityType _type)
        {
            if (_type == ConsumableAbilityType.Bomb)
            {
                return GetBalancing<BombAbilityCostBalancing>();
            }
            else if (_type == ConsumableAbilityType.Heal)
            {
                return GetBalancing<HealAbilityCostBalancing>();
            }
            else if (_type == ConsumableAbilityType.TimeShift)
            {
                return GetBalancing<TimeShiftAbilityCostBalancing>();
            }
            return null;
        }

        /// <summary>
        /// Maps each ship level kind to its cost class. Unlike the stat lookup above, the weapon
        /// kinds here use separate classes, not a weapon type. Any other value returns null.
        /// </summary>
        public CostBalancing GetCostBalancing(ShipLevelType _type)
        {
            if (_type == ShipLevelType.Health)
            {
                return GetBalancing<HealthCostBalancing>();
            }
            else if (_type == ShipLevelType.Shield)
            {
                return GetBalancing<ShieldCostBalancing>();
            }
            else if (_type == ShipLevelType.Energy)
            {
                return GetBalancing<EnergyCostBalancing>();
            }
            else if (_type == ShipLevelType.Magnet)
            {
                return GetBalancing<MagnetCostBalancing>();
            }
            else if (_type == ShipLevelType.FocusWeapon)
            {
                return GetBalancing<FocusWeaponCostBalancing>();
            }
            else if (_type == ShipLevelType.AreaWeapon)
            {
                return GetBalancing<AreaWeaponCostBalancing>();
            }
            else if (_type == ShipLevelType.SecondaryWeapon)
            {
                return GetBalancing<SecondaryWeaponCostBalancing>();
            }
            return null;
        }

        /// <summary>
        /// Maps each consumable ability to its wait class; any other value returns null.
        /// </summary>
        public WaitBalancing GetWaitBalancing(ConsumableAbilityType _type)
        {
            if (_type == ConsumableAbilityType.Bomb)
            {
                return GetBalancing<BombAbilityWaitBalancing>();
            }
            else if (_type == ConsumableAbilityType.Heal)
            {
                return GetBalancing<HealAbilityWaitBalancing>();
            }
            else if (_type == ConsumableAbilityType.TimeShift)
            {
                return GetBalancing<TimeShiftAbilityWaitBalancing>();
            }
            return null;
        }

        /// <summary>
        /// Health has no branch here, so GetWaitBalancing(ShipLevelType.Health) returns null. The
        /// other stat and weapon kinds each map to their own wait class.
        /// </summary>
        public WaitBalancing GetWaitBalancing(ShipLevelType _type)
        {
            if (_type == ShipLevelType.Shield)
            {
                return GetBalancing<ShieldWaitBalancing>();
            }
            else if (_type == ShipLevelType.Energy)
            {
                return GetBalancing<EnergyWaitBalancing>();
            }
            else if (_type == ShipLevelType.Magnet)
            {
                return GetBalancing<MagnetWaitBalancing>();
            }
            else if (_type == ShipLevelType.FocusWeapon)
            {
                return GetBalancing<FocusWeaponWaitBalancing>();
            }
            else if (_type == ShipLevelType.AreaWeapon)
            {
                return GetBalancing<AreaWeaponWaitBalancing>();
            }
            else if (_type == ShipLevelType.SecondaryWeapon)
            {
                return GetBalancing<SecondaryWeaponWaitBalancing>();
            }
            return null;
        }

        // Serialization handling

        public void OnBeforeSerialize()
        {
            // Rebuilt from scratch on each save, so SerializedData matches data at that moment, in
            // the same order.
            SerializedData = new List<SerializableBalancingData>();
            for (int i = 0; i < data.Count; i++)
            {
                SerializedData.Add(data[i].Serialize());
            }
        }

        public void OnAfterDeserialize()
        {
            // Replaces data as a whole; objects handed out before this point are no longer in the
            // list.
            data = new List<Balancing>();
            for (int i = 0; i < SerializedData.Count; i++)
            {
                Balancing balancing = null;
                // The stored type tag chooses the subclass. A tag with no branch below, such as
                // ColissionDamage, leaves balancing null, and the entry is left out of data.
                BalancingDataType type = SerializedData[i].Type;

                if (type == BalancingDataType.Health)
                {
                    balancing = new HealthBalancing();
                }
                else if (type == BalancingDataType.Shield)
                {
                    balancing = new ShieldBalancing();
                }
                else if (type == BalancingDataType.Energy)
                {
                    balancing = new EnergyGeneratorBalancing();
                }
                else if (type == BalancingDataType.Magnet)
                {
                    balancing = new MagnetBalancing();
                }
                else if (type == BalancingDataType.WeaponBase)
                {
                    balancing = new WeaponBaseBalancing();
                }
                else if (type == BalancingDataType.Points)
                {
                    balancing = new PointsBalancing();
                }
                else if (type == BalancingDataType.Bullet)
                {
                    balancing = new BulletBalancing();
                }
                else if (type == BalancingDataType.WeaponRandom)
                {
                    balancing = new WeaponRandomBalancing();
                }
                else if (type == BalancingDataType.WeaponSeek)
                {
                    balancing = new WeaponSeekBalancing();
                }
                else if (type == BalancingDataType.HealthCost)
                {
                    balancing = new HealthCostBalancing();
                }
                else if (type == BalancingDataType.ShieldCost)
                {
                    balancing = new ShieldCostBalancing();
                }
                else if (type == BalancingDataType.EnergyCost)
                {
                    balancing = new EnergyCostBalancing();
                }
                else if (type == BalancingDataType.MagnetCost)
                {
                    balancing = new MagnetCostBalancing();
                }
                else if (type == BalancingDataType.FocusWeaponCost)
                {
                    balancing = new FocusWeaponCostBalancing();
                }
                else if (type == BalancingDataType.AreaWeaponCost)
                {
                    balancing = new AreaWeaponCostBalancing();
                }
                else if (type == BalancingDataType.SecondaryWeaponCost)
                {
                    balancing = new SecondaryWeaponCostBalancing();
                }
                else if (type == BalancingDataType.ShieldWait)
                {
                    balancing = new ShieldWaitBalancing();
                }
                else if (type == BalancingDataType.EnergyWait)
                {
                    balancing = new EnergyWaitBalancing();
                }
                else if (type == BalancingDataType.MagnetWait)
                {
                    balancing = new MagnetWaitBalancing();
                }
                else if (type == BalancingDataType.FocusWeaponWait)
                {
                    balancing = new FocusWeaponWaitBalancing();
                }
                else if (type == BalancingDataType.AreaWeaponWait)
                {
                    balancing = new AreaWeaponWaitBalancing();
                }
                else if (type == BalancingDataType.SecondaryWeaponWait)
                {
                    balancing = new SecondaryWeaponWaitBalancing();
                }
                else if (type == BalancingDataType.BombAbility)
                {
                    balancing = new BombAbilityBalancing();
                }
                else if (type == BalancingDataType.BombAbilityWait)
                {
                    balancing = new BombAbilityWaitBalancing();
                }
                else if (type == BalancingDataType.BombAbilityCost)
                {
                    balancing = new BombAbilityCostBalancing();
                }
                else if (type == BalancingDataType.HealAbility)
                {
                    balancing = new HealAbilityBalancing();
                }
                else if (type == BalancingDataType.HealAbilityWait)
                {
                    balancing = new HealAbilityWaitBalancing();
                }
                else if (type == BalancingDataType.HealAbilityCost)
                {
                    balancing = new HealAbilityCostBalancing();
                }
                else if (type == BalancingDataType.TimeShiftAbility)
                {
                    balancing = new TimeShiftAbilityBalancing();
                }
                else if (type == BalancingDataType.TimeShiftAbilityWait)
                {
                    balancing = new TimeShiftAbilityWaitBalancing();
                }
                else if (type == BalancingDataType.TimeShiftAbilityCost)
                {
                    balancing = new TimeShiftAbilityCostBalancing();
                }
                if (balancing != null)
                {
                    // ResetReader runs first so Deserialize reads the entry from its start, in the
                    // order Serialize wrote it.
                    SerializedData[i].ResetReader();
                    balancing.Deserialize(SerializedData[i]);
                    data.Add(balancing);
                }
            }
        }
    }
}
