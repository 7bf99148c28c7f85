/*
 * Maps reward entries to icon prefabs and creates icon instances labelled with a count.
 * Non-ability rewards use the RewardConfig assets loaded from the Resources folder Config when
 * Instance is first read. Ability rewards use the ability's own menu image.
 */
using aldetor.ui;
using UnityEngine;

namespace aldetor
{
    public class RewardManager
    {
        private static RewardManager instance;
        private RewardConfig[] rewardConfigs;

        private RewardManager()
        {
            rewardConfigs = Resources.LoadAll<RewardConfig>("Config");
        }

        public static RewardManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RewardManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// The first config with a matching type wins; returns null when none matches.
        /// </summary>
        private IconWithCount GetIconPrefab(RewardType _type)
        {
            for (int i = 0; i < rewardConfigs.Length; i++)
            {
                if (rewardConfigs[i].rewardType == _type)
                {
                    return rewardConfigs[i].Icon;
                }
            }
            return null;
        }

        public IconWithCount GetIconPrefab(RewardEntry _entry)
        {
            if (_entry.Type == RewardType.ABILITY)
            {
                return _entry.Ability.MenuImage;
            }
            return GetIconPrefab(_entry.Type);
        }

        /// <summary>
        /// The clone is placed at the origin with no parent, so callers must position it. Returns
        /// null when no prefab is found.
        /// </summary>
        public IconWithCount InstantiateRewardIcon(RewardEntry _entry)
        {
            IconWithCount prefab = GetIconPrefab(_entry);
            if (prefab)
            {
                GameObject icon = (GameObject)GameObject.Instantiate(prefab.gameObject, Vector3.zero, Quaternion.identity);
                IconWithCount iconWithCount = icon.GetComponent<IconWithCount>();
                iconWithCount.SetCount(_entry.Amount);

                return iconWithCount;
            }
            return null;
        }
    }
}
