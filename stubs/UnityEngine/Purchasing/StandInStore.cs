// Stand-in for the app store behind UnityEngine.Purchasing (Unity IAP), not the real thing and not part of Unity's
// API: the store account in memory that the stand-in's controller answers from, plus the switches that only test
// code sets. It lists each product the game configures with its store id as the title and a placeholder price of
// 0.99 USD. Purchases are unpaid unless Paid is set; a paid purchase gets a receipt in the shape Unity gives for
// Google Play (Store, TransactionID, Payload holding the purchase json and a signature), where the signature is
// only a hash of the json, not Google's.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing
{
	public static class StandInStore
	{
		/// <summary>Only test code sets this: when true a purchase is paid and goes to ProcessPurchase.</summary>
		public static bool Paid;

		// Receipts of non-consumables the account owns, by product id.
		static readonly Dictionary<string, string> owned = new Dictionary<string, string>();
		// Receipts of paid purchases the game has not finished yet (ProcessPurchase answered Pending), by product id.
		static readonly Dictionary<string, string> pending = new Dictionary<string, string>();
		static int transactions;

		/// <summary>Forgets the purchases this device recorded, owned and unfinished.</summary>
		internal static void ClearLog()
		{
			owned.Clear();
			pending.Clear();
		}

		// The store lists every product the game configures under its store id, at one placeholder price.
		const decimal ListedPrice = 0.99m;
		const string ListedCurrency = "USD";

		static ProductMetadata MetadataFor(ProductDefinition definition)
		{
			string priceString = ListedPrice.ToString("0.00", CultureInfo.InvariantCulture) + " " + ListedCurrency;
			return new ProductMetadata(definition.storeSpecificId, ListedPrice, ListedCurrency, priceString);
		}

		static string ReceiptFor(Product product, string transactionId)
		{
			var purchase = new JObject
			{
				{ "orderId", transactionId },
				{ "productId", product.definition.storeSpecificId },
				{ "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
				{ "purchaseState", 0 },
				{ "purchaseToken", transactionId }
			};
			string json = purchase.ToString(Formatting.None);
			string signature = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(json)));
			var payload = new JObject { { "json", json }, { "signature", signature } };
			var receipt = new JObject
			{
				{ "Store", GooglePlay.Name },
				{ "TransactionID", transactionId },
				{ "Payload", payload.ToString(Formatting.None) }
			};
			return receipt.ToString(Formatting.None);
		}

		static string TransactionIdOf(string receipt)
		{
			return (string)JObject.Parse(receipt)["TransactionID"];
		}

		internal sealed class Controller : IStoreController, IExtensionProvider, IAppleExtensions
		{
			readonly IStoreListener listener;
			readonly ProductCollection collection;

			internal Controller(IStoreListener listener, List<ProductDefinition> definitions)
			{
				this.listener = listener;
				var products = new List<Product>();
				foreach (ProductDefinition definition in definitions)
				{
					var product = new Product(definition, MetadataFor(definition));
					string receipt;
					if (pending.TryGetValue(definition.id, out receipt) || owned.TryGetValue(definition.id, out receipt))
					{
						product.receipt = receipt;
						product.transactionID = TransactionIdOf(receipt);
					}
					products.Add(product);
				}
				collection = new ProductCollection(products.ToArray());
			}

			public ProductCollection products { get { return collection; } }

			/// <summary>
			/// Unpaid: OnPurchaseFailed(PaymentDeclined). Paid: a product already owned or still unfinished answers
			/// DuplicateTransaction; otherwise the product gets a new receipt and goes to ProcessPurchase, and the
			/// purchase is finished when that answers Complete.
			/// </summary>
			// The store's answer comes back on a later frame, as the device's store dialog answers after the call.
			public void InitiatePurchase(Product product)
			{
				StandInHost.NextFrame(() => Answer(product));
			}

			void Answer(Product product)
			{
				string id = product.definition.id;
				if (!Paid)
				{
					Debug.Log("Stand-in store: purchase of " + id + " not paid");
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				if (owned.ContainsKey(id) || pending.ContainsKey(id))
				{
					Debug.Log("Stand-in store: " + id + " is already owned or unfinished");
					listener.OnPurchaseFailed(product, PurchaseFailureReason.DuplicateTransaction);
					return;
				}
				transactions++;
				string transactionId = "GPA.STANDIN-" + transactions.ToString("D4", CultureInfo.InvariantCulture);
				product.receipt = ReceiptFor(product, transactionId);
				product.transactionID = transactionId;
				pending[id] = product.receipt;
				Debug.Log("Stand-in store: purchase of " + id + " paid, transaction " + transactionId);
				if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
					Finish(product);
			}

			/// <summary>Finishes a purchase that ProcessPurchase left pending; other products are left as they are.</summary>
			public void ConfirmPendingPurchase(Product product)
			{
				if (pending.ContainsKey(product.definition.id)) Finish(product);
			}

			// A finished non-consumable stays owned with its receipt; a finished consumable is used up.
			static void Finish(Product product)
			{
				string id = product.definition.id;
				string receipt;
				if (!pending.TryGetValue(id, out receipt)) return;
				pending.Remove(id);
				if (product.definition.type == ProductType.NonConsumable)
				{
					owned[id] = receipt;
				}
				else
				{
					product.receipt = null;
					product.transactionID = null;
				}
			}

			public T GetExtension<T>() where T : IStoreExtension
			{
				return this is T extension ? extension : default(T);
			}

			/// <summary>Hands every owned non-consumable of this catalogue to ProcessPurchase again, then answers true.</summary>
			public void RestoreTransactions(Action<bool> callback)
			{
				foreach (Product product in collection.all.Where(p => owned.ContainsKey(p.definition.id)).ToArray())
				{
					product.receipt = owned[product.definition.id];
					product.transactionID = TransactionIdOf(product.receipt);
					listener.ProcessPurchase(new PurchaseEventArgs(product));
				}
				if (callback != null) callback(true);
			}
		}
	}
}
