/*
 * Base class for per-level integer costs. Each subclass only supplies the type tag that Serialize
 * writes, while storage, overrides, lookups and deserialization live here. The providers map ship
 * levels and consumable abilities to these subclasses.
 */
using System.Collections.Generic;
using UnityEngine;

/*
* Skript zum Speichern der Cost-Balancing Variablen
*/

namespace aldetor.balancing
{
    public abstract class CostBalancing : Balancing
    {

        public abstract BalancingDataType GetBalancingDataType();

        public GenericBalancingData<int> costs = new GenericBalancingData<int>(0);

        /// <summary>
        /// The int cost is widened to float, so a cost of 250 at that level returns 250f.
        /// </summary>
        public override float GetDefaultValue(int _level)
        {
            return GetCost(_level);
        }

        /// <summary>
        /// Passes the list straight to the costs data. ClearOverride is the matching call that goes
        /// to ClearOverrides.
        /// </summary>
        public void SetOverride(List<int> _override)
        {
            costs.SetOverride(_override);
        }

        public void ClearOverride()
        {
            costs.ClearOverrides();
        }

        public int GetCost()
        {
            return GetCost(lookupLevel);
        }

        public int GetCost(int _level)
        {
            return costs.Get(_level);
        }

        public override SerializableBalancingData Serialize()
        {
            SerializableBalancingData data = new SerializableBalancingData();
            data.SetType(GetBalancingDataType());
            data.SetCategory(Category);

            data.WriteBalancing(costs);

            return data;
        }

        public override void Deserialize(SerializableBalancingData _data)
        {
            // A null read keeps the existing costs, so the default built with 0 stays when no data
            // was stored.
            GenericBalancingData<int> cost = _data.ReadIntBalancing();
            SetCategory(_data.Category);

            if (cost != null)
            {
                costs = cost;
            }
        }
    }
}
