/*
 * Condition that compares the killed-enemies count from StatisticsManager with Value using the
 * chosen comparator.
 */
using UnityEngine;

namespace aldetor
{
    public class KilledEnemiesCondition : IGameCondition
    {
        public GameConditionNumericComparator comparator;
        public long Value;


        public bool Evaluate()
        {
            return comparator.eval(StatisticsManager.Instance.KilledEnemies, Value);
        }

        /// <summary>
        /// Tag, comparator, value; GameConditionList reads the tag, so Deserialize starts at the
        /// comparator.
        /// </summary>
        public SerializableData Serialize()
        {
            SerializableData data = new SerializableData();
            data.PushInt((int)GameConditionType.KilledEnemies);
            data.PushInt((int)this.comparator);
            data.PushLong(this.Value);
            return data;
        }

        public void Deserialize(SerializableData _data)
        {
            this.comparator = (GameConditionNumericComparator)_data.ReadInt();
            this.Value = _data.ReadLong();
        }
    }
}
