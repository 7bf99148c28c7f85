using UnityEngine;

/*
* Skript zum Speichern der Cost-Balancing Variablen
*/

namespace aldetor.balancing
{
    /// <summary>
    /// Energy upgrade costs; this class only supplies the EnergyCost type tag.
    /// </summary>
    public class EnergyCostBalancing : CostBalancing
    {

        public override BalancingDataType GetBalancingDataType()
        {
            return BalancingDataType.EnergyCost;
        }
    }
}
