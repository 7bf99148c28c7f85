using UnityEngine;

/*
 * Skript zum Speichern der Ability Wait-Balancing Variablen
 */

namespace aldetor.balancing
{
    /// <summary>
    /// Wait balancing for the bomb ability; it only supplies the BombAbilityWait type tag.
    /// </summary>
    public class BombAbilityWaitBalancing : WaitBalancing
    {

        public override BalancingDataType GetBalancingDataType()
        {
            return BalancingDataType.BombAbilityWait;
        }
    }
}
