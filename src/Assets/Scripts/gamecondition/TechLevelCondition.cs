/*
 * Condition that looks up the configured ship's tech level in HangarManager and compares it with
 * Value.
 */
using UnityEngine;
using System;

namespace aldetor
{
    [System.Serializable]
    public class TechLevelCondition : IGameCondition
    {
        public ShipConfig Ship;
        public GameConditionNumericComparator comparator;
        public int Value;


        public bool Evaluate()
        {
            // Ship must be set, since its id is the lookup key.
            int techLvl = HangarManager.Instance.GetTechLevel(Ship.id);
            return comparator.eval(techLvl, Value);
        }

        public SerializableData Serialize()
        {
            SerializableData result = new SerializableData();
            result.PushInt((int)GameConditionType.TechLevel);
            // The order tag, ship, comparator, value must match Deserialize, which starts after
            // the tag.
            result.PushGameObject(this.Ship);
            result.PushInt((int)comparator);
            result.PushInt(this.Value);
            return result;
        }

        public void Deserialize(SerializableData _data)
        {
            // The as cast leaves Ship null when the stored object is not a ShipConfig.
            this.Ship = _data.ReadGameObject() as ShipConfig;
            this.comparator = (GameConditionNumericComparator)_data.ReadInt();
            this.Value = _data.ReadInt();
        }
    }
}
