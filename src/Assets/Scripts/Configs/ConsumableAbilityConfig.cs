/*
 * Consumable ability asset with UI prefabs, texts and three numbers (item cost, unlock cost,
 * unlock wait) that can each be replaced at runtime. Each override sits in a non-serialized field
 * that starts at -1, and its getter returns the override only while it is 0 or more, otherwise the
 * serialized value.
 */
using UnityEngine;
using aldetor.ui;

namespace aldetor
{
    [CreateAssetMenu(menuName = "AldeTor/ConsumableAbility")]
    public class ConsumableAbilityConfig : ScriptableObject
    {
        [UniqueConfigIdentifier]
        public string id;


        public ConsumableAbilityType Type;

        public CountableAbilityButton Button;

        public ConsumableAbilityMenuButton MenuButton;

        public IconWithCount MenuImage;

        public ConsumableAbility Ability;

        public string Name;

        [TextArea()]
        public string Description;

        public string UpgradeDescription;

        public int ItemCost;

        public int UnlockCost;

        public int UnlockWait;

        /// <summary>
        /// Not serialized, so an override is never written into the asset and only lives in memory.
        /// </summary>
        [System.NonSerialized]
        private int ItemCostOverride = -1;

        [System.NonSerialized]
        private int UnlockeCostOverride = -1;

        [System.NonSerialized]
        private int UnlockWaitOverride = -1;

        public int GetItemCost()
        {
            // Zero counts as a real override (a free item); a negative value falls back to
            // ItemCost, so OverrideItemCost(-1) undoes an override.
            if(ItemCostOverride >= 0)
            {
                return ItemCostOverride;
            }
            return ItemCost;
        }

        /// <summary>
        /// Passing any negative value clears the override instead of setting it.
        /// </summary>
        public void OverrideItemCost(int _val)
        {
            ItemCostOverride = _val;
        }

        /// <summary>
        /// Same rule as GetItemCost: override when it is 0 or more, otherwise UnlockCost.
        /// </summary>
        public int GetUnlockCost()
        {
            if(UnlockeCostOverride >= 0)
            {
                return UnlockeCostOverride;
            }
            return UnlockCost;
        }

        public void OverrideUnlockCost(int _val)
        {
            UnlockeCostOverride = _val;
        }

        /// <summary>
        /// Same rule as GetItemCost: override when it is 0 or more, otherwise UnlockWait.
        /// </summary>
        public int getUnlockWait()
        {
            if( UnlockWaitOverride >= 0)
            {
                return UnlockWaitOverride;
            }
            return UnlockWait;
        }

        public void OverrideUnlockWait(int _val)
        {
            UnlockWaitOverride = _val;
        }
    }
}
