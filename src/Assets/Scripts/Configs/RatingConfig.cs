/*
 * Settings for the rating prompt: a mission, a wait time and a maximum number of retries, which
 * can be replaced at runtime as one set. OverrideData stores all three and turns the overrides on;
 * ResetOverrides only turns them off and leaves the stored values in place. The sanity check fails
 * when the Resources "Config" folder holds more than one RatingConfig.
 */
using UnityEngine;

namespace aldetor
{
    [CreateAssetMenu(menuName = "AldeTor/Rating")]
    public class RatingConfig : ScriptableObject, ISanityCheck
    {
        // Asset Settings
        public MissionConfig Mission;
        public int waitTime;
        public int maxRetries;

        // Override Values
        private string missionIdOverride;
        private int waitTimeOverrride;
        private int maxRetriesOverride;

        private bool overrideActive;

        /// <summary>
        /// Without an override, this reads Mission.id, so Mission must be assigned.
        /// </summary>
        public string GetMissionId()
        {
            return overrideActive ? missionIdOverride : Mission.id;
        }

        public int GetWaitTime()
        {
            return overrideActive ? waitTimeOverrride : waitTime;
        }

        public int GetMaxRetries()
        {
            return overrideActive ? maxRetriesOverride : maxRetries;
        }

        /// <summary>
        /// All three values are replaced together; there is no way to override only one of them.
        /// </summary>
        public void OverrideData(string _missionId, int _waitTime, int _maxRetries)
        {
            missionIdOverride = _missionId;
            waitTimeOverrride = _waitTime;
            maxRetriesOverride = _maxRetries;
            overrideActive = true;
        }

        /// <summary>
        /// The stored override values remain and come back only through a new OverrideData call.
        /// </summary>
        public void ResetOverrides()
        {
            overrideActive = false;
        }


        public bool DoSanityCheck()
        {
            bool ok = true;

            RatingConfig[] cfgs = Resources.LoadAll<RatingConfig>("Config");

            if (cfgs.Length > 1)
            {
                Debug.LogWarning("Found duplicate Rating Config!", this);
                ok = false;
            }

            return ok;
        }



    }
}
