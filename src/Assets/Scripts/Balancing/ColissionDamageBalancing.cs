/*
 * Stores collision damage per level, starting from data built with 0f. It is saved as one float
 * balancing after the type tag and category, and GetDefaultValue returns the same per-level value.
 */
using UnityEngine;

/*
 * Skript zum Speichern der ColissionDamage-Balancing Variablen
 */

namespace aldetor.balancing
{
    public class ColissionDamageBalancing : Balancing
    {
        public GenericBalancingData<float> colissionDamage = new GenericBalancingData<float>(0f);

        /// <summary>
        /// Reads at lookupLevel, which the providers' GetBalancing sets just before they return
        /// this instance.
        /// </summary>
        public float GetColissionDamage()
        {
            return GetColissionDamage(lookupLevel);
        }
        
        public float GetColissionDamage(int _level)
        {
            return colissionDamage.Get(_level);
        }

        public override SerializableBalancingData Serialize()
        {
            SerializableBalancingData data = new SerializableBalancingData();
            data.SetType(BalancingDataType.ColissionDamage);
            data.SetCategory(Category);

            data.WriteBalancing(colissionDamage);

            return data;
        }

        public override void Deserialize(SerializableBalancingData _data)
        {
            GenericBalancingData<float> collissionD = _data.ReadFloatBalancing();
            SetCategory(_data.Category);
            // A null read keeps the current colissionDamage, so the field stays as built or as
            // last loaded.
            if (collissionD != null)
            {
                colissionDamage = collissionD;
            }
        }

        public override float GetDefaultValue(int _level)
        {
            return GetColissionDamage(_level);
        }
    }
}
