/*
 * Defines a purchasable chest and rolls its contents. Draw asks the DropTable for Count rewards
 * and keeps a running tally of how often each reward id has come up, so entries that reach their
 * MaxDraw are left out of later rolls within the same opening.
 */
using System.Collections.Generic;
using UnityEngine;

namespace aldetor
{
    /// <summary>
    /// Serializable entry of an ability with a weight and a per-opening draw limit.
    /// </summary>
    [System.Serializable]
    public class ChestConfigEntry
    {
        public AbilityConfig Ability;
        public float Chance;
        public int maxDraw;
    }

    [CreateAssetMenu(menuName = "AldeTor/Chest")]
    public class ChestConfig : ScriptableObject
    {
        public string Name;
        [UniqueConfigIdentifier]
        public string id;

        public int order;
        public Sprite Image;
        public string Description;
        public int Price;

        public int Count;

        public DropTable Rewards;

        /// <summary>
        /// Returns one RewardEntry per roll in the order drawn, so a Count of 0 or less gives an
        /// empty list.
        /// </summary>
        public List<RewardEntry> Draw()
        {
            // Tally keyed by RewardEntry.GetRewardId(), shared by every roll of this call so that
            // limits apply per opening and not across openings.
            Dictionary<string, int> dict = new Dictionary<string, int>();

            List<RewardEntry> entries = new List<RewardEntry>();

            for (int i = 0; i < Count; i++)
            {
                float rnd = Random.value;
                RewardEntry entry = Rewards.Draw(rnd, dict);

                if (!dict.ContainsKey(entry.GetRewardId()))
                {
                    dict.Add(entry.GetRewardId(), 0);
                }
               
                // The tally is updated after each roll, so the next roll already sees this draw
                // (with MaxDraw 1, a reward can appear at most once per chest).
                dict[entry.GetRewardId()] += 1;
                entries.Add(entry);
            }
            return entries;
        }
    }

}
