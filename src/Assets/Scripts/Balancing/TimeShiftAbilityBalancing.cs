/*
 * Holds a per-level duration and time factor for the time shift ability, both starting from data
 * built with 0f. Serialize writes only the type tag and the two float balancings, with no
 * category, and Deserialize reads them back in the same order.
 */
using UnityEngine;

/*
* Skript zum Speichern der TimeShiftAbility-Balancing Variablen
*/

namespace aldetor.balancing
{
    public class TimeShiftAbilityBalancing : Balancing
    {
        public GenericBalancingData<float> Duration = new GenericBalancingData<float>(0f);
        public GenericBalancingData<float> TimeFactor = new GenericBalancingData<float>(0f);

        public float GetDuration()
        {
            return GetDuration(lookupLevel);
        }

        public float GetDuration(int _level)
        {
            return Duration.Get(_level);
        }

        public float GetTimeFactor()
        {
            return GetTimeFactor(lookupLevel);
        }

        public float GetTimeFactor(int _level)
        {
            return TimeFactor.Get(_level);
        }

        public override SerializableBalancingData Serialize()
        {
            SerializableBalancingData data = new SerializableBalancingData();
            data.SetType(BalancingDataType.TimeShiftAbility);

            data.WriteBalancing(Duration);
            data.WriteBalancing(TimeFactor);

            return data;
        }

        public override void Deserialize(SerializableBalancingData _data)
        {
            // Duration must be read first because it was written first. Each ?? keeps the current
            // field when its read returns null.
            Duration = _data.ReadFloatBalancing() ?? Duration;
            TimeFactor = _data.ReadFloatBalancing() ?? TimeFactor;
        }

        /// <summary>
        /// Reports the duration, not the time factor, as the default value.
        /// </summary>
        public override float GetDefaultValue(int _level)
        {
            return Duration.Get(_level);
        }
    }
}
