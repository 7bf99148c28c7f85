/*
 * Settings asset that limits how often the fuel advertisement may be viewed. Its sanity check
 * loads every FuelAdvertismentConfig from the Resources "Config" folder and fails with a warning
 * when there is more than one.
 */
using UnityEngine;

namespace aldetor{
	[CreateAssetMenu(menuName = "AldeTor/FuelAdvertisment")]
	public class FuelAdvertismentConfig : ScriptableObject, ISanityCheck {
		public int MaxViews;
        
        public bool DoSanityCheck()
        {
            bool sane = true;

            // The count includes this asset, so exactly one found is the passing case.
            FuelAdvertismentConfig[] cfgs = Resources.LoadAll<FuelAdvertismentConfig>("Config");

            if (cfgs.Length > 1)
            {
                Debug.LogWarning("Multiple FuelAdvertismentConfigs! Only one is allowed. ", this);
                sane = false;
            }
            return sane;
        }

    }


}
