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
		/// <summary>The game starts; the boot scene's store has its products once PlayFab sign-in answers.</summary>
		static void BootWithStore()
		{
			Boot();
			Frames(2); // PlayFab sign-in answers
			// Checked here so that a store that never initialised fails at boot, not later as a
			// purchase that granted nothing.
			Assert.True(IAPManager.Instance.IsInit());
		}

		/// <summary>A shop slot's buy button for one SKU, as the shop screen holds it.</summary>
		static Button BuyButton(SKUEnum sku)
		{
			var slot = new GameObject("IAPSlotDirectBuy");
			// The slot stays inactive while its fields are wired, so its Awake and Start run on
			// activation only after Interaction, SKU and location hold values.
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
			// No coins were added, yet the SKU's receipt is still kept.
			Assert.Contains("sku_starter_pack_2", GameManager.Instance.PlayerData.purchaseReceipts);
			Assert.False(IAPManager.Instance.HasBoughtIAPThisSession());
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void APaidPurchaseIsValidatedByPlayFabAndItsCoinsAreSaved()
		{
			BootWithStore();
			int coins = GameManager.Instance.PlayerData.coins;
			// The expected total follows the catalogue rather than a fixed number. For example,
			// 100 coins plus a 500-coin pack is asserted as 600.
			int packCoins = IAPManager.Instance.GetIapInfo(SKUEnum.sku_starter_pack_2).ContentPackage[0].Coins;
			Button buy = BuyButton(SKUEnum.sku_starter_pack_2);
			// Set only after the button exists, so building the slot never meets a paid store.
			StandInStore.Paid = true;
			try
			{
				buy.onClick.Invoke();
				Frames(3); // PlayFab answers the validation on a later frame
			}
			finally
			{
				// Restored even when a step throws, so the next test starts unpaid with an empty
				// transaction log.
				StandInStore.Paid = false;
				UnityPurchasing.ClearTransactionLog();
			}

			Assert.Equal(coins + packCoins, GameManager.Instance.PlayerData.coins);
			Assert.True(IAPManager.Instance.HasBoughtIAPThisSession());
			Assert.Empty(StandInHost.Faults);

			// The coins must survive a restart, so they were saved and not only held in memory.
			Restart();
			Assert.Equal(coins + packCoins, GameManager.Instance.PlayerData.coins);
		}

		[Fact]
		public void ANonConsumableWhoseCarIsOwnedIsRefundedAsCoinsOnce()
		{
			BootWithStore();
			// With its car already owned, the fox pack is credited as 400 coins instead.
			GameManager.Instance.PlayerData.openCarIds.Add((int)CarID.fox); // the fox pack's car is already owned
			int coins = GameManager.Instance.PlayerData.coins;
			Button buy = BuyButton(SKUEnum.sku_character_fox);
			StandInStore.Paid = true;
			try
			{
				buy.onClick.Invoke();
				Frames(3);
				Assert.Equal(coins + 400, GameManager.Instance.PlayerData.coins);

				// A repeat buy must not pay the 400 again; the final assert still expects a single
				// refund.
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
		public void TheEnergyButtonOpensTheEnergyPackWhoseBuyReachesTheStore()
		{
			BootWithStore();
			// The energy pack dialog prefab on the dialog manager: its title, text, buy slot and close button.
			var prefab = new GameObject("EnergyIAPDialog");
			prefab.SetActive(false);
			// Kept across scene loads, as the dialog manager's prefabs are.
			Object.DontDestroyOnLoad(prefab);
			EnergyIAPDialog dialog = prefab.AddComponent<EnergyIAPDialog>();
			Wire(dialog, "EnergyProduct", SKUEnum.sku_energy_pack);
			Wire(dialog, "IAPTitle", Child<Text>(prefab, "Title"));
			Wire(dialog, "IAPText", Child<Text>(prefab, "Text"));
			IAPSlotDirectBuy slot = Child<IAPSlotDirectBuy>(prefab, "Buy");
			Wire(slot, "Interaction", slot.gameObject.AddComponent<Button>());
			Wire(slot, "SKU", SKUEnum.sku_energy_pack);
			Wire(dialog, "DirectBuy", slot);
			Button close = Child<Button>(prefab, "Close");
			Wire(dialog, "CloseBuy", close.gameObject.AddComponent<CloseSpecialOfferButton>());
			// The dialog manager's list is replaced, so DialogType.EnergyIAP can only resolve to
			// this prefab.
			Wire(DialogManager.Instance, "_dialogs", new Dialog[] { dialog });
			// The resource bar's energy button.
			var energy = new GameObject("EnergyButton");
			energy.SetActive(false);
			Button button = energy.AddComponent<Button>();
			Wire(energy.AddComponent<DialogButton>(), "_dialogType", DialogType.EnergyIAP);
			energy.SetActive(true);

			button.onClick.Invoke();
			Frames(1);
			EnergyIAPDialog shown = DialogManager.Instance.GetComponentInChildren<EnergyIAPDialog>();
			int packEnergy = IAPManager.Instance.GetIapInfo(SKUEnum.sku_energy_pack).ContentPackage[0].Energy;
			// The shown text must be the localised template filled with the pack's energy from the
			// catalogue.
			Assert.Equal(LocalizationManager.Instance.GetFormattedString("Get_x_energy_with_this_pack", packEnergy.ToString()), shown.transform.Find("Text").GetComponent<Text>().text);
			shown.transform.Find("Buy").GetComponent<Button>().onClick.Invoke();
			Frames(3);

			Assert.Contains("sku_energy_pack", GameManager.Instance.PlayerData.purchaseReceipts); // answered unpaid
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

			// 250 is below the wired cost of 300, so the launch is refused and the Menu scene
			// stays active.
			game.PlayerData.coins = 250;
			button.onClick.Invoke(); // too few coins: refused
			Frames(5);
			Assert.Equal(250, game.PlayerData.coins);
			Assert.Equal(0, game.PlayerData.superSoccerStreak);
			Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

			// 350 minus the 300 cost leaves the 50 asserted next.
			game.PlayerData.coins = 350;
			button.onClick.Invoke();
			Assert.Equal(50, game.PlayerData.coins);
			Assert.Equal(Utils.GameMode.SecretSoccer, game.matchSettings.gameMode);
			Assert.Equal(2000, game.PlayerData.AIDifficultyTournament);
			Assert.Equal(1, game.PlayerData.superSoccerStreak);
			// The scene load runs over later frames, so it is awaited for up to 600 steps.
			Assert.True(StandInHost.StepUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Game", 600));
			Assert.Empty(StandInHost.Faults);
		}
	}
}
