using UnityEngine;

/*
* Skript zum Speichern der Shield-Balancing Variablen
*/

namespace aldetor.balancing
{
    /// <summary>
    /// Shield wait balancing; only supplies the ShieldWait type tag.
    /// </summary>
    public class ShieldWaitBalancing : WaitBalancing
    {

        public override BalancingDataType GetBalancingDataType()
        {
            return BalancingDataType.ShieldWait;
        }
    }
}
