/*
 * Stores a per-level heal amount as one float balancing. Unlike the stat balancings, it writes and
 * reads no category, so Category stays as the object already had it.
 */
using UnityEngine;

/*
 * Skript zum Speichern der HealAbility-Balancing Variablen
 */

namespace aldetor.balancing
{
    public class HealAbilityBalancing : Balancing
    {
        public GenericBalancingData<float> Heal = new GenericBalancingData<float>(0f);

        public override SerializableBalancingData Serialize()
        {
            SerializableBalancingData data = new SerializableBalancingData();
            data.SetType(BalancingDataType.HealAbility);

            data.WriteBalancing(Heal);

            return data;
        }

        public override void Deserialize(SerializableBalancingData _data)
        {
            // The null-coalescing read keeps the existing Heal object when the stored data gives
            // null.
            Heal = _data.ReadFloatBalancing() ?? Heal;
        }

        public float GetHeal()
        {
            return GetHeal(lookupLevel);
        }

        public float GetHeal(int _level)
        {
            return Heal.Get(_level);
        }

        public override float GetDefaultValue(int _level)
        {
            return Heal.Get(_level);
        }
    }
}
