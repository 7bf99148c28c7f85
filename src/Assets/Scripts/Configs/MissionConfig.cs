/*
 * Mission asset with scene id, flags, the next mission, music and four per-category tables:
 * collectable currency, boss currency, alternative points, and quest rewards per category and
 * quest type. Each table has a Get, a Set that writes the asset's own array, an Overwrite that
 * writes a separate runtime array, and a Reset that empties that runtime array again. Get reads
 * the runtime array as soon as it has any elements, and ResetOverwrites clears all four.
 */
using UnityEngine;
using aldetor.balancing;

namespace aldetor
{
    /// <summary>
    /// Serializable pair of a consumable ability and an amount.
    /// </summary>
    [System.Serializable]
    public class MissionQuestsReward
    {
        public ConsumableAbilityConfig Reward;
        public int Amount;
    }

    /// <summary>
    /// Quest rewards of one category, one slot per quest type index.
    /// </summary>
    [System.Serializable]
    public class MissionQuestRewardList
    {
        public RewardEntry[] rewards = new RewardEntry[4];
    }

    [CreateAssetMenu(menuName = "AldeTor/Mission")]
    public class MissionConfig : ScriptableObject
    {
        public string Name;
        [UniqueConfigIdentifier]
        public string id;
        public string SceneId;
        public bool FirstMission;
        public bool TutorialMission;
        public bool enabledOnServer;

        /// <summary>
        /// Mission that follows this one.
        /// </summary>
        public MissionConfig NextMission;

        public AudioClip BackgroundMusic;

        /// <summary>
        /// Number of quests needed for this mission.
        /// </summary>
        public int NeededQuests;

        /// <summary>
        /// Indexed by EnumHelper.MissionCategoryIdx, like the other four-slot arrays below.
        /// </summary>
        public int[] CurrencyReward = new int[4];

        public int[] CurrencyBossRewards = new int[4];

        public int[] pointRewards = new int[4];

        public string GoolgePlayLeaderboardId;
        
        /// <summary>
        /// Four categories, each holding quest rewards indexed by EnumHelper.MissionQuestTypeIdx.
        /// </summary>
        public MissionQuestRewardList[] rewards = new MissionQuestRewardList[4];

        public bool[] foldouts = new bool[4];

        // ------------------------------
        // Overriden Values
        // ------------------------------

        private int[] CurrencyRewardOverwrite = new int[0];
        /// <summary>
        /// These overwrite arrays are private and not marked for serialization, so Unity never
        /// saves them; an empty array means "no overwrite".
        /// </summary>
        private int[] CurrencyBossRewardOverwrite = new int[0];
        private MissionQuestRewardList[] rewardsOverwrite = new MissionQuestRewardList[0];
        private int[] pointRewardOverwrites = new int[0];

        /// <summary>
        /// Once any category has been overwritten, all categories are read from the overwrite
        /// array, so those never overwritten return 0 instead of the asset value until the reset.
        /// </summary>
        public int GetCollectableStars(MissionCategory _category)
        {
            if (CurrencyRewardOverwrite.Length > 0)
            {
                return CurrencyRewardOverwrite[EnumHelper.MissionCategoryIdx(_category)];
            }
            else
            {
                return CurrencyReward[EnumHelper.MissionCategoryIdx(_category)];
            }
        }

        /// <summary>
        /// Writes the asset's serialized array, not the overwrite, so an active overwrite still
        /// hides the value set here.
        /// </summary>
        public void SetCollectableStars(MissionCategory _category, int _count)
        {
            CurrencyReward[EnumHelper.MissionCategoryIdx(_category)] = _count;
        }

        /// <summary>
        /// Creates the overwrite array on first use with the same length as CurrencyReward, filled
        /// with zeros, then sets one slot.
        /// </summary>
        public void OverwriteCollectableStars(MissionCategory _category, int _count)
        {
            if (CurrencyRewardOverwrite.Length <= 0)
            {
                CurrencyRewardOverwrite = new int[CurrencyReward.Length];
            }
            CurrencyRewardOverwrite[EnumHelper.MissionCategoryIdx(_category)] = _count;
        }

        /// <summary>
        /// Replaces the array with an empty one, which switches GetCollectableStars back to the
        /// asset values.
        /// </summary>
        public void ResetCollectableStarOverwrites()
        {
            CurrencyRewardOverwrite = new int[0];
        }

        /// <summary>
        /// Same rule as GetCollectableStars: after any boss overwrite, categories not overwritten
        /// read as 0.
        /// </summary>
        public int GetBossStars(MissionCategory _category)
        {
            if (CurrencyBossRewardOverwrite.Length > 0)
            {
                return CurrencyBossRewardOverwrite[EnumHelper.MissionCategoryIdx(_category)];
            }
            else
            {
                return CurrencyBossRewards[EnumHelper.MissionCategoryIdx(_category)];
            }
        }

        public void SetBossStars(MissionCategory _category, int _count)
        {
            CurrencyBossRewards[EnumHelper.MissionCategoryIdx(_category)] = _count;
        }

        /// <summary>
        /// Creates the overwrite array on first use, zero-filled, with the length of
        /// CurrencyBossRewards.
        /// </summary>
        public void OverwriteBossStars(MissionCategory _category, int _count)
        {
            if (CurrencyBossRewardOverwrite.Length <= 0)
            {
                CurrencyBossRewardOverwrite = new int[CurrencyBossRewards.Length];
            }
            CurrencyBossRewardOverwrite[EnumHelper.MissionCategoryIdx(_category)] = _count;
        }

        public void ResetBossStarsOverwrite()
        {
            CurrencyBossRewardOverwrite = new int[0];
        }

        /// <summary>
        /// After any quest overwrite, slots not overwritten read from fresh MissionQuestRewardList
        /// objects and so return null rather than the asset reward.
        /// </summary>
        public RewardEntry GetQuestReward(MissionCategory _category, MissionQuestType _type)
        {
            if (rewardsOverwrite.Length > 0)
            {
                return rewardsOverwrite[EnumHelper.MissionCategoryIdx(_category)].rewards[EnumHelper.MissionQuestTypeIdx(_type)];
            }
            else
            {
                return rewards[EnumHelper.MissionCategoryIdx(_category)].rewards[EnumHelper.MissionQuestTypeIdx(_type)];
            }
        }

        /// <summary>
        /// Writes into the asset's own reward list for this category and quest type.
        /// </summary>
        public void SetQuestReward(MissionCategory _category, MissionQuestType _type, RewardEntry _reward)
        {
            rewards[EnumHelper.MissionCategoryIdx(_category)].rewards[EnumHelper.MissionQuestTypeIdx(_type)] = _reward;
        }

        /// <summary>
        /// On first use builds one new MissionQuestRewardList per category, each with four empty
        /// reward slots, before storing the reward.
        /// </summary>
        public void OverwriteQuestReward(MissionCategory _category, MissionQuestType _type, RewardEntry _reward)
        {
            if (rewardsOverwrite.Length <= 0)
            {
                rewardsOverwrite = new MissionQuestRewardList[rewards.Length];
                for(int i=0;i<rewardsOverwrite.Length;i++)
                {
                    rewardsOverwrite[i] = new MissionQuestRewardList();
                }
            }
            rewardsOverwrite[EnumHelper.MissionCategoryIdx(_category)].rewards[EnumHelper.MissionQuestTypeIdx(_type)] = _reward;
        }

        public void ResetQuestRewardOverwrites()
        {
            rewardsOverwrite = new MissionQuestRewardList[0];
        }

        /// <summary>
        /// Same rule as GetCollectableStars: after any points overwrite, categories not overwritten
        /// return 0.
        /// </summary>
        public int GetAlternativePoints(MissionCategory _category)
        {
            if (pointRewardOverwrites.Length > 0)
            {
                return pointRewardOverwrites[EnumHelper.MissionCategoryIdx(_category)];
            }
            else
            {
                return pointRewards[EnumHelper.MissionCategoryIdx(_category)];
            }
        }

        public void SetAlternativePoints(MissionCategory _category, int _val)
        {
            pointRewards[EnumHelper.MissionCategoryIdx(_category)] = _val;
        }


        /// <summary>
        /// Creates the overwrite array on first use, zero-filled, with the length of pointRewards.
        /// </summary>
        public void OverwriteAlternativePoints(MissionCategory _category, int _val)
        {
            if (pointRewardOverwrites.Length <= 0)
            {
                pointRewardOverwrites = new int[pointRewards.Length];
            }
            pointRewardOverwrites[EnumHelper.MissionCategoryIdx(_category)] = _val;
        }

        public void ResetPointRewardOverwrites()
        {
            pointRewardOverwrites = new int[0];
        }


        /// <summary>
        /// Builds a new Points reward on each call, using GetAlternativePoints, so active
        /// overwrites apply.
        /// </summary>
        public RewardEntry GetAlternativeReward(MissionCategory _category)
        {
            return new RewardEntry()
            {
                Type = RewardType.Points,
                Amount = GetAlternativePoints(_category)
            };
        }


        /// <summary>
        /// Clears all four overwrite tables so that every getter returns asset values again.
        /// </summary>
        public void ResetOverwrites()
        {
            ResetCollectableStarOverwrites();
            ResetBossStarsOverwrite();
            ResetQuestRewardOverwrites();
            ResetPointRewardOverwrites();
        }
    }
}
