/*
 * Condition that asks MissionManager whether the given mission was completed in the given category
 * and tests the answer with a boolean comparator.
 */
using UnityEngine;
using aldetor.balancing;

namespace aldetor
{
    public class MissionCompletedCondition : IGameCondition
    {
        public MissionConfig Mission;
        public MissionCategory Category;
        public GameConditionBooleanComparator comparator;

        public bool Evaluate()
        {
            // Mission must be set, since its id is read here.
            return comparator.eval(MissionManager.Instance.HasCompletedMission(Mission.id, Category));
        }

        public SerializableData Serialize()
        {
            SerializableData data = new SerializableData();
            data.PushInt((int)GameConditionType.MissionCompleted);
            // The order tag, mission, category, comparator must match Deserialize, which starts
            // after the tag.
            data.PushGameObject(this.Mission);

            data.PushInt((int)this.Category);
            data.PushInt((int)this.comparator);
            return data;
        }

        public void Deserialize(SerializableData _data)
        {
            // A direct cast, so a stored object of another type throws here instead of giving
            // null.
            this.Mission = (MissionConfig)_data.ReadGameObject();
            this.Category = (MissionCategory)_data.ReadInt();
            this.comparator = (GameConditionBooleanComparator)_data.ReadInt();
        }
    }
}
