/*
 * Settings asset for the hangar advertisement: a wait time and the bounds of a currency reward
 * given by minimum and maximum tech level, minimum and maximum currency, and a variance. Its
 * sanity check fails with a warning when the Resources "Config" folder holds more than one such
 * asset.
 */
using UnityEngine;

namespace aldetor
{
    [CreateAssetMenu(menuName = "AldeTor/HangarAdvertisment")]
    public class HangarAdvertismentConfig : ScriptableObject, ISanityCheck
    {
        public int WaitTime;

        [Header("Currency Reward")]
        public int MinTechLevel;
        public int MinCurrency;
        public int MaxTechLevel;
        public int MaxCurrency;
        public int Variance;

        public bool DoSanityCheck()
        {
            bool sane = true;

            // Loads every asset of this type under Resources/Config; this one is among them, so
            // more than one means a duplicate.
            HangarAdvertismentConfig[] cfgs = Resources.LoadAll<HangarAdvertismentConfig>("Config");

            if(cfgs.Length > 1)
            {
                Debug.LogWarning("Multiple HangarAdvertismentConfigs! Only one is allowed. ", this);
                sane = false;
            }
            return sane;
        }
    }

}
