using UnityEngine;

/*
 * Skript zum Speichern der Ability Wait-Balancing Variablen
 */

namespace aldetor.balancing
{
    /// <summary>
    /// Heal ability wait balancing; only supplies the HealAbilityWait type tag.
    /// </summary>
    public class HealAbilityWaitBalancing : WaitBalancing
    {

        public override BalancingDataType GetBalancingDataType()
        {
            return BalancingDataType.HealAbilityWait;
        }
    }
}
