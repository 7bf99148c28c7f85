/*
 * Weighted random table of rewards with optional per-reward draw limits. Draw first drops entries
 * whose reward id has already been drawn MaxDraw times according to the caller's tally, then
 * rescales the remaining chances to sum to 1 and picks the first entry whose running total exceeds
 * the random number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace aldetor
{
    [System.Serializable]
    public class DropTableEntry
    {
        /// <summary>
        /// Chance is a relative weight, not a probability; it is divided by the sum of the weights
        /// still eligible.
        /// </summary>
        public RewardEntry Reward;
        public float Chance;
        public int MaxDraw;
    }

    [System.Serializable]
    public class DropTable
    {
        public List<DropTableEntry> Entries = new List<DropTableEntry>();

        /// <summary>
        /// _rnd is expected in the range 0 to 1; _oldDraws maps reward ids to how often each was
        /// already drawn and is only read here. At least one entry must remain eligible after
        /// filtering.
        /// </summary>
        public RewardEntry Draw(float _rnd, Dictionary<string,int> _oldDraws)
        {
            List<DropTableEntry> remainingEntries = new List<DropTableEntry>();
            for (int i = 0; i < Entries.Count; i++)
            {
                DropTableEntry entry = Entries[i];
                // MaxDraw of 0 or less means no limit, so such an entry is always eligible.
                if (entry.MaxDraw > 0)
                {
                    if (!_oldDraws.ContainsKey(entry.Reward.GetRewardId()))
                    {
                        remainingEntries.Add(entry);
                    }
                    else if(_oldDraws[entry.Reward.GetRewardId()] < entry.MaxDraw)
                    {
                        remainingEntries.Add(entry);
                    }
                }
                else
                {
                    remainingEntries.Add(entry);
                }
            }
           
            
            float sum = 0;
            for (int i = 0; i < remainingEntries.Count; i++)
            {
                sum += remainingEntries[i].Chance;
            }


            // Example: weights 1 and 3 give a sum of 4 and running totals 0.25 and 1.0; rnd 0.3
            // skips the first entry and picks the second.
            float accum = 0;
            for (int i=0;i< remainingEntries.Count;i++)
            {
                accum += remainingEntries[i].Chance / sum;
                if (accum > _rnd)
                {
                    return remainingEntries[i].Reward;
                }
            }
            

            // Reached only when rounding keeps the total at or below _rnd (for example _rnd of
            // exactly 1), so the last eligible entry is returned.
            return remainingEntries[remainingEntries.Count - 1].Reward;
        }
    }
}
