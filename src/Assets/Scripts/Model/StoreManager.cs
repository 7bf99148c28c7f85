using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using aldetor.server;
using aldetor.server.command;
using aldetor.server.response;
using aldetor.ui;

namespace aldetor
{
	public class StoreManager : IStoreListener
	{
		private static StoreManager instance;
		private List<Product> pendingTransactiosn = new List<Product>();
		// available shop entry configs
		private ShopEntryConfig[] shopEntries;
		private IStoreController storeController;
		private IExtensionProvider storeExtensions;

		public event Action<PurchaseFailureReason> PurchaseFailed;

		public event Action<ShopEntryConfig> PurchaseSucceeded;

		private StoreManager()
		{
			this.shopEntries = Resources.LoadAll<ShopEntryConfig>("Config");

			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

			for(int i=0; i<this.shopEntries.Length; i++) {
				if(this.shopEntries[i].EnabledInGame) {
					var entry = this.shopEntries[i];
					var type = ProductType.NonConsumable;
					if(entry.IsConsumable)
						type = ProductType.Consumable;

					var ids = new IDs();
					ids.Add(entry.GoogleShopId, GooglePlay.Name);
					ids.Add(entry.AppleShopId, AppleAppStore.Name);

					builder.AddProduct(entry.ShopId, type, ids);
				}
			}
			
			ServerQueue.Instance.AddHandler<ShopReplyResponse>(onShopReply);

			UnityPurchasing.Initialize(this, builder);
		}

		public static StoreManager Instance {
			get {
				if(StoreManager.instance == null) {
					StoreManager.instance = new StoreManager();
				}
				return StoreManager.instance;
			}
		}

		private void onShopReply(IServerResponse _serverResponse)
		{
			var response = _serverResponse as ShopReplyResponse;
			if(response.UnknownState) {
				if(this.PurchaseFailed != null)
					this.PurchaseFailed(PurchaseFailureReason.PurchasingUnavailable);
			} else if(response.Invalid) {
				for(int i=this.pendingTransactiosn.Count-1; i>=0; i--) {
					var product = this.pendingTransactiosn[i];
					if(product.transactionID == response.transactionId) {
						this.pendingTransactiosn.RemoveAt(i);
						this.storeController.ConfirmPendingPurchase(product);
					}
				}
				if(this.PurchaseFailed != null)
					this.PurchaseFailed(PurchaseFailureReason.SignatureInvalid);
			} else if(response.SucceededState) {
				for(int i=this.pendingTransactiosn.Count-1; i>=0; i--) {
					var product = this.pendingTransactiosn[i];
					if(product.transactionID == response.transactionId) {
						FacebookHelper.Instance.trackPurchase(product.metadata.isoCurrencyCode, (float)product.metadata.localizedPrice, product.definition.id);
						this.pendingTransactiosn.RemoveAt(i);
						this.storeController.ConfirmPendingPurchase(product);
						
						if(this.PurchaseSucceeded != null) {
							var shopEntry = this.GetById(product.definition.id);
							this.PurchaseSucceeded(shopEntry);
						}
					}
				}
			}
		}
		
		public void OnInitialized(IStoreController _controller, IExtensionProvider _extensions)
		{
			this.storeController = _controller;
			this.storeExtensions = _extensions;
		}

		public void CheckPending()
		{
			for(int i=0; i<this.pendingTransactiosn.Count; i++) {
				this.validateProduct(this.pendingTransactiosn[i]);
			}
		}
		
		public void OnInitializeFailed(InitializationFailureReason error)
		{

		}

		private void validateProduct(Product product)
		{
			#if UNITY_EDITOR
			bool forceUnity = true;
			#else
			bool forceUnity = false;
			#endif

			IServerCommand command = null;
			if(forceUnity) {
				var comm = new ValidateUnityEditorPurchaseCommand(LocalDataManager.Instance.GetUserId());
				comm.SetPurchasedProduct(product);
				command = comm;
			} else if(Application.platform == RuntimePlatform.Android) {
				var comm = new ValidateGooglePurchaseCommand(LocalDataManager.Instance.GetUserId());
				comm.SetPurchasedProduct(product);
				command = comm;
			} else if(Application.platform == RuntimePlatform.IPhonePlayer) {
				var comm = new ValidateApplePurchaseCommand(LocalDataManager.Instance.GetUserId());
				comm.SetPurchasedProduct(product);
				command = comm;
			}

			if(command != null) {
				ScreenController.Instance.ShowLoadingScreen();
				ServerQueue.Instance.QueueCommand (command, ()=>{
					ScreenController.Instance.HideLoadingScreen();
				});
			}
		}
		
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			GameContext.Instance.RestoreSuspendBehaviour();

			Debug.Log("Purchase successfull: ");
			Debug.Log("Platform is: " + Application.platform.ToString());
			Debug.Log("has receipt: " + e.purchasedProduct.hasReceipt);
			Debug.Log("product is " + e.purchasedProduct.definition.id);

			var product = e.purchasedProduct;
			if(!this.pendingTransactiosn.Contains(product)) {
				this.pendingTransactiosn.Add(product);
			}

			this.validateProduct(product);

			return PurchaseProcessingResult.Pending;
		}
		
		public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
		{
			GameContext.Instance.RestoreSuspendBehaviour();
			if(PurchaseFailed != null) {
				PurchaseFailed(p);
			}
		}
		
		public ShopEntryConfig GetById(string _shopId)
		{
			for(int i = 0; i < this.shopEntries.Length; i++) {
				if(this.shopEntries[i].ShopId == _shopId) {
					return this.shopEntries[i];
				}
			}
			return null;
		}

		public List<GameObject> GetAvailableShopEntries ()
		{
			var result = new List<GameObject>();

			if(storeController.products != null && storeController.products.all != null) {
				foreach(var product in storeController.products.all) {
					var config = GetById(product.definition.id);
					if(config != null) {
						var obj = UnityEngine.Object.Instantiate(config.ShopUI.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
						var entry = obj.GetComponent<IShopEntry>();
						entry.SetProductId (product.definition.id);
						entry.SetLocalizedPrice (product.metadata.localizedPriceString);

						result.Add(obj);
					}
				}
			}

			return result;
		}
		
		public void BuyProduct(string _id)
		{
			Debug.Log("Starting purchase... " + _id);

			var product = storeController.products.WithID(_id);
			if(product == null)
				return;
			
			GameContext.Instance.IgnoreSuspends();
			storeController.InitiatePurchase(product);
		}
	}
}
