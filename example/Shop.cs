// The shop: ShopScreen with its ad entry, one entry prefab per ShopEntryConfig (the credit doubler's with CreditDoublerShopEntry),
// GenericErrorOverlay and the PurchasedOverlay.
using UnityEngine;
using UnityEngine.UI;
using aldetor;
using aldetor.ui;
using aldetor.ui.shop;

namespace Example
{
	/// <summary>
	/// Builds the shop prefabs under Scenes.prefabs and wires one entry per ShopEntryConfig.
	/// </summary>
	public static class Shop
	{
		/// <summary>
		/// Null until Build runs.
		/// </summary>
		internal static ShopScreen Screen;

		public static void Build()
		{
			var p = Scenes.prefabs;
			// A single PurchasedOverlay is shared by every shop entry.
			var purchased = Scenes.Simple("PurchasedOverlay", "PurchasedOKButton");
			Scenes.Go<Text>("Text", purchased.transform).text = "Thank you for your purchase!";

			foreach (var config in Configs.ShopEntries)
			{
				var entry = Scenes.Go<ShopScreenEntry>(config.ShopId + "Entry", p);
				Scenes.Go<Text>("Product", entry.transform).text = config.ShopId;
				entry.Price = Scenes.Go<Text>(config.ShopId + "Price", entry.transform);
				entry.BuyButton = Scenes.Go<Button>("Buy_" + config.ShopId, entry.transform);
				// The choice depends on IsConsumable, not on ShopId, so every non-consumable entry
				// gets a CreditDoublerShopEntry.
				if (!config.IsConsumable)
				{
					var doubler = entry.gameObject.AddComponent<CreditDoublerShopEntry>();
					// The doubler shares the entry's own BuyButton instead of creating a second
					// button.
					doubler.button = entry.BuyButton;
					doubler.AlreadyBuyedLabel = Scenes.Go<Text>(config.ShopId + "Owned", entry.transform);
					doubler.AlreadyBuyedLabel.text = "already bought";
				}
				config.ShopUI = entry;
				config.PurchasedOverlay = purchased;
			}

			var ad = Scenes.Go<AdShopEntry>("AdShopEntry", p);
			ad.WatchButton = Scenes.Go<Button>("WatchAdForCredits", ad.transform);
			// TimerTransform holds a GameObject, so the timer text is parented to that object's
			// transform.
			ad.TimerTransform = Scenes.Go("AdTimer", ad.transform);
			ad.TimerText = Scenes.Go<Text>("AdTimerText", ad.TimerTransform.transform);

			var error = Scenes.Go<GenericErrorOverlay>("GenericErrorOverlay", p);
			error.Header = Scenes.Go<Text>("Header", error.transform);
			error.Text = Scenes.Go<Text>("Text", error.transform);
			error.OKButton = Scenes.Go<Button>("ErrorOKButton", error.transform);

			Screen = Scenes.Go<ShopScreen>("ShopScreen", p);
			Screen.ContentTransform = Scenes.Go("Content", Screen.transform).transform;
			Screen.AdEntry = ad;
			Screen.GenericErrorOverlay = error;
			// The value is read at Build time, so Hangar.CurrencyReward must already be set, or
			// the screen keeps whatever it held then.
			Screen.RewardOverlay = Hangar.CurrencyReward;
		}
	}
}
