using UnityEngine;

/*
* Skript zum Speichern der MagnetWait-Balancing Variablen
*/

namespace aldetor.balancing
{
    /// <summary>
    /// Magnet wait balancing; only supplies the MagnetWait type tag.
    /// </summary>
    public class MagnetWaitBalancing : WaitBalancing
    {

        public override BalancingDataType GetBalancingDataType()
        {
            return BalancingDataType.MagnetWait;
        }
    }
}
