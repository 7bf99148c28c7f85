/*
 * Keeps per-level health and saves it as one float balancing after the Health type tag and
 * category. The getter without a level uses the lookup level a provider assigned, and
 * GetDefaultValue returns the same health value.
 */
using System;
using UnityEngine;

/*
 * Skript zum Speichern der Health-Balancing Variablen
 */

namespace aldetor.balancing
{
    [Serializable]
    public class HealthBalancing : Balancing
    {
        [SerializeField]
        public GenericBalancingData<float> health = new GenericBalancingData<float>(0f);

        public float GetHealth()
        {
            return GetHealth(lookupLevel);
        }

        public float GetHealth(int _level)
        {
            return health.Get(_level);
        }

        public override SerializableBalancingData Serialize()
        {
            SerializableBalancingData data = new SerializableBalancingData();
            data.SetType(BalancingDataType.Health);
            data.SetCategory(Category);

            data.WriteBalancing(health);

            return data;
        }

        public override void Deserialize(SerializableBalancingData _data)
        {
            GenericBalancingData<float> healh = _data.ReadFloatBalancing();
            SetCategory(_data.Category);
            // When the read returns null, the field keeps its current data, which for a new
            // instance is the object built with 0f.
            if (healh != null)
            {
                health = healh;
            }
        }

        public override float GetDefaultValue(int _level)
        {
            return GetHealth(_level);
        }
    }
}
