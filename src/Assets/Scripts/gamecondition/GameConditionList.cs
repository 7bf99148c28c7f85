/*
 * Holds game conditions that must all hold and converts them to and from SerializableData. Each
 * condition writes a leading type tag, which is read here to choose the condition class before
 * that class reads its own fields. Unity serialization passes through OnBeforeSerialize, which
 * stores each condition's record in serializedConditions, and OnAfterDeserialize, which rebuilds
 * the condition objects from those records; Serialize and Deserialize instead produce and read one
 * nested record.
 */
using aldetor;
using UnityEngine;
using System.Collections.Generic;

namespace aldetor
{
    [System.Serializable]
    public class GameConditionList : ISerializationCallbackReceiver
    {
        [HideInInspector]
        public bool dirtyFlag;

        public List<IGameCondition> conditions = new List<IGameCondition>();
        [HideInInspector]
        public List<SerializableData> serializedConditions = new List<SerializableData>();




        /// <summary>
        /// Logical AND that stops at the first failing condition; an empty list evaluates to true.
        /// </summary>
        public bool Evaluate()
        {
            for (int i = 0; i < this.conditions.Count; i++)
            {
                if (!this.conditions[i].Evaluate())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Shallow copy: both lists hold the same condition objects, so changing a condition's
        /// fields affects both.
        /// </summary>
        public GameConditionList Clone()
        {
            GameConditionList result = new GameConditionList();
            result.conditions.Clear();
            for (int i = 0; i < this.conditions.Count; i++)
            {
                result.conditions.Add(this.conditions[i]);
            }
            return result;
        }


        public void OnBeforeSerialize()
        {
            this.serializedConditions.Clear();
            for (int i = 0; i < this.conditions.Count; i++)
            {
                this.serializedConditions.Add(this.conditions[i].Serialize());
            }
        }

        public SerializableData Serialize()
        {
            SerializableData data = new SerializableData();
            // Layout: condition count, then one nested record per condition, in the order
            // Deserialize reads them.
            data.PushInt(this.conditions.Count);
            for (int i = 0; i < this.conditions.Count; i++)
            {
                data.PushSerializableData(this.conditions[i].Serialize());
            }
            return data;
        }

        public void Deserialize(SerializableData _data)
        {
            int count = _data.ReadInt();
            this.conditions.Clear();
            for (int i = 0; i < count; i++)
            {
                SerializableData d = _data.ReadSerializableData();
                IGameCondition condition = this.deserialize_internal(d);
                this.conditions.Add(condition);
            }
        }

        private IGameCondition deserialize_internal(SerializableData _data)
        {
            // Rewinds so the type tag is read first, before the chosen condition reads its own
            // fields.
            _data.ResetReader();
            GameConditionType conditionType = (GameConditionType)_data.ReadInt();
            IGameCondition gameCondition = null;
            if (conditionType == GameConditionType.TechLevel)
            {
                gameCondition = new TechLevelCondition();
            }
            if (conditionType == GameConditionType.PlayedMissions)
            {
                gameCondition = new PlayedMissionsCondition();
            }
            if (conditionType == GameConditionType.KilledEnemies)
            {
                gameCondition = new KilledEnemiesCondition();
            }
            if (conditionType == GameConditionType.CollectedCredits)
            {
                gameCondition = new CollectedCreditsCondition();
            }
            if (conditionType == GameConditionType.MissionCompleted)
            {
                gameCondition = new MissionCompletedCondition();
            }
            // An unknown tag gives null; Deserialize adds that null to the list as returned.
            if (gameCondition != null)
            {
                gameCondition.Deserialize(_data);
            }
            return gameCondition;
        }

        public void OnAfterDeserialize()
        {
            // Same tag dispatch as deserialize_internal, but records with an unknown tag are left
            // out of the list.
            this.conditions.Clear();
            for (int i = 0; i < this.serializedConditions.Count; i++)
            {
                SerializableData sd = this.serializedConditions[i];
                // Each record is rewound because it may have been read before.
                sd.ResetReader();
                GameConditionType conditionType = (GameConditionType)sd.ReadInt();
                IGameCondition gameCondition = null;
                if (conditionType == GameConditionType.TechLevel)
                {
                    gameCondition = new TechLevelCondition();
                }
                if (conditionType == GameConditionType.PlayedMissions)
                {
                    gameCondition = new PlayedMissionsCondition();
                }
                if (conditionType == GameConditionType.KilledEnemies)
                {
                    gameCondition = new KilledEnemiesCondition();
                }
                if (conditionType == GameConditionType.CollectedCredits)
                {
                    gameCondition = new CollectedCreditsCondition();
                }
                if (conditionType == GameConditionType.MissionCompleted)
                {
                    gameCondition = new MissionCompletedCondition();
                }
                if (gameCondition != null)
                {
                    gameCondition.Deserialize(sd);
                    this.conditions.Add(gameCondition);
                }
            }
        }

    }
}
