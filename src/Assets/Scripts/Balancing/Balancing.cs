/*
 * Abstract base for balancing entries. Each entry holds a mission category, converts itself to and
 * from SerializableBalancingData, and keeps a lookup level that subclasses use for getters that
 * take no level. WeaponBalancing adds an abstract weapon type.
 */
using System;
using UnityEngine;

namespace aldetor.balancing
{
    [Serializable]
    public abstract class Balancing
    {

        [SerializeField]
        protected MissionCategory category;

        public abstract SerializableBalancingData Serialize();
        public abstract void Deserialize(SerializableBalancingData _data);

        public void SetLookupLevel(int _level)
        {
            lookupLevel = _level;
        }

        public MissionCategory Category
        {
            get { return category; }
        }

        public void SetCategory(MissionCategory _category)
        {
            category = _category;
        }

        public abstract float GetDefaultValue(int _level);

        /// <summary>
        /// Starts at 1, so getters with no level read level 1 until SetLookupLevel changes it.
        /// </summary>
        protected  int lookupLevel = 1;
    }

    public abstract class WeaponBalancing : Balancing
    {
        public abstract WeaponType GetWeaponType();
        public abstract void SetWeaponType(WeaponType _type);
    }
}
