/*
 * Shop product asset: an internal shop id, Google and Apple store ids, an in-game visibility flag,
 * UI and purchase overlay references, whether the purchase is consumable, and the rewards it
 * grants.
 */
using System.Collections.Generic;
using UnityEngine;

namespace aldetor
{
    [CreateAssetMenu(menuName = "AldeTor/ShopEntry")]
    public class ShopEntryConfig : ScriptableObject
    {
        public string ShopId;
        public string GoogleShopId;
        public string AppleShopId;
        public bool EnabledInGame;

        public aldetor.ui.IShopEntry ShopUI;
        public IScreen PurchasedOverlay;

        public bool IsConsumable;

        public List<RewardEntry> Rewards;
    }
}
