/*
 * Per-level distance and damage tables for the bomb ability. The getters with no argument read at
 * the lookup level set on the base class. Serialize writes Distance and then Damage. Deserialize
 * reads them in that same order and keeps the current table for any read that returns null because
 * the data ran out.
 */
using UnityEngine;

namespace aldetor.balancing
{
    public class BombAbilityBalancing : Balancing
    {
        public GenericBalancingData<float> Distance = new GenericBalancingData<float>(0);
        public GenericBalancingData<float> Damage = new GenericBalancingData<float>(0);


        public float GetDistance()
        {
            return GetDistance(lookupLevel);
        }

        public float GetDistance(int _level)
        {
            return Distance.Get(_level);
        }

        public float GetDamage()
        {
            return GetDamage(lookupLevel);
        }

        public float GetDamage(int _level)
        {
            return Damage.Get(_level);
        }

        public override SerializableBalancingData Serialize()
        {
            SerializableBalancingData result = new SerializableBalancingData();
            result.SetType(BalancingDataType.BombAbility);
            result.WriteBalancing(Distance);
            result.WriteBalancing(Damage);
            return result;
        }

        public override void Deserialize(SerializableBalancingData _data)
        {
            // If the reader is past the end it returns null, so an older, shorter blob leaves
            // these defaults in place.
            Distance = _data.ReadFloatBalancing() ?? Distance;
            Damage = _data.ReadFloatBalancing() ?? Damage;
        }

        public override float GetDefaultValue(int _level)
        {
            // The default value reported here is the distance, not the damage.
            return Distance.Get(_level);
        }
    }

}
