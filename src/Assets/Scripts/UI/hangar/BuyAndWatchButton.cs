/*
 * Forwards clicks on the optional buy and watch buttons to two C# events that other code
 * subscribes to.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace aldetor.ui.hangar
{
	public class BuyAndWatchButton : MonoBehaviour {

		public event Action BuyButtonClicked;
		public event Action WatchButtonClicked;

		public UnityEngine.UI.Text Cost;
		public Button BuyButton;
		public Button WatchButton;
		
		void Start () {
			// A button left unassigned is skipped, and its event never fires.
			if (BuyButton)
				BuyButton.onClick.AddListener(onBuyButtonClicked);
			if (WatchButton)
				WatchButton.onClick.AddListener(onWatchButtonClicked);
		}

		void onWatchButtonClicked()
		{
			if (WatchButtonClicked != null)
				WatchButtonClicked();
		}

		void onBuyButtonClicked()
		{
			if (BuyButtonClicked != null)
				BuyButtonClicked();
		}
	}
}
