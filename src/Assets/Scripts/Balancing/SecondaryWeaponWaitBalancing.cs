/*
 * Wait balancing for the secondary weapon; it only supplies the SecondaryWeaponWait type tag to
 * WaitBalancing.
 */
using UnityEngine;

/*
* Skript zum Speichern der SecondaryWeapon-Balancing Variablen
*/

namespace aldetor.balancing
{
    public class SecondaryWeaponWaitBalancing : WaitBalancing
    {

        public override BalancingDataType GetBalancingDataType()
        {
            return BalancingDataType.SecondaryWeaponWait;
        }
    }
}
