/*
 * Quality preset tied to device criteria: model name, screen resolution and device year, each
 * enabled by its own flag, plus the quality values it applies. MatchesDevice passes only when at
 * least one criterion is enabled and every enabled one holds; GetPriority gives a smaller number
 * to more specific criteria.
 */
using UnityEngine;


namespace aldetor
{
    [CreateAssetMenu(menuName = "AldeTor/QualitySetting")]
    public class QualitySettingConfig : ScriptableObject
    {

        public bool MatchName;
        public string Name;

        public bool MatchResolution;
        public Vector2 Resolution;

        public bool MatchYear;
        public GameConditionNumericComparator YearComp;
        public int Year;


        [Header("General")]
        public bool DefaultSetting;

        public Vector2 SwitchResolution;

        /// <summary>
        /// Inspector slider limited to the range 0 to 2.
        /// </summary>
        [Range(0, 2)]
        public int QualityLevel;

        public bool UseAnisotropicFitering = false;

        public AntiAliasSetting AntiAlias;

        public bool UseBloom = false;

        public ExplosionQuality ExplosionQuality;
        public CollectableQuality CollectableQuality;
        public WeaponHitQuality WeaponHitQuality;


        /// <summary>
        /// Name with resolution gives 1, name alone (with or without year) gives 2, year without
        /// name gives 3; resolution alone or no criteria give 10.
        /// </summary>
        public int GetPriority()
        {
            if (MatchName && MatchResolution) return 1;
            if (MatchName) return 2;
            if (MatchYear) return 3;
            
            return 10;
        }

        /// <summary>
        /// matches collects the results of all enabled checks; match records whether any check was
        /// enabled.
        /// </summary>
        public bool MatchesDevice()
        {
            bool matches = true;
            bool match = false;

            if (MatchName)
            {
                match = true;
                // Exact, case-sensitive comparison with SystemInfo.deviceModel.
                matches = matches && SystemInfo.deviceModel.Equals(Name);
            }

            if (MatchResolution)
            {
                match = true;
                Vector2 currentResolution = QualityManager.Instance.OriginalResolution;
                // Both resolutions are truncated to whole numbers before the comparison, so 1920.6
                // matches 1920.
                matches = matches && ((int)currentResolution.x) == ((int)Resolution.x) && (int)currentResolution.y == (int) Resolution.y;
            }

            if (MatchYear)
            {
                match = true;
                // Example: with YearComp as greater-or-equal and Year 2016, a device year of 2018
                // passes, using the year from QualityManager.
                matches = matches && GameConditionNumericComparatorExtension.eval(YearComp, QualityManager.Instance.GetDeviceYear(), Year);
            }


            // A config with no criteria enabled never matches, even though matches stays true.
            return matches && match;
        }

    }
}
