/*
 * Holds maximum energy and regeneration per level and saves them as two float balancings, in that
 * order, after the type tag and category. The getters without a level use the lookup level a
 * provider set; GetDefaultValue reports maximum energy.
 */
using System;
using UnityEngine;

/*
* Skript zum Speichern der Energy-Balancing Variablen
*/

namespace aldetor.balancing
{
    [Serializable]
    public class EnergyGeneratorBalancing : Balancing
    {
        public GenericBalancingData<float> maxEnergy = new GenericBalancingData<float>(0f);
        public GenericBalancingData<float> regeneration = new GenericBalancingData<float>(0f);

        public float GetMaxEnergy()
        {
            return GetMaxEnergy(lookupLevel);
        }

        public float GetMaxEnergy(int _level)
        {
            return maxEnergy.Get(_level);
        }

        public float GetEnergyRegeneration()
        {
            return GetEnergyRegeneration(lookupLevel);
        }

        public float GetEnergyRegeneration(int _level)
        {
            return regeneration.Get(_level);
        }


        public override SerializableBalancingData Serialize()
        {
            SerializableBalancingData data = new SerializableBalancingData();
            data.SetType(BalancingDataType.Energy);
            data.SetCategory(Category);

            // Order matters: Deserialize reads the first block into maxEnergy and the second into
            // regeneration, so swapping these writes swaps the values on load.
            data.WriteBalancing(maxEnergy);
            data.WriteBalancing(regeneration);

            return data;
        }

        public override void Deserialize(SerializableBalancingData _data)
        {
            GenericBalancingData<float> energy = _data.ReadFloatBalancing();
            SetCategory(_data.Category);

            if (energy != null)
            {
                maxEnergy = energy;
            }

            // The same local is reused for the second read. A null result here keeps the current
            // regeneration, whatever happened to the first field.
            energy = _data.ReadFloatBalancing();
            if (energy != null)
            {
                regeneration = energy;
            }
        }

        public override float GetDefaultValue(int _level)
        {
            return GetMaxEnergy(_level);
        }
    }
}
