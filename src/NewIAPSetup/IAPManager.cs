using PlayFab;
using PlayFab.ClientModels;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace NewIAPSetup
{
	public class IAPManager : SingletonBase<IAPManager>, IStoreListener
	{
		public struct MarketItemInfo
		{
			public string itemID;
			public double localizedPrice;
			public string currencyCode;
		}

		public static string priceError = "-";

		private bool _delegatesActive;

		private IStoreController _StoreController;          // The Unity Purchasing system.
		private IExtensionProvider _StoreExtensionProvider; // The store-specific Purchasing subsystems.

		[SerializeField] private List<IAPInfo> AllIAPInfos;
		private Dictionary<SKUEnum, IAPInfo> _iapInfos;
		private bool _processingPayment;
		private readonly Dictionary<string, string> _priceDictionary = new Dictionary<string, string>();
		private List<Product> _ownedReceipts = new List<Product>();

		private string simulateSKUBought = String.Empty;
		private string purchaseLocation = String.Empty;


		private bool initilized = false;
		private bool initFailed = false;

		private int iapsBoughtThisSession = 0;

		public bool HasBoughtIAPThisSession()
		{
			return iapsBoughtThisSession > 0;
		}

		public void ManualCheck()
		{
			CheckReceipts();
		}

		protected override void OnAwake()
		{
			base.OnAwake();
		}

		public IEnumerator Init()
		{
			Initialize();
			yield return null;
		}

		public void Initialize()
		{
			CreateIAPInfoLookUpTable();
			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

			foreach (var info in AllIAPInfos)
			{
				builder.AddProduct(
					(info.SkuEnum == SKUEnum.sku_custom) ? info.SKU : info.SkuEnum.ToString(),
					(info.NonConsumable == true) ? ProductType.NonConsumable : ProductType.Consumable,
					new IDs()
					{
						{ info.iOSStoreId, "AppleAppStore" },
						{ info.AndroidStoreId, GooglePlay.Name }
					});
			}

			UnityPurchasing.Initialize(this, builder);
			DDSportsEventManager.AddObserver(() => "IAPManager", (DDEvent se) =>
			{
				
				var data = (string[])se.EventObject;

				purchaseLocation = data[1];

				BuyItem(data[0]);
			},
			DDSportsEvents.BuyItem);
		}

		private void CreateIAPInfoLookUpTable()
		{
			_iapInfos = new Dictionary<SKUEnum, IAPInfo>();
			for (int i = 0; i < AllIAPInfos.Count; i++)
			{
				if (AllIAPInfos[i].SkuEnum != SKUEnum.sku_custom)
					_iapInfos.Add(AllIAPInfos[i].SkuEnum, AllIAPInfos[i]);
			}
		}

		public IAPInfo GetIapInfo(SKUEnum sku)
		{
			if (sku != SKUEnum.sku_custom)
			{
				return _iapInfos[sku];
			}

			Debug.LogError("can't return iap info for sku " + sku);
			return null;
		}

		private void SetupDelegates(bool activate)
		{
			if (activate == _delegatesActive)
			{
				return;
			}

			_delegatesActive = activate;
		}

		public string GetProductName(string sku)
		{
			Product product = _StoreController.products.WithID(sku);
			if (product == null || product.metadata.localizedTitle.Equals(String.Empty))
			{
				return sku;
			}

			return product.metadata.localizedTitle;
		}

		public MarketItemInfo GetMarketItemInfo(string sku)
		{
			Debug.Log("GetMarketItemInfo with sku " + sku);

			MarketItemInfo info;

			Product product = _StoreController.products.WithID(sku);
			Debug.Log("Found product " + sku + " from _StoreController.products: " + (product != null));

			info = new MarketItemInfo();
			if (product != null)
			{
				info.itemID = sku;
				info.localizedPrice = (double)(product.metadata.localizedPrice);
				info.currencyCode = product.metadata.isoCurrencyCode;
			}


			return info;
		}

		private bool IsInitialized()
		{
			// Only say we are initialized if both the Purchasing references are set.
			return _StoreController != null && _StoreExtensionProvider != null;
		}


		public bool BuyItem(string sku)
		{
			if (ProcessingPayment())
			{
				UnityEngine.Debug.Log("Controller: " + _StoreController);
				UnityEngine.Debug.Log("Extension: " + _StoreExtensionProvider);
				UnityEngine.Debug.Log("#IAP Processing payment. Allow only one at a time");
				return false;
			}
			try
			{
				

				if (IsInitialized())
				{
					Product product = _StoreController.products.WithID(sku);

					// If the look up found a product for this device's store and that product is ready to be sold ... 
					if (product != null && product.availableToPurchase)
					{
						UnityEngine.Debug.Log(string.Format("#IAP Purchasing product asychronously: '{0}'", product.definition.id));
						// ... buy the product. Expect an answer from the user when the process has completed.
#if UNITY_EDITOR || DEBUG_MANUAL_IAP
						SimulateProcessPurchased();
#else
						_StoreController.InitiatePurchase(product);
						_processingPayment = true;
#endif
                    }
                    else if(product == null)
                    {
						UnityEngine.Debug.Log("#IAP BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase, SKU: " + sku + " - Null.");
					}
					else
					{
						UnityEngine.Debug.Log("#IAP BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase, SKU: " + sku + " Product not available.");
					}
				}
				// Otherwise ...
				else
				{
					// ... report the product look-up failure situation  
					UnityEngine.Debug.Log("#IAP BuyProductID FAIL. Not initialized.");
				}
			}
			catch (Exception e)
			{
				// ... or report the exceptional path

				UnityEngine.Debug.Log("#IAP BuyProductID: FAIL. Exception during purchase. " + e);
			}
			return true;
		}

		public void RestoreTransactions()
		{
			// Only if we've already connected to Google Play.
			// The game must connect to the store immediately at start,
			// Restore Purchases should be disabled until the Unity Purchasing
			// connection is complete.
			if (!IsInitialized())
			{
				Debug.Log("#IAP RestorePurchases FAIL. Not initialized.");
				return;
			}

			// If we are running on an Apple device ... 
			if (Application.platform == RuntimePlatform.IPhonePlayer ||
				Application.platform == RuntimePlatform.OSXPlayer)
			{
				// ... begin restoring purchases
				Debug.Log("#IAP RestorePurchases started ...");

				// Fetch the Apple store-specific subsystem.
				var apple = _StoreExtensionProvider.GetExtension<IAppleExtensions>();
				// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
				// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
				apple.RestoreTransactions((result) => {
					Debug.Log("#IAP RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
				});
			}
			// Otherwise ...
			else
			{
				// We are not running on an Apple device. No work is necessary to restore purchases.
				Debug.Log("#IAP RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
			}

		}

		public bool ProcessingPayment()
		{
			if (Debug.isDebugBuild && !GameManager.Instance.CheckPaymentProcessingInDebugMode)
			{
				return false;
			}

			return _processingPayment;
		}
		private bool VerifyDeveloperPayload(string developerPayload)
		{
			return true;
		}

		#region debug tools
		private void SimulateProcessPurchased()
		{
			DDSportsEventManager.AddSportsEvent(DDSportsEvents.Store_Answered);

			UnityEngine.Debug.Log("Do not throw actual payment process in editor");
			_processingPayment = true;
			ReceiptValidated(simulateSKUBought, "DEBUG", "DEBUG");
		}
		#endregion

		public bool SKUAlreadyOwned(string SKU)
		{
			List<SKUDataObject> purchasedProducts = new List<SKUDataObject>(
				SingletonBase<GameManager>.instance.PlayerData.PurchasedProducts);

			foreach (IAPInfo info in AllIAPInfos)
			{
				if (info.SKU == SKU && !info.NonConsumable)
				{
					return false;
				}
			}

			foreach (SKUDataObject sku in purchasedProducts)
			{
				if (sku.SKU == SKU)
				{
					if (sku.Amount > 0)
					{
						return true;
					}
					else
					{
						return false;
					}
				}
			}

			return false;
		}

		public void ProvideContent(string sku, string purchaseReceipt, string purchaseSignature)
		{
			IAPInfo iapInfo = null;

			foreach (IAPInfo info in AllIAPInfos)
			{
				if (info.SkuEnum == SKUEnum.sku_custom)
				{
					if (info.SKU == sku)
					{
						iapInfo = info;
						break;
					}
				}
				else
				{
					if (info.SkuEnum.ToString() == sku)
					{
						iapInfo = info;
						break;
					}
				}
			}

			if (iapInfo == null)
			{
				Debug.LogError("NO IAP WITH SKU " + sku + " FOUND!");
				Debug.Break();
				return;
			}

			if (GameManager.instance.PlayerData.PurchasedProducts == null)
			{
				GameManager.instance.PlayerData.PurchasedProducts = new SKUDataObject[0];
			}

			var purchasedProducts = new List<SKUDataObject>(GameManager.instance.PlayerData.PurchasedProducts);

			bool alreadyPurchased = false;
            bool foundSnot = false;
			foreach (SKUDataObject skuData in purchasedProducts)
			{
				if (skuData.SKU == sku)
				{
                    foundSnot = true;
                    if (skuData.Amount > 0)
					{
						alreadyPurchased = true;
					}

					if (!iapInfo.NonConsumable)
					{
						skuData.Amount += 1;
					}

					break;
				}
			}

			// add not yet pursachsed prodcut to the list
			if (!foundSnot)
			{
				SKUDataObject sdo = new SKUDataObject(sku, 1);
				purchasedProducts.Add(sdo);
			}

			GameManager.instance.PlayerData.PurchasedProducts = purchasedProducts.ToArray();

			if (iapInfo.NonConsumable)
			{
				if (alreadyPurchased)
				{
					return;
				}
				// NonConsumables should only be given ONCE!
				else
				{
					int refundedCoins = 0;

					foreach (IAPContent content in iapInfo.ContentPackage)
					{
						refundedCoins = GiveContent(content, true, false);
					}
					if (refundedCoins > 0 && ProcessingPayment())
					{
						GiveCoins(refundedCoins);
					}
				}
			}
			else
			{
				// Consumables can be given multiple times
				if (ProcessingPayment())
				{
					foreach (IAPContent content in iapInfo.ContentPackage)
					{
						GiveContent(content, false, true);
					}
				}
			}

			GameManager.Instance.SaveGameNow();
			
			if (!Debug.isDebugBuild && ProcessingPayment())
			{
				AnalyticsManager.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.IAPClicked,
				                                         new Dictionary<string, string>{
					{ "SKU", sku},
				});
			}
		}

		public int GiveContent(IAPContent content, bool giveRefundsFromDuplicates, bool giveConsumables)
		{
			int refundedCoins = 0;

			if (content.Levels != null && content.Levels.Length > 0)
			{
				refundedCoins += GiveLevels(content.Levels);
			}
			if (content.Cars != null && content.Cars.Length > 0)
			{
				refundedCoins += GiveCars(content.Cars);
			}
			if (content.MaxTickets > 0)
			{
				GiveMaxTickets(content.MaxTickets);
			}
			if (content.SkinIDs != null)
			{
				GiveSkins(content.SkinIDs);
			}

			if (giveConsumables)
			{
				if (content.Coins > 0)
				{
					GiveCoins(content.Coins);
				}
				if (content.Tickets > 0)
				{
					GiveTickets(content.Tickets);
				}
				if (content.RefillTickets)
				{
					RefillTickets();
				}
				if (content.FreeSpins > 0)
				{
					FreeSpins(content.FreeSpins);
				}
				if (content.Energy > 0)
				{
					Energy(content.Energy);
				}
			}

			if (!giveRefundsFromDuplicates)
			{
				refundedCoins = 0;
			}
			return refundedCoins;
		}

		private int GiveCars(CarID[] cars)
		{
			bool carUnlocked = false;
			int refundedCoins = 0;

			foreach (CarID car in cars)
			{
				if (GameManager.Instance.PlayerData.openCarIds.Contains((int)car))
				{
					refundedCoins += 400;
				}
				else
				{
					GameManager.Instance.PlayerData.openCarIds.Add((int)car);
					DDSportsEventManager.AddSportsEvent(DDSportsEvents.Car_Gained, (int)car);
					carUnlocked = true;
				}
			}

			if (carUnlocked)
			{
				DDSportsEventManager.AddSportsEvent(DDSportsEvents.Car_Unlocked_Directly);
			}
			return refundedCoins;
		}

		private int GiveLevels(LevelID[] levels)
		{
			bool levelUnlocked = false;
			int refundedCoins = 0;

			foreach (LevelID level in levels)
			{
				if (GameManager.Instance.PlayerData.openLevelIds.Contains((int)level))
				{
					refundedCoins += 200;
				}
				else
				{
					GameManager.Instance.PlayerData.openLevelIds.Add((int)level);
					DDSportsEventManager.AddSportsEvent(DDSportsEvents.Level_Gained, (int)level);
					levelUnlocked = true;
				}
			}

			if (levelUnlocked)
			{
				DDSportsEventManager.AddSportsEvent(DDSportsEvents.Car_Unlocked_Directly);
			}
			return refundedCoins;
		}

		private int GiveSkins(List<string> skinIDs)
		{
			int refundedCoins = 0;

			foreach (string skin in skinIDs)
			{
				if (Debug.isDebugBuild && skin == string.Empty)
				{
					Debug.LogError("Skin Content was NUll!!! - ");
				}

				bool hasAll = true;
				foreach (SkinGroups group in Enum.GetValues(typeof(SkinGroups)))
				{
					if (!GameManager.instance.PlayerData.UnlockedParts.Contains(skin + group.ToString()))
					{
						GameManager.instance.PlayerData.UnlockedParts.Add(skin + group.ToString());
						hasAll = false;
					}
				}

				if (hasAll)
				{
					refundedCoins += 150;
				}
				else
				{
					foreach (CarID car in Enum.GetValues(typeof(CarID)))
					{
						if (skin.Contains(car.ToString()))
						{
							DDSportsEventManager.AddSportsEvent(DDSportsEvents.Car_Outfit_Gained, new string[] { ((int)car).ToString(), skin });
							break;
						}
					}
				}
			}
			return refundedCoins;
		}

		private void GiveMaxTickets(int maxTickets)
		{
			if (GameManager.instance.PlayerData.MaxTickets <= 10)
			{
				GameManager.instance.PlayerData.MaxTickets += maxTickets;
				DDSportsEventManager.AddSportsEvent(DDSportsEvents.MaxTickets_Gained, maxTickets);
			}
		}

		public void GiveCoins(int coins)
		{
			GameManager.instance.PlayerData.coins += coins;
			CoinCountUpdater.CoinsAddedFrom(Vector3.zero);
		}

		private void GiveTickets(int tickets)
		{
			GameManager.instance.PlayerData.tickets += tickets;
		}

		private void RefillTickets()
		{
			if (GameManager.instance.PlayerData.tickets < GameManager.instance.PlayerData.MaxTickets)
			{
				GameManager.instance.PlayerData.tickets = GameManager.instance.PlayerData.MaxTickets;
			}
		}

		private void FreeSpins(int freeSpins)
		{
			GameManager.instance.PlayerData.freeSpins += freeSpins;
			DDSportsEventManager.AddSportsEvent(DDSportsEvents.FreeSpinsUpdated, freeSpins);
		}

		private void Energy(int energy)
		{
			ResourceManager.Instance.GiveRawEnergy(energy, "IAP");
			DDSportsEventManager.AddSportsEvent(DDSportsResourceEvents.EnergyUpdated, energy);
		}

		private void GiveRandomCarToPlayer()
		{
			int[] lockedCars = GameManager.Instance.HashSetToIntArray(
				GameManager.Instance.GetLockedItems(Utils.ItemType.Car, Utils.UnlockedBy.SlotMachine));
			int index = UnityEngine.Random.Range(0, lockedCars.Length);
			GameManager.Instance.AddItemToPlayersCollection(Utils.ItemType.Car, lockedCars[index], false);
		}

		private void GiveRandomLevelToPlayer()
		{
			int[] lockedLevels = GameManager.Instance.HashSetToIntArray(
				GameManager.Instance.GetLockedItems(Utils.ItemType.Level, Utils.UnlockedBy.SlotMachine));
			int index = UnityEngine.Random.Range(0, lockedLevels.Length);
			GameManager.Instance.AddItemToPlayersCollection(Utils.ItemType.Level, lockedLevels[index], false);
		}

		private void ConsumePurchase()
		{
			Debug.Log("Consuming...");
		}

		private void ValidationFailed(string sku)
		{
			UnityEngine.Debug.Log("#IAP receipt validation failed for item: " + sku);
			_processingPayment = false;

			AnalyticsManager.Instance.LogEventProduct("IAPManager",
			                                          AnalyticsManager.ProductStateEnum.PurchaseFail,
			                                          sku);
		}

		private void ReceiptValidated(string sku, string purchaseReceipt, string purchaseSignature)
		{
			UnityEngine.Debug.Log("#IAP receipt validation succeeded for item: " + sku);

			ProvideContent(sku, purchaseReceipt, purchaseSignature);

			if (ProcessingPayment())
			{
				iapsBoughtThisSession++;
				AnalyticsManager.Instance.LogEventProduct(purchaseLocation,
				                                          AnalyticsManager.ProductStateEnum.PurchaseSuccess,
				                                          sku);
			}

			DDSportsEventManager.AddSportsEvent(
				DDSportsEvents.ItemBought,sku);
			
			_processingPayment = false;
		}

		public string GetPriceAndCurrency(string itemId)
		{
			string proposedPrice = null;
			if (_priceDictionary.ContainsKey(itemId))
			{
				proposedPrice = _priceDictionary[itemId];
			}

			UnityEngine.Debug.Log("#IAP get price for item " + itemId + ": " + (proposedPrice != null ? proposedPrice : "(null)"));

			if(proposedPrice == null)
			{
				return priceError;
			}
			return proposedPrice;
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			UnityEngine.Debug.Log("#IAP OnInitialized error: " + error);
			initFailed = true;
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{
			DDSportsEventManager.AddSportsEvent(DDSportsEvents.Store_Answered);

			UnityEngine.Debug.Log("#IAP IStoreController.ProcessPurchase: " + args);
			return ProcessPurchase(args.purchasedProduct.receipt, args.purchasedProduct.definition.id);
		}

		public PurchaseProcessingResult ProcessPurchase(string productReceipt, string productSku)
		{
			Debug.Log("#IAP process purchase " + productSku + " receipt: " + productReceipt);

			if (!PlayFabClientAPI.IsClientLoggedIn())
			{
				// we can't validate the receipt because we're not logged in
				// check next time the game is started
				return PurchaseProcessingResult.Pending;
			}
			string receiptString = GetAndroidReceiptFromUnityJson(productReceipt);
			string signatureString = GetAndroidSignatureFromUnityJson(productReceipt);

			if (receiptString == null || signatureString == null)
			{
				UnityEngine.Debug.Log("#IAP Receipt string or signature string is NULL for " + productSku);
                return PurchaseProcessingResult.Complete;
			}

			Product productObject = _StoreController.products.WithID(productSku);
			if (GameManager.Instance.PlayerData.purchaseReceipts.Contains(productObject.definition.id))
			{
				UnityEngine.Debug.Log("#IAP Found broken IAP - " + productObject.definition.id + " Removing product.");
				GameManager.instance.PlayerData.purchaseReceipts.RemoveAll((obj) =>
				{
					return obj == productObject.definition.id;
				});
				
				GameManager.instance.SaveGame();
				
				return PurchaseProcessingResult.Complete;
			}

			var request = new ValidateGooglePlayPurchaseRequest
			{
				ReceiptJson = receiptString,
				Signature   = signatureString
			};
			PlayFabClientAPI.ValidateGooglePlayPurchase(request,
				(receipt) =>
				{
					ReceiptValidated(productSku, receiptString, signatureString);
				},
				(receipt) =>
				{
					if (receipt.Error == PlayFabErrorCode.ReceiptAlreadyUsed)
					{
						UnityEngine.Debug.Log("#IAP Receipt already used - " + productObject.definition.id);
						foreach (var info in AllIAPInfos)
						{
							if ((info.SkuEnum == SKUEnum.sku_custom && info.SKU == productSku) || info.SkuEnum.ToString() == productSku)
							{
								if(info.NonConsumable)
								{
									ReceiptValidated(productSku, receiptString, signatureString);
									break;
								}
							}
						}
					}
					else if (receipt.Error == PlayFabErrorCode.Unknown)
					{
						UnityEngine.Debug.Log("#IAP Found broken IAP - " + productObject.definition.id + " Adding to list from Playfab");
						if (!GameManager.Instance.PlayerData.purchaseReceipts.Contains(productSku))
						{
							GameManager.Instance.PlayerData.purchaseReceipts.Add(productSku);
						}
						GameManager.Instance.CheckReceipts();
					}
					else
					{
                        UnityEngine.Debug.Log("#IAP Unhandled Error: " + productObject.definition.id + " : " + receipt.Error.ToString());
                        UnityEngine.Debug.Log("#IAP error: " + receipt.ErrorMessage);
                        UnityEngine.Debug.Log("#IAP error: " + receipt.Error);
                        UnityEngine.Debug.Log("#IAP error: " + receipt.ErrorDetails);
                        UnityEngine.Debug.Log("#IAP code: " + receipt.HttpCode);
                        UnityEngine.Debug.Log("#IAP status: " + receipt.HttpStatus);

                        ValidationFailed(productSku);
                    }
				},
				null);

			UnityEngine.Debug.Log("IAP: " + productSku + " purchase complete");
			return PurchaseProcessingResult.Complete;
		}

		private string GetIosReceiptFromUnityJson(string unityReceiptJson)
		{
			JSONNode unityReceiptJsonNode = JSON.Parse(unityReceiptJson);
			if(unityReceiptJsonNode == null)
			{
				return null;
			}

			string unityReceiptPayload = (string)unityReceiptJsonNode["Payload"];

			return unityReceiptPayload;
		}

		private string GetAndroidReceiptFromUnityJson(string unityReceiptJson)
		{
			JSONNode unityReceiptJsonNode = JSON.Parse(unityReceiptJson);
			if (unityReceiptJsonNode == null)
			{
				return null;
			}

			string unityReceiptPayload = (string)unityReceiptJsonNode["Payload"];

			if(unityReceiptPayload == null)
			{
				UnityEngine.Debug.LogError("#IAP error: no payload for product response");
				return null;
			}
			JSONNode unityReceiptPayloadNode = JSON.Parse(unityReceiptPayload);
			if(unityReceiptPayloadNode == null)
			{
				UnityEngine.Debug.LogError("#IAP error: no proper payload for product response");
				return null;
			}
			
			string googleReceipt = (string)unityReceiptPayloadNode["json"];
			if(googleReceipt == null)
			{
				UnityEngine.Debug.LogError("#IAP error: no receipt for product response");
				return null;
			}

			return googleReceipt;
		}

		private string GetAndroidSignatureFromUnityJson(string unityReceiptJson)
		{
			JSONNode unityReceiptJsonNode = JSON.Parse(unityReceiptJson);
			if (unityReceiptJsonNode == null)
			{
				return null;
			}

			string unityReceiptPayload = (string)unityReceiptJsonNode["Payload"];

			if (unityReceiptPayload == null)
			{
				UnityEngine.Debug.LogError("#IAP error: no payload for product response");
				return null;
			}
			JSONNode unityReceiptPayloadNode = JSON.Parse(unityReceiptPayload);
			if (unityReceiptPayloadNode == null)
			{
				UnityEngine.Debug.LogError("#IAP error: no proper payload for product response");
				return null;
			}

			string googleSignature = (string)unityReceiptPayloadNode["signature"];
			if(googleSignature == null)
			{
				UnityEngine.Debug.LogError("#IAP error: no signature for product response");
				return null;
			}

			return googleSignature;
		}

		public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
		{
			DDSportsEventManager.AddSportsEvent(DDSportsEvents.Store_Answered);

			UnityEngine.Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", i.definition.storeSpecificId, p));
			_processingPayment = false;

			if (p == PurchaseFailureReason.DuplicateTransaction)
			{
				//Ok this is crazy, Unity is failing to validate this so apple and google err back saying
				//it is already validated, this forces the issue I hope.
				ProvideContent(i.definition.id, i.receipt, string.Empty);
			}

			// The user cannot attempt to purchase the same product untill
			// the problem is fixed, hence we have to log it so they can be refunded
			
			if(p != PurchaseFailureReason.UserCancelled && 
			   p != PurchaseFailureReason.DuplicateTransaction && 
			   !GameManager.Instance.PlayerData.purchaseReceipts.Contains(i.definition.id))
			{
				UnityEngine.Debug.Log("#IAP Found broken IAP - " + i.definition.id + " Adding to list from Failed.");
				GameManager.Instance.PlayerData.purchaseReceipts.Add(i.definition.id);
				GameManager.Instance.CheckReceipts();
			}
		}

		public bool IsInit()
		{
			return initilized;
		}
		public bool HasInitFailed()
		{
			return initFailed;
		}

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			UnityEngine.Debug.Log("#IAP OnInitialized: PASS");
			initilized = true;
			// Purchasing has succeeded initializing.
			// Keep the controller and extension references for purchasing.
			_StoreController = controller;
			_StoreExtensionProvider = extensions;

			Debug.Log("#IAP ProductCount: " + controller.products.all.Length);
			foreach (var item in controller.products.all)
			{
				UnityEngine.Debug.Log("#IAP Item: " + item.definition.id + " price: " + item.metadata.localizedPriceString);
				_priceDictionary[item.definition.id] = item.metadata.localizedPriceString;
				if (item.hasReceipt)
				{
					UnityEngine.Debug.Log("#IAP receipt" + item.receipt);
					if (item.transactionID != null)
					{
						UnityEngine.Debug.Log("#IAP transactionID: " + item.transactionID);
					}
					else
					{
						UnityEngine.Debug.Log("#IAP transactionID: NULL");
					}
					UnityEngine.Debug.Log("#IAP store ID: " + item.definition.storeSpecificId);

					if (GameManager.Instance.PlayfabManager.Initialized)
					{
						ProcessPurchase(item.receipt, item.definition.id);
					}
					else
					{
						_ownedReceipts.Add(item);
					}
				}
			}
			UnityEngine.Debug.Log("#IAP Done listing items");

			if (!GameManager.instance.PlayfabManager.Initialized)
			{
				PlayfabManager.PlayfabInitialized += CheckReceipts;
			}
			else
			{
				CheckReceipts();
			}
		}

		public bool CanPurchaseProduct(SKUEnum skuenum)
		{
			if (skuenum != SKUEnum.sku_custom)
				return CanPurchaseProduct(skuenum.ToString());

			Debug.Log("Calling buy item with custom sku without actual sku!");
			return false;
		}

		public bool CanPurchaseProduct(string sku)
		{
			IAPInfo iapInfo = null;

			foreach (IAPInfo info in AllIAPInfos)
			{
				if (sku == info.SkuEnum.ToString())
				{
					iapInfo = info;
					break;
				}
				if (info.SkuEnum == SKUEnum.sku_custom && info.SKU == sku)
				{
					iapInfo = info;
					break;
				}
			}
			return CanPurchaseProduct(iapInfo, sku);
		}
		public bool CanPurchaseProduct(int productID)
		{
			foreach (IAPInfo info in AllIAPInfos)
			{
				if (info.Id == productID)
				{
					return CanPurchaseProduct(info);
				}
			}
			return false;
		}

		public bool CanPurchaseProduct(IAPInfo info)
		{
			string sku = string.Empty;
			if (info.SkuEnum == SKUEnum.sku_custom)
			{
				sku = info.SKU;
			}
			else
			{
				sku = info.SkuEnum.ToString();
			}

			return CanPurchaseProduct(info, sku);
		}
		
		public TimeSpan TimeUntilBundleExpires(string sku)
		{
			if(GameManager.instance.PlayerData.TimedBundleSeen.ContainsKey(sku))
			{
				var now = GameManager.instance.GetServerOrDeviceTime();
				var timedBundleTime = GameManager.instance.PlayerData.TimedBundleSeen[sku];
				
				var minutesTheDealLasts = 0;
				foreach (IAPInfo info in AllIAPInfos)
				{
					if (info.SkuEnum == SKUEnum.sku_custom)
					{
						if (info.SKU == sku)
						{
							minutesTheDealLasts = info.MinutesTheOfferLasts;
						}
					}
					else
					{
						if (sku == info.SkuEnum.ToString())
						{
							minutesTheDealLasts = info.MinutesTheOfferLasts;
						}
					}
				}
				
				timedBundleTime = timedBundleTime.AddMinutes(minutesTheDealLasts);
				return timedBundleTime - now;
			}
			return TimeSpan.MinValue;
		}
		
		public DateTime BundleWasSeen(string sku)
		{
			if(GameManager.instance.PlayerData.TimedBundleSeen.ContainsKey(sku))
			{
				return GameManager.instance.PlayerData.TimedBundleSeen[sku];
			}
			return DateTime.MinValue;
		}
		
		public void SawBundle(string sku)
		{
			if(!GameManager.instance.PlayerData.TimedBundleSeen.ContainsKey(sku))
			{
				GameManager.instance.PlayerData.TimedBundleSeen.Add(sku, GameManager.instance.GetServerOrDeviceTime());
			}
		}

		private bool CanPurchaseProduct(IAPInfo info, string sku)
		{
			if (info != null)
			{
				if (info.NonConsumable)
				{
					foreach (SKUDataObject sdo in GameManager.Instance.PlayerData.PurchasedProducts)
					{
						if (sdo.SKU == sku && sdo.Amount > 0)
						{
							return false;
						}
					}

					if(info.MinutesTheOfferLasts > 0 && GameManager.instance.PlayerData.TimedBundleSeen.ContainsKey(sku))
					{
						DateTime now = GameManager.instance.GetServerOrDeviceTime();
						DateTime bundleSeenTime = GameManager.instance.PlayerData.TimedBundleSeen[sku];
						
						if(now > bundleSeenTime.AddMinutes(info.MinutesTheOfferLasts))
						{
							return false;
						}
					}

					if (info.RequiredCharacters != null)
					{
						foreach (CarID c in info.RequiredCharacters)
						{
							if (!GameManager.Instance.PlayerData.openCarIds.Contains((int)c))
							{
								return false;
							}
						}
					}

					// we went to nonconsumables so if any of the below are found, they will not be open under normal purchases.

					foreach (IAPContent content in info.ContentPackage)
					{
						if (content.Cars != null)
						{
							foreach (CarID car in content.Cars)
							{
								if (GameManager.Instance.PlayerData.openCarIds.Contains((int)car))
								{
									return false;
								}
							}
						}
						if (content.Levels != null)
						{
							foreach (LevelID level in content.Levels)
							{
								if (GameManager.Instance.PlayerData.openLevelIds.Contains((int)level))
								{
									return false;
								}
							}
						}

						if (content.SkinIDs != null)
						{
							foreach (string skin in content.SkinIDs)
							{
								bool hasAll = true;
								foreach (SkinGroups group in Enum.GetValues(typeof(SkinGroups)))
								{
									if (!GameManager.Instance.PlayerData.UnlockedParts.Contains(skin + group.ToString()))
									{
										hasAll = false;
									}
								}
								if (hasAll)
								{
									return false;
								}
							}
						}
						if (content.MaxTickets > 0 && GameManager.Instance.PlayerData.MaxTickets > 10)
							return false;
					}
					return true;
				}
				if (sku == SKUEnum.sku_refresh_tickets.ToString() && GameManager.Instance.PlayerData.tickets >= GameManager.Instance.PlayerData.MaxTickets)
				{
					return false;
				}
				
				return true;
			}
			return false;
		}

		public void ResetIAPTime(string sku)
		{
			if (GameManager.instance.PlayerData.TimedBundleSeen.ContainsKey(sku))
			{
				GameManager.instance.PlayerData.TimedBundleSeen.Remove(sku);
			}
		}

		private void CheckReceipts()
		{
			UnityEngine.Debug.Log("#IAP Checking Receipts");
			foreach (var product in _ownedReceipts)
			{
				UnityEngine.Debug.Log("#IAP Receipt: " + product);
				ProcessPurchase(product.receipt, product.definition.id);
			}
			var productList = _StoreController.products.all;
			for (int i = 0; i < productList.Length; i++)
			{
				_StoreController.ConfirmPendingPurchase(productList[i]);
			}
		}
	}
}
