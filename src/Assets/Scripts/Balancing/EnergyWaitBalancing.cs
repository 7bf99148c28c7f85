using UnityEngine;

/*
* Skript zum Speichern der EnergyWait-Balancing Variablen
*/

namespace aldetor.balancing
{
    /// <summary>
    /// Energy wait balancing; only supplies the EnergyWait type tag.
    /// </summary>
    public class EnergyWaitBalancing : WaitBalancing
    {

        public override BalancingDataType GetBalancingDataType()
        {
            return BalancingDataType.EnergyWait;
        }
    }
}
