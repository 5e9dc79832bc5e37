// Stand-in for UnityEngine.Purchasing (Unity IAP), not the real thing: a store in memory that acts as Google Play.
// UnityPurchasing.Initialize hands the products the game configured to the listener's OnInitialized; a purchase
// is answered unpaid (OnPurchaseFailed, PaymentDeclined) unless a test has set StandInStore.Paid, in which case
// it gets a Google-Play-shaped receipt and goes to ProcessPurchase. Nothing is charged or sent anywhere.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }

	public enum InitializationFailureReason { NoProductsAvailable }

	public enum PurchaseFailureReason { PaymentDeclined, UserCancelled, DuplicateTransaction }

	public enum PurchaseProcessingResult { Complete, Pending }

	public static class GooglePlay
	{
		public const string Name = "GooglePlay";
	}

	/// <summary>The store-specific ids of one product: { id, storeName } pairs.</summary>
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> idByStore = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (string store in stores) idByStore[store] = id;
		}

		internal string IdFor(string store)
		{
			string id;
			return idByStore.TryGetValue(store, out id) ? id : null;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return idByStore.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class StandardPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
		public static StandardPurchasingModule Instance() { return instance; }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		ConfigurationBuilder() { }

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

		/// <summary>Adds a product (a later one with the same id replaces it); its Google Play id is the store id.</summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			string storeId = storeIDs != null ? storeIDs.IdFor(GooglePlay.Name) : null;
			products.RemoveAll(p => p.id == id);
			products.Add(new ProductDefinition(id, string.IsNullOrEmpty(storeId) ? id : storeId, type));
			return this;
		}
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }

		internal ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
			this.type = type;
		}
	}

	public class ProductMetadata
	{
		public string localizedTitle { get; private set; }
		public decimal localizedPrice { get; private set; }
		public string isoCurrencyCode { get; private set; }
		public string localizedPriceString { get; private set; }

		internal ProductMetadata(string title, decimal price, string currency, string priceString)
		{
			localizedTitle = title;
			localizedPrice = price;
			isoCurrencyCode = currency;
			localizedPriceString = priceString;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get { return true; } }
		public string receipt { get; internal set; }
		public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
		public string transactionID { get; internal set; }

		internal Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
		}

		public override string ToString() { return definition.id; }
	}

	public class ProductCollection
	{
		readonly Product[] products;

		internal ProductCollection(Product[] products) { this.products = products; }

		public Product[] all { get { return products; } }

		/// <summary>The product with this id, else the one with this store id, else null.</summary>
		public Product WithID(string id)
		{
			return products.FirstOrDefault(p => p.definition.id == id)
				?? products.FirstOrDefault(p => p.definition.storeSpecificId == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product product) { purchasedProduct = product; }

		public override string ToString() { return "purchase of " + purchasedProduct.definition.id; }
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void ConfirmPendingPurchase(Product product);
	}

	public interface IStoreExtension { }

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public static class UnityPurchasing
	{
		/// <summary>
		/// Answers at once: OnInitialized with the configured products (those the store account owns or has not
		/// finished come with their receipt), or OnInitializeFailed(NoProductsAvailable) when none was configured.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (builder.products.Count == 0)
			{
				Debug.Log("Stand-in store: no products configured");
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			var store = new StandInStore.Controller(listener, builder.products);
			listener.OnInitialized(store, store);
		}

		public static void ClearTransactionLog() { StandInStore.ClearLog(); }
	}
}
