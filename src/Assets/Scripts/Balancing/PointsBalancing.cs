/*
 * Stores per-level integer points, starting from data built with 1. They are saved as one int
 * balancing after the Points type tag and category, and the getter without a level uses the lookup
 * level a provider set.
 */
using System;
using UnityEngine;

/*
 * Skript zum Speichern der Points-Balancing Variablen
 */

namespace aldetor.balancing
{
    [Serializable]
    public class PointsBalancing : Balancing
    {
        public GenericBalancingData<int> points = new GenericBalancingData<int>(1);

        public int GetPoints()
        {
            return GetPoints(lookupLevel);
        }
        
        public int GetPoints(int _level)
        {
            return points.Get(_level);
        }


        public override SerializableBalancingData Serialize()
        {
            SerializableBalancingData data = new SerializableBalancingData();
            data.SetType(BalancingDataType.Points);
            data.SetCategory(Category);

            data.WriteBalancing(points);

            return data;
        }

        public override void Deserialize(SerializableBalancingData _data)
        {
            // Uses the int reader because Serialize wrote an int-typed balancing. A null result
            // keeps the current points.
            GenericBalancingData<int> point = _data.ReadIntBalancing();
            SetCategory(_data.Category);
            if (point != null)
            {
                points = point;
            }
        }

        /// <summary>
        /// The int points are widened to float, so 10 points at that level return 10f.
        /// </summary>
        public override float GetDefaultValue(int _level)
        {
            return GetPoints(_level);
        }
    }
}
