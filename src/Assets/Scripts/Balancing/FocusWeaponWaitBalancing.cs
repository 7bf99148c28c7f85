using UnityEngine;

/*
 * Skript zum Speichern der FocusWeapon-Balancing Variablen
 */

namespace aldetor.balancing
{
    /// <summary>
    /// Focus weapon wait balancing; only supplies the FocusWeaponWait type tag.
    /// </summary>
    public class FocusWeaponWaitBalancing : WaitBalancing
    {

        public override BalancingDataType GetBalancingDataType()
        {
            return BalancingDataType.FocusWeaponWait;
        }
    }
}
