/*
 * RewardConfig maps a reward type to its icon prefab; RewardEntry describes a single reward and
 * produces the id used to count and limit draws.
 */
using UnityEngine;

namespace aldetor
{
    [CreateAssetMenu(menuName = "AldeTor/Reward")]
    public class RewardConfig : ScriptableObject
    {
        public RewardType rewardType;
        public aldetor.ui.IconWithCount Icon;
    }


    [System.Serializable]
    public class RewardEntry
    {
        public RewardType Type;
        public int Amount;
        public ConsumableAbilityConfig Ability;

        /// <summary>
        /// Example: Currency with amount 50 gives "Currency-50", so currency or point rewards with
        /// different amounts count as separate rewards; all battery rewards share one id, and an
        /// Ability reward uses its ability's id and needs Ability set.
        /// </summary>
        public string GetRewardId()
        {
            if (Type == RewardType.Ability) return Ability.id;
            if (Type == RewardType.Batteries) return "Batteries";
            if (Type == RewardType.Currency) return "Currency-" + Amount;
            if (Type == RewardType.Points) return "Points-" + Amount;

            return "unknown";
        }
    }
}
