/*
 * Player ship asset: game and menu prefabs, order, cost, abilities, movement and crit stats,
 * balancing, tech-level bonuses and weapon lists by level. UnlockLevelConfig holds a serialized
 * cost and wait that runtime overrides can replace. GetWeaponAtLevel picks from a list the weapon
 * whose Level is the highest one not above the requested level, and the three public getters apply
 * it to the focus, area and secondary weapon lists.
 */
using System;
using UnityEngine;
using aldetor.balancing;

namespace aldetor
{
    [CreateAssetMenu(menuName = "AldeTor/PlayerShip")]
    public class ShipConfig : ScriptableObject
    {
        public string Name;
        [UniqueConfigIdentifier]
        public string id;
        public bool enabledOnServer;

        public PlayerShip GameShip;
        public GameObject MenuShip;
        public int order;

        public int Costs;

        public ConsumableAbilityConfig[] Abilities;

        public UnlockLevelConfig AreaWeaponUnlock;
        public UnlockLevelConfig SecondaryWeaponUnlock;

        public float Speed;
        public float Damping;

        public float CritChance;

        public PlayerBalancingProvider Balancing;

        public TechLevelConfig[] TechLevels;
        public PlayerWeaponLevelConfig[] FocusWeapon;
        public PlayerWeaponLevelConfig[] AreaWeapon;
        public PlayerWeaponLevelConfig[] SecondaryWeapon;

        /// <summary>
        /// Unlock cost and wait for one weapon slot; the getters return the override values while
        /// an override is active.
        /// </summary>
        [Serializable]
        public class UnlockLevelConfig
        {
            [SerializeField]
            private int cost;

            [SerializeField]
            private int wait;

            /// <summary>
            /// The setter writes the serialized value, so a Cost set while an override is active
            /// has no visible effect until ClearOverride.
            /// </summary>
            public int Cost { get { return overriden ? costOverride : cost; } set { cost = value; } }
            public int Wait { get { return overriden ? waitOverride : wait; } set { wait = value; } }

            private int costOverride;
            private int waitOverride;

            private bool overriden;

            /// <summary>
            /// Replaces cost and wait together and turns the override on.
            /// </summary>
            public void SetOverride(int _cost, int _wait)
            {
                costOverride = _cost;
                waitOverride = _wait;
                overriden = true;
            }

            /// <summary>
            /// Keeps the stored override values but turns them off, so Cost and Wait return the
            /// serialized values again.
            /// </summary>
            public void ClearOverride()
            {
                overriden = false;
            }
        }

        /// <summary>
        /// Bonus of one type and value tied to a tech level.
        /// </summary>
        [Serializable]
        public class TechLevelConfig
        {
            public int TechLevel;

            public TechLevelBonusType BonusTypeType;
            public float Value;
        }

        /// <summary>
        /// Weapon that becomes available from the given level upward.
        /// </summary>
        [Serializable]
        public class PlayerWeaponLevelConfig
        {
            public int Level;
            public PlayerWeaponConfig Weapon;
        }

        public enum TechLevelBonusType
        {
            Shield, Energy, Magnet, CritChance, FocusWeapon, AreaWeapon, SecondaryWeapon
        }

        #region WeaponList

        /// <summary>
        /// Example: entries at levels 1, 5 and 10 asked for level 7 give the level 5 weapon; asked
        /// for level 0 they give null, as does an empty list.
        /// </summary>
        private PlayerWeaponConfig GetWeaponAtLevel(int _level, PlayerWeaponLevelConfig[] _list)
        {

            PlayerWeaponConfig weapon = null;
            int highestLevel = 0;


            for (int i = 0; i < _list.Length; i++)
            {

                PlayerWeaponLevelConfig config = _list[i];
                if (config.Level <= _level)
                {
                    // The comparison is strict, so among entries with the same level the first one
                    // listed wins, unless its Weapon is null and a later qualifying entry replaces
                    // it.
                    if (weapon == null || config.Level > highestLevel)
                    {
                        weapon = config.Weapon;
                        highestLevel = config.Level;
                    }
                }
            }

            return weapon;
        }

        public PlayerWeaponConfig GetFocusWeaponConfig(int _level)
        {
            return GetWeaponAtLevel(_level, FocusWeapon);
        }

        public PlayerWeaponConfig GetAreaWeaponConfig(int _level)
        {
            return GetWeaponAtLevel(_level, AreaWeapon);
        }

        public PlayerWeaponConfig GetSecondaryWeaponConfig(int _level)
        {
            return GetWeaponAtLevel(_level, SecondaryWeapon);
        }

        #endregion


    }
}
