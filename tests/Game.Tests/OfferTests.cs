/*
 * Tests when the special offer dialogs open and what they do, by raising the game's sports events
 * and stepping frames. Dialog prefabs are built as inactive objects and their private fields are
 * filled by reflection. The prefabs are then handed to the dialog manager, whose children are
 * searched for the shown copy. The cases cover the fox offer and its store price, a timed bundle's
 * countdown and expiry, the starter pack's showing limit and its close button, and the coin offers
 * after a win streak or a costly car.
 */
using System;
using System.Collections.Generic;
using NewIAPSetup;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class OfferTests : OfflineGameTest
	{
		static Button DialogButton(StarterPackSpecialOfferDialog dialog, string field)
		{
			// Reaches the dialog's buttons through its private instance fields, looked up by name.
			return (Button)typeof(StarterPackSpecialOfferDialog).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(dialog);
		}

		/// <summary>The dialog manager's object with the starter pack dialog prefab, as the menu scene holds them.</summary>
		internal static DialogManager StarterPackDialogManager()
		{
			var prefab = new GameObject("StarterPackSpecialOfferDialog");
			// Kept inactive so the component does not start while its fields are still unset.
			prefab.SetActive(false);
			UnityEngine.Object.DontDestroyOnLoad(prefab); // a prefab is an asset: scene loads leave it
			StarterPackSpecialOfferDialog dialogPrefab = prefab.AddComponent<StarterPackSpecialOfferDialog>();
			Wire(dialogPrefab, "_button", new GameObject("Buy").AddComponent<Button>());
			Wire(dialogPrefab, "_closeButton", new GameObject("Close").AddComponent<Button>());
			Wire(dialogPrefab, "SetActiveFalse", new List<GameObject>());
			// With the buttons parented under the prefab, each copy made from it carries its own
			// pair.
			foreach (string button in new[] { "_button", "_closeButton" })
				DialogButton(dialogPrefab, button).transform.SetParent(prefab.transform);
			var dialogs = new GameObject("DialogManager");
			// The manager is wired while inactive and switched on afterwards, so it starts with
			// its dialog list already set.
			dialogs.SetActive(false);
			DialogManager manager = dialogs.AddComponent<DialogManager>();
			Wire(manager, "_dialogs", new Dialog[] { dialogPrefab });
			dialogs.SetActive(true);
			return manager;
		}

		[Fact]
		public void TheFoxOfferOpensWithItsStorePriceWhenTheFoxIsFirstSeenAsAnAICar()
		{
			Boot();
			// The special offer dialog prefab on the dialog manager: its offer area and price text.
			var prefab = new GameObject("SpecialOfferDialog");
			// Inactive like a prefab asset; only the copies the manager shows are expected to be
			// active.
			prefab.SetActive(false);
			UnityEngine.Object.DontDestroyOnLoad(prefab);
			SpecialOfferDialog dialog = prefab.AddComponent<SpecialOfferDialog>();
			Wire(dialog, "SpecialOfferArea", Blank(prefab, "SpecialOfferArea"));
			Wire(dialog, "PriceText", Child<Text>(prefab, "Price"));
			Wire(DialogManager.Instance, "_dialogs", new Dialog[] { dialog });

			DDSportsEventManager.AddSportsEvent(DDSportsEvents.Saw_AI_Car, (int)CarID.fox); // as the match's UI raises it
			Frames(3);

			SpecialOfferDialog shown = DialogManager.Instance.GetComponentInChildren<SpecialOfferDialog>();
			Assert.True(shown != null && shown.gameObject.activeSelf);
			Assert.Equal(1, shown.transform.Find("SpecialOfferArea").childCount);
			Assert.Equal("0.99 USD", shown.transform.Find("Price").GetComponent<Text>().text);
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void ATimedBundleCountsDownThenEndsAndCanNoLongerBeBought()
		{
			Boot();
			// Read from the IAP info, so the expected countdown follows whatever length the offer
			// is given.
			int minutes = IAPManager.Instance.GetIapInfo(SKUEnum.sku_starter_pack3).MinutesTheOfferLasts;
			var ended = new List<string>();
			// The observer collects the SKU that each IAPTimeEnded event carries, so the test can
			// count how often the expiry is announced.
			DDSportsEventManager.AddObserver(() => "OfferTests", e => ended.Add((string)e.EventObject), DDSportsEvents.IAPTimeEnded);

			IAPManager.Instance.SawBundle("sku_starter_pack3");
			var timer = new GameObject("TimedIAP");
			timer.SetActive(false);
			TimedIAP timed = timer.AddComponent<TimedIAP>();
			Text label = new GameObject("Label").AddComponent<Text>();
			Wire(timed, "SKUtoCheck", SKUEnum.sku_starter_pack3);
			Wire(timed, "TextsToShowTimer", new List<Text> { label });
			timer.SetActive(true);
			Frames(2);

			// Under a minute has passed, so the label shows one minute less with 50-odd seconds:
			// for a 60-minute offer it must end in ": 59:5" and a digit.
			Assert.Matches(@": " + (minutes - 1).ToString("D2") + @":5\d$", label.text);
			Assert.True(IAPManager.Instance.CanPurchaseProduct("sku_starter_pack3"));
			Assert.Empty(ended);

			// The bundle was first seen a minute longer ago than the offer lasts.
			var seen = GameManager.Instance.PlayerData.TimedBundleSeen;
			// For a 60-minute offer, the seen time moves back 61 minutes, so the offer ran out a
			// minute ago.
			seen["sku_starter_pack3"] = seen["sku_starter_pack3"].AddMinutes(-minutes - 1);
			Frames(2);

			Assert.EndsWith(": 00:00", label.text);
			// A single entry means the expiry was announced once, for this SKU.
			Assert.Equal(new[] { "sku_starter_pack3" }, ended);
			Assert.False(IAPManager.Instance.CanPurchaseProduct("sku_starter_pack3"));
			Assert.Empty(StandInHost.Faults);
		}
	
		[Fact]
		public void TheStarterPackOfferShowsAtMostOnceIn15MinutesAndItsCloseAdvancesTheFirstTimeFlow()
		{
			// Built before Boot, so the manager already exists when the game starts.
			DialogManager manager = StarterPackDialogManager();
			Boot();
			GameManager.Instance.PlayerData.gamePhase = 31;

			DDSportsEventManager.AddSportsEvent(DDSportsEvents.Show_Special_Offer_Dialog, SKUEnum.sku_starter_pack3);
			Frames(2);
			// A second request shortly after the first is expected to show nothing more.
			DDSportsEventManager.AddSportsEvent(DDSportsEvents.Show_Special_Offer_Dialog, SKUEnum.sku_starter_pack3);
			Frames(2);

			// Passing true also counts inactive dialogs, so a hidden second copy would show up
			// here.
			StarterPackSpecialOfferDialog[] shown = manager.GetComponentsInChildren<StarterPackSpecialOfferDialog>(true);
			Assert.Single(shown);
			Assert.True(shown[0].gameObject.activeSelf);
			Assert.True(GameManager.Instance.PlayerData.TimedBundleSeen.ContainsKey("sku_starter_pack3"));

			Button close = DialogButton(shown[0], "_closeButton");
			close.onClick.Invoke();
			Frames(180); // the game saves on its next save tick

			Assert.Equal(32, GameManager.Instance.PlayerData.gamePhase);
			Assert.Empty(StandInHost.Faults);
			// Restart reloads the saved data, which shows the new phase was written.
			Restart();
			Assert.Equal(32, GameManager.Instance.PlayerData.gamePhase);
		}

		[Fact]
		public void ThreeWinsInARowAgainstTheAIOrACarWonShortOfCoinsBringTheCoinOffers()
		{
			Boot();
			// The offer dialog prefab, as the scene wires it.
			var prefab = new GameObject("SpecialOfferDialog");
			prefab.SetActive(false);
			SpecialOfferDialog dialogPrefab = prefab.AddComponent<SpecialOfferDialog>();
			Wire(dialogPrefab, "SpecialOfferArea", Blank(prefab, "Area"));
			Wire(dialogPrefab, "PriceText", Child<Text>(prefab, "Price"));
			Wire(DialogManager.Instance, "_dialogs", new Dialog[] { dialogPrefab });

			// Match ends against the AI, as the football screen reports them: a loss breaks the run.
			foreach (DDSportsEvents result in new[] { DDSportsEvents.Game_Won_Against_AI, DDSportsEvents.Game_Won_Against_AI, DDSportsEvents.Game_Lost_Against_AI, DDSportsEvents.Game_Won_Against_AI, DDSportsEvents.Game_Won_Against_AI })
				DDSportsEventManager.AddSportsEvent(result);
			Frames(2);
			// A loss came before the last two wins, leaving a run of two, so no dialog exists, not
			// even an inactive one.
			Assert.Null(DialogManager.Instance.GetComponentInChildren<SpecialOfferDialog>(true));

			// The sixth result is the third win in a row.
			DDSportsEventManager.AddSportsEvent(DDSportsEvents.Game_Won_Against_AI);
			Frames(2);
			SpecialOfferDialog shown = DialogManager.Instance.GetComponentInChildren<SpecialOfferDialog>();
			Assert.True(shown != null && shown.gameObject.activeSelf);
			Assert.NotNull(shown.transform.Find("Area/CoinsRecruitOffer(Clone)"));
			DialogManager.Instance.CloseDialogWithBackButton();
			Frames(2);

			// A car won at the casino with under 300 coins left brings the coins challenger offer.
			GameManager.Instance.PlayerData.coins = 299;
			// 299 is one coin under the 300 limit.
			DDSportsEventManager.AddSportsEvent(DDSportsEvents.Car_Unlocked, (int)CarID.tiger);
			Frames(2);
			shown = DialogManager.Instance.GetComponentInChildren<SpecialOfferDialog>();
			Assert.True(shown != null && shown.gameObject.activeSelf);
			Assert.NotNull(shown.transform.Find("Area/CoinsChallengerOffer(Clone)"));
			Assert.Empty(StandInHost.Faults);
		}
	}
}
