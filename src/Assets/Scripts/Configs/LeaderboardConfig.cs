/*
 * Asset that ties a Google leaderboard id to one of three player statistics. GetValue reads the
 * current value from the StatisticsManager singleton, so that instance must exist when it is
 * called.
 */
using UnityEngine;

namespace aldetor
{
    [CreateAssetMenu(menuName = "AldeTor/Leaderboard")]
    public class LeaderboardConfig : ScriptableObject
    {
        public string GoogleLeaderboardId;
        public LeaderboardType Type;

        public enum LeaderboardType
        {
            OverallPoints, KilledEnemies, CollectedCredits
        }

        /// <summary>
        /// Returns 0 for a type that none of the three checks covers.
        /// </summary>
        public long GetValue()
        {
            if (Type == LeaderboardType.CollectedCredits) return StatisticsManager.Instance.CollectedCredits;
            if (Type == LeaderboardType.KilledEnemies) return StatisticsManager.Instance.KilledEnemies;
            if (Type == LeaderboardType.OverallPoints) return StatisticsManager.Instance.OverallPoints;
            return 0;
        }
    }
}
