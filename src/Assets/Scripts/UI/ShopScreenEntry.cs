/*
 * A shop list entry that passes its buy button click on through BuyButtonClicked and shows the
 * localized price it is given; SetBuyState has no effect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace aldetor.ui {
	public class ShopScreenEntry : IShopEntry {

		public Button BuyButton;
		public Text Price;

		public override event Action BuyButtonClicked;

		void Start() {
			BuyButton.onClick.AddListener(onBuyButtonClicked);
		}

		private void onBuyButtonClicked() {
			if (BuyButtonClicked != null) {
				BuyButtonClicked();
			}
		}

		public override void SetLocalizedPrice(string _text) {
			Price.text = _text;
		}

		public override void SetBuyState(bool _buyed) {
		}
	}
}
