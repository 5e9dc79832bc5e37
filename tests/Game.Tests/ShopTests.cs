using System.Collections.Generic;
using System.Reflection;
using NewIAPSetup;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class ShopTests : OfflineGameTest
	{
		internal static IAPInfo Product(SKUEnum sku, bool nonConsumable, int coins = 0, CarID[] cars = null, int minutesTheOfferLasts = 0)
		{
			IAPContent content = ScriptableObject.CreateInstance<IAPContent>();
			Wire(content, "_coins", coins);
			Wire(content, "_cars", cars);
			IAPInfo info = ScriptableObject.CreateInstance<IAPInfo>();
			Wire(info, "_skuEnum", sku);
			Wire(info, "_androidStoreId", sku.ToString());
			Wire(info, "_iOSStoreId", sku.ToString());
			Wire(info, "_nonConsumable", nonConsumable);
			Wire(info, "_contentPackage", new List<IAPContent> { content });
			Wire(info, "_minutesTheOfferLasts", minutesTheOfferLasts);
			return info;
		}

		/// <summary>The IAPManager object as the boot scene holds it, with its product assets; then the game starts.</summary>
		static void BootWithStore()
		{
			BootWithStore(Product(SKUEnum.sku_starter_pack_2, false, coins: 500),
				Product(SKUEnum.sku_character_fox, true, cars: new[] { CarID.formula }));
		}

		internal static void BootWithStore(params IAPInfo[] products)
		{
			var store = new GameObject("IAPManager");
			store.SetActive(false);
			Wire(store.AddComponent<IAPManager>(), "AllIAPInfos", new List<IAPInfo>(products));
			store.SetActive(true);
			Boot();
			Frames(2); // PlayFab sign-in answers
			Assert.True(IAPManager.Instance.IsInit());
		}

		/// <summary>A shop slot's buy button for one SKU, as the shop screen holds it.</summary>
		static Button BuyButton(SKUEnum sku)
		{
			var slot = new GameObject("IAPSlotDirectBuy");
			slot.SetActive(false);
			IAPSlotDirectBuy buy = slot.AddComponent<IAPSlotDirectBuy>();
			Button button = slot.AddComponent<Button>();
			Wire(buy, "Interaction", button);
			Wire(buy, "SKU", sku);
			Wire(buy, "location", "Shop");
			slot.SetActive(true);
			Frames(1); // Start adds the listener
			return button;
		}

		[Fact]
		public void AnUnpaidPurchaseGrantsNothingAndIsKeptForARecheck()
		{
			BootWithStore();
			int coins = GameManager.Instance.PlayerData.coins;

			BuyButton(SKUEnum.sku_starter_pack_2).onClick.Invoke();
			Frames(3);

			Assert.Equal(coins, GameManager.Instance.PlayerData.coins);
			Assert.Contains("sku_starter_pack_2", GameManager.Instance.PlayerData.purchaseReceipts);
			Assert.False(IAPManager.Instance.HasBoughtIAPThisSession());
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void APaidPurchaseIsValidatedByPlayFabAndItsCoinsAreSaved()
		{
			BootWithStore();
			int coins = GameManager.Instance.PlayerData.coins;
			Button buy = BuyButton(SKUEnum.sku_starter_pack_2);
			StandInStore.Paid = true;
			try
			{
				buy.onClick.Invoke();
				Frames(3); // PlayFab answers the validation on a later frame
			}
			finally
			{
				StandInStore.Paid = false;
				UnityPurchasing.ClearTransactionLog();
			}

			Assert.Equal(coins + 500, GameManager.Instance.PlayerData.coins);
			Assert.True(IAPManager.Instance.HasBoughtIAPThisSession());
			Assert.Empty(StandInHost.Faults);

			Restart();
			Assert.Equal(coins + 500, GameManager.Instance.PlayerData.coins);
		}

		[Fact]
		public void ANonConsumableWhoseCarIsOwnedIsRefundedAsCoinsOnce()
		{
			BootWithStore();
			Assert.Contains((int)CarID.formula, GameManager.Instance.PlayerData.openCarIds); // a new player's car
			int coins = GameManager.Instance.PlayerData.coins;
			Button buy = BuyButton(SKUEnum.sku_character_fox);
			StandInStore.Paid = true;
			try
			{
				buy.onClick.Invoke();
				Frames(3);
				Assert.Equal(coins + 400, GameManager.Instance.PlayerData.coins);

				buy.onClick.Invoke(); // the store answers that it is already owned: nothing more
				Frames(3);
			}
			finally
			{
				StandInStore.Paid = false;
				UnityPurchasing.ClearTransactionLog();
			}

			Assert.Equal(coins + 400, GameManager.Instance.PlayerData.coins);
			Assert.Empty(StandInHost.Faults);
		}
	
		[Fact]
		public void SuperSoccerSpendsItsCostStartsTheMatchAndIsRefusedWithTooFewCoins()
		{
			Boot();
			GameManager game = GameManager.Instance;
			var launch = new GameObject("LaunchSecretSoccer1P");
			launch.SetActive(false);
			Button button = launch.AddComponent<Button>();
			LaunchSecretSoccer soccer = launch.AddComponent<LaunchSecretSoccer>();
			Wire(soccer, "cost", 300); // the 1P mode is the enum's default
			launch.SetActive(true);
			Frames(1); // Start adds the listener

			game.PlayerData.coins = 250;
			button.onClick.Invoke(); // too few coins: refused
			Frames(5);
			Assert.Equal(250, game.PlayerData.coins);
			Assert.Equal(0, game.PlayerData.superSoccerStreak);
			Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

			game.PlayerData.coins = 350;
			button.onClick.Invoke();
			Assert.Equal(50, game.PlayerData.coins);
			Assert.Equal(Utils.GameMode.SecretSoccer, game.matchSettings.gameMode);
			Assert.Equal(2000, game.PlayerData.AIDifficultyTournament);
			Assert.Equal(1, game.PlayerData.superSoccerStreak);
			Assert.True(StandInHost.StepUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Game", 600));
			Assert.Empty(StandInHost.Faults);
		}
	}
}
