using UnityEngine;

/*
* Skript zum Speichern der Cost-Balancing Variablen
*/

namespace aldetor.balancing
{
    /// <summary>
    /// Heal ability costs; only supplies the HealAbilityCost type tag.
    /// </summary>
    public class HealAbilityCostBalancing : CostBalancing
    {

        public override BalancingDataType GetBalancingDataType()
        {
            return BalancingDataType.HealAbilityCost;
        }
    }
}
