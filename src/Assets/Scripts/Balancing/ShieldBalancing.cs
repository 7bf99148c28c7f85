/*
 * Holds maximum shield and regeneration per level, saved as two float balancings after the Shield
 * type tag and category and read back in the same order. Regeneration starts from data built with
 * 1f and maximum shield from 0f. GetDefaultValue reports maximum shield.
 */
using System;
using UnityEngine;

/*
* Skript zum Speichern der Shield-Balancing Variablen
*/

namespace aldetor.balancing
{
    [Serializable]
    public class ShieldBalancing : Balancing
    {
        [SerializeField]
        public GenericBalancingData<float> maxShield = new GenericBalancingData<float>(0f);
        [SerializeField]
        public GenericBalancingData<float> regeneration = new GenericBalancingData<float>(1f);

        public float GetMaxShield()
        {
            return GetMaxShield(lookupLevel);
        }
        public float GetMaxShield(int _level)
        {
            return maxShield.Get(_level);
        }

        public float GetShieldRegeneration()
        {
            return GetShieldRegeneration(lookupLevel);
        }
        public float GetShieldRegeneration(int _level)
        {
            return regeneration.Get(_level);
        }


        public override SerializableBalancingData Serialize()
        {
            SerializableBalancingData data = new SerializableBalancingData();
            data.Type = BalancingDataType.Shield;
            data.SetCategory(Category);

            // In Deserialize the first block becomes maxShield and the second regeneration, so
            // this order must match those reads.
            data.WriteBalancing(maxShield);
            data.WriteBalancing(regeneration);

            return data;
        }

        public override void Deserialize(SerializableBalancingData _data)
        {
            GenericBalancingData<float> shield = _data.ReadFloatBalancing();
            SetCategory(_data.Category);
            if (shield != null)
            {
                maxShield = shield;
            }

            // The second read fills regeneration. Each null result keeps that field's current
            // data, whatever happened to the other field.
            shield = _data.ReadFloatBalancing();
            if (shield != null)
            {
                regeneration = shield;
            }
        }

        public override float GetDefaultValue(int _level)
        {
            return GetMaxShield(_level);
        }
    }
}
