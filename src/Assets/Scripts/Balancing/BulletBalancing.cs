/*
 * Holds a per-level speed factor for the bullets of one weapon type and saves or loads it through
 * SerializableBalancingData. The getter that takes no level reads at the lookup level a provider
 * sets before handing the object out.
 */
using UnityEngine;

/*
 * Skript zum Speichern der Bullet-Balancing Variablen
 */

namespace aldetor.balancing
{
    public class BulletBalancing : WeaponBalancing
    {
        public WeaponType weaponType;
        public GenericBalancingData<float> speedFactor = new GenericBalancingData<float>(1f);

        public float GetSpeedFactor()
        {
            return GetSpeedFactor(lookupLevel);
        }
        
        public float GetSpeedFactor(int _level)
        {
            return speedFactor.Get(_level);
        }

        /// <summary>
        /// Writes the type tag and category, then the weapon type as a float, then the speed data.
        /// Deserialize must read back in this same order.
        /// </summary>
        public override SerializableBalancingData Serialize()
        {
            SerializableBalancingData data = new SerializableBalancingData();
            data.SetType(BalancingDataType.Bullet);
            data.SetCategory(Category);

            data.WriteFloat((int) weaponType);
            data.WriteBalancing(speedFactor);

            return data;
        }

        public override void Deserialize(SerializableBalancingData _data)
        {
            SetCategory(_data.Category);

            // The enum is read back as float and then int, so a stored 2f becomes WeaponType value
            // 2.
            weaponType = (WeaponType)((int)_data.ReadFloat());
            GenericBalancingData<float> speed = _data.ReadFloatBalancing();
            if (speed != null)
            {
                speedFactor = speed;
            }
            
        }

        public override float GetDefaultValue(int _level)
        {
            return GetSpeedFactor(_level);
        }

        public override WeaponType GetWeaponType()
        {
            return weaponType;
        }
        public override void SetWeaponType(WeaponType _type)
        {
            weaponType = _type;
        }
    }
}
