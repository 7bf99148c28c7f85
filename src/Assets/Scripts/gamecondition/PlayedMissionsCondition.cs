/*
 * Condition that compares MissionManager's play count with an int Value.
 */
using UnityEngine;

namespace aldetor
{
    [System.Serializable]
    public class PlayedMissionsCondition : IGameCondition
    {
        public GameConditionNumericComparator comparator;
        public int Value;


        public bool Evaluate()
        {
            return comparator.eval(MissionManager.Instance.GetPlayCount(), Value);
        }

        public SerializableData Serialize()
        {
            SerializableData data = new SerializableData();
            // Stored as tag, comparator and int value; Deserialize reads the value back with
            // ReadInt, so both sides must keep it an int.
            data.PushInt((int)GameConditionType.PlayedMissions);
            data.PushInt((int)this.comparator);
            data.PushInt(this.Value);
            return data;
        }

        public void Deserialize(SerializableData _data)
        {
            this.comparator = (GameConditionNumericComparator)_data.ReadInt();
            this.Value = _data.ReadInt();
        }
    }
}
