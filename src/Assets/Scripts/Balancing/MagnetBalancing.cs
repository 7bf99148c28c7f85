/*
 * Holds a per-level magnet value and saves it as one float balancing after the Magnet type tag and
 * category, reading it back in the same order. The getter without a level uses the lookup level a
 * provider set on this instance.
 */
using System;
using UnityEngine;

/*
* Skript zum Speichern der Magnet-Balancing Variablen
*/

namespace aldetor.balancing
{
    [Serializable]
    public class MagnetBalancing : Balancing
    {
        public GenericBalancingData<float> magnet = new GenericBalancingData<float>(0f);

        public float GetMagnet()
        {
            return GetMagnet(lookupLevel);
        }

        public float GetMagnet(int _level)
        {
            return magnet.Get(_level);
        }

        public override SerializableBalancingData Serialize()
        {
            SerializableBalancingData data = new SerializableBalancingData();
            data.SetType(BalancingDataType.Magnet);
            data.SetCategory(Category);

            data.WriteBalancing(magnet);

            return data;
        }

        public override void Deserialize(SerializableBalancingData _data)
        {
            GenericBalancingData<float> mag = _data.ReadFloatBalancing();
            SetCategory(_data.Category);

            // A null read keeps the current magnet data instead of replacing it.
            if (mag != null)
            {
                magnet = mag;
            }
        }

        public override float GetDefaultValue(int _level)
        {
            return GetMagnet(_level);
        }

    }
}
