/*
 * Builds the shop: an ad entry with a cooldown timer, followed by the purchasable entries
 * StoreManager supplies, each passing its buy click to StoreManager.BuyProduct. Init subscribes to
 * store purchase events and ad schedule updates. OnDestroy removes those subscriptions along with
 * the reward handler. Watching an ad shows it through Unity Ads and reports the result with a
 * HangarAdViewedCommand, and the server's RewardResponse then opens the reward overlay. A
 * successful purchase closes the shop and runs the optional Config.SuccessCallback, delayed until
 * the purchased overlay's button is clicked when the product has such an overlay.
 */
using System;
using aldetor.server;
using aldetor.server.command;
using aldetor.server.response;
using aldetor.ui.shop;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.Advertisements;


namespace aldetor.ui {
	public class ShopScreen : IScreen {

		public Transform ContentTransform;
		public AdShopEntry AdEntry;

		[Header("Overlays")]
		public IScreen GenericErrorOverlay;
		public IScreen RewardOverlay;

		private Config config;

		private AdShopEntry adEntry;

		public override void Init(object _data) {
			// Config is optional; a missing or differently typed argument leaves it null, and
			// success callbacks are then skipped.
			config = _data as Config;

			var storeInstance = StoreManager.Instance;
			storeInstance.PurchaseFailed += onPurchaseFailed;
			storeInstance.PurchaseSucceeded += onPurchaseSucceeded;

			var availableEntries = storeInstance.GetAvailableShopEntries();

			var adGo = (GameObject) Instantiate(AdEntry.gameObject, Vector3.zero, Quaternion.identity);
			adGo.transform.SetParent(ContentTransform, false);
			adEntry = adGo.GetComponent<AdShopEntry>();
			adEntry.SetCompletionTime(AdvertismentsManager.Instance.getNextHangarAd());
			adEntry.WatchButtonClicked += onWatchButton;

			AdvertismentsManager.Instance.AdvertismentsUpdated += onAdvertismentsUpdated;

			for (int i = 0; i < availableEntries.Count; i++) {
				// Existing entry objects are moved into the list rather than instantiated here.
				availableEntries[i].transform.SetParent(ContentTransform, false);

				var entryInstance = availableEntries[i].GetComponent<IShopEntry>();
				// entryInstance is declared inside the loop, so each lambda buys its own product.
				entryInstance.BuyButtonClicked += () => { BuyProduct(entryInstance.ProductId); };
			}

			// Called after the purchase handlers are attached, so any result it triggers reaches
			// this screen.
			storeInstance.CheckPending();
		}

		private void onWatchButton() {

			// Removing before adding keeps the reward handler registered at most once when the
			// button is pressed repeatedly.
			ServerQueue.Instance.RemoveHandler<RewardResponse>(onRewardReceived);
			ServerQueue.Instance.AddHandler<RewardResponse>(onRewardReceived);


			if (Advertisement.IsReady("hangar")) {
				var options = new ShowOptions();
				// The ad network's gamer id is the local user id with an hf- prefix.
				options.gamerSid = "hf-" + LocalDataManager.Instance.GetUserId();
				options.resultCallback = ResultCallback;

				ScreenController.Instance.ShowLoadingScreen();
				// Suspend handling is ignored while the ad plays and restored in ResultCallback,
				// whatever the outcome.
				GameContext.Instance.IgnoreSuspends();

				Advertisement.Show("hangar", options);
			} else {
				HangarAdViewedCommand command = new HangarAdViewedCommand();
				// When no ad is ready the command still goes out, marked as having no ad, and the
				// reward handler added above stays registered for its reply.
				command.SetNoAdAvailable();
				ServerQueue.Instance.QueueCommand(command, () => {
					ScreenController.Instance.HideLoadingScreen();
				});
			}
		}

		private void ResultCallback(ShowResult _showResult) {
			GameContext.Instance.RestoreSuspendBehaviour();


			HangarAdViewedCommand command = new HangarAdViewedCommand();
			// Every outcome is reported, including skipped or failed ones; the loading screen
			// shown before Advertisement.Show closes when the command completes.
			command.SetViewed(_showResult);
			ServerQueue.Instance.QueueCommand(command, () => {
				ScreenController.Instance.HideLoadingScreen();
			});
		}

		private void onAdvertismentsUpdated() {
			if (adEntry != null) {
				adEntry.SetCompletionTime(AdvertismentsManager.Instance.getNextHangarAd());
			}
		}

		private void onRewardReceived(IServerResponse _serverResponse) {
			ServerQueue.Instance.RemoveHandler<RewardResponse>(onRewardReceived);

			var rewardResponse = _serverResponse as RewardResponse;
			if (rewardResponse != null) {
				CurrencyRewardOverlay.Config config = new CurrencyRewardOverlay.Config();
				config.amout = rewardResponse.amount;

				ScreenController.Instance.PushOverlay(RewardOverlay, config);
			}
		}

		void OnDestroy() {
			var storeInstance = StoreManager.Instance;
			storeInstance.PurchaseFailed -= onPurchaseFailed;
			storeInstance.PurchaseSucceeded -= onPurchaseSucceeded;

			AdvertismentsManager.Instance.AdvertismentsUpdated -= onAdvertismentsUpdated;
			ServerQueue.Instance.RemoveHandler<RewardResponse>(onRewardReceived);
		}

		private void onPurchaseSucceeded(ShopEntryConfig _config) {
			ScreenController.Instance.HideLoadingScreen();
			ScreenController.Instance.PopScreen();

			if (_config.PurchasedOverlay != null) {
				SimpleOverlay.Config config = new SimpleOverlay.Config();
				config.AutoClose = true;
				config.ButtonClickedCallback = () => {
					if (this.config!=null && this.config.SuccessCallback != null) {
						this.config.SuccessCallback();
					}
				};

				ScreenController.Instance.PushOverlay(_config.PurchasedOverlay, config);
			}
			else if (this.config != null && this.config.SuccessCallback != null) {
				this.config.SuccessCallback();
			}
		}

		private void onPurchaseFailed(PurchaseFailureReason _reason) {
			ScreenController.Instance.HideLoadingScreen();

			GenericErrorOverlay.Configuration config = new GenericErrorOverlay.Configuration {
				Header = "Purchase Failed!",
				text = _reason.ToString(),
				autoClose = true
			};
			ScreenController.Instance.PushOverlay(GenericErrorOverlay, config);
		}

		public void BuyProduct(string _id) {
			StoreManager.Instance.BuyProduct(_id);
		}

		public override void Show() {
		}

		public override void FadeIn(Action _callback) {
			_callback();
		}

		public override void FadeOut(Action _callback) {
			_callback();
		}

		public override SerializableData Serialize() {
			return new SerializableData();
		}

		public override void Deserialize(SerializableData _data) {
		}

		public class Config {
			public Action SuccessCallback;
		}
	}



}
