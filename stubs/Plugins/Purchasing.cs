// Stand-in for Unity IAP (UnityEngine.Purchasing): initialises with the products it is given; a purchase answers unpaid (UserCancelled) unless a test sets UnityPurchasing.TestPaysPurchases.
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
	public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable = 0, NonConsumable = 1 }
	public enum InitializationFailureReason { }
	public enum PurchaseProcessingResult { Pending = 1 }
	public enum PurchaseFailureReason { PurchasingUnavailable = 0, SignatureInvalid = 3, UserCancelled = 4 }

	public static class GooglePlay { public const string Name = "GooglePlay"; }
	public static class AppleAppStore { public const string Name = "AppleAppStore"; }

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	public class IDs
	{
		internal readonly Dictionary<string, string> byStore = new Dictionary<string, string>();
		public void Add(string id, params string[] stores) { foreach (var s in stores) byStore[s] = id; }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<Product> products = new List<Product>();
		public static ConfigurationBuilder Instance(IPurchasingModule first) => new ConfigurationBuilder();

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			// The product type argument is dropped here, while Unity IAP keeps it in the product's
			// definition. The Google Play store id is always taken, falling back to the product
			// id, whereas Unity IAP picks the id for the store it runs against.
			products.Add(new Product(new ProductDefinition(id, storeIDs.byStore.GetValueOrDefault(GooglePlay.Name, id))));
			return this;
		}
	}

	public class ProductDefinition
	{
		internal ProductDefinition(string id, string storeId) { this.id = id; storeSpecificId = storeId; }
		public string id { get; }
		internal string storeSpecificId;
	}

	/// <summary>What the store would report for a product; the same plain price for every product.</summary>
	public class ProductMetadata
	{
		public decimal localizedPrice => 0.99m;
		public string isoCurrencyCode => "USD";
		public string localizedPriceString => "$" + localizedPrice.ToString(CultureInfo.InvariantCulture);
	}

	public class Product
	{
		internal Product(ProductDefinition definition) { this.definition = definition; }
		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; } = new ProductMetadata();
		public string transactionID { get; internal set; }
		public string receipt { get; internal set; }
		public bool hasReceipt => !string.IsNullOrEmpty(receipt);
	}

	public class ProductCollection
	{
		internal ProductCollection(Product[] all) { this.all = all; }
		public Product[] all { get; }
		/// <summary>
		/// Matches only the product id given to AddProduct, never a store-specific id.
		/// </summary>
		public Product WithID(string id) => Array.Find(all, p => p.definition.id == id);
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
		public Product purchasedProduct { get; }
	}

	public interface IExtensionProvider { }

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void ConfirmPendingPurchase(Product product);
	}

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public static class UnityPurchasing
	{
		/// <summary>Test-only switch: when true a purchase is paid and goes to ProcessPurchase with a signed Google Play receipt. Off by default; no non-test code sets it.</summary>
		public static bool TestPaysPurchases;

		/// <summary>Initialises at once: calls listener.OnInitialized with the builder's products.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new Store { listener = listener, products = new ProductCollection(builder.products.ToArray()) };
			listener.OnInitialized(store, store);
		}

		class Store : IStoreController, IExtensionProvider
		{
			public IStoreListener listener;
			public ProductCollection products { get; set; }

			public void InitiatePurchase(Product product)
			{
				if (!TestPaysPurchases)
				{
					listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
					return;
				}
				var id = "GPA." + Guid.NewGuid().ToString("N");
				var purchase = JsonConvert.SerializeObject(new { orderId = id, productId = product.definition.storeSpecificId, purchaseToken = id });
				product.transactionID = id;
				product.receipt = JsonConvert.SerializeObject(new { Store = GooglePlay.Name, TransactionID = id,
					Payload = JsonConvert.SerializeObject(new { json = purchase, signature = Signature(purchase) }) });
				// The listener's answer is ignored here; in Unity IAP a Pending answer keeps the
				// purchase open until it is confirmed.
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			}

			/// <summary>
			/// Does nothing here; in Unity IAP it finishes a purchase that was left Pending.
			/// </summary>
			public void ConfirmPendingPurchase(Product product) { }

			/// <summary>The store's signature of a purchase: here the base64 SHA-256 of its JSON, which the game server stand-in checks.</summary>
			static string Signature(string json) => Convert.ToBase64String(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(json)));
		}
	}
}
