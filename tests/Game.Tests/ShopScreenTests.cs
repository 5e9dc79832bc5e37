using System.Collections.Generic;
using System.Reflection;
using NewIAPSetup;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utils;
using Xunit;

namespace Game.Tests
{
	public class ShopScreenTests : OfflineGameTest
	{
		/// <summary>The event the screen's Show animation calls at its end.</summary>
		static void Shown(GameObject screen)
		{
			typeof(MenuScreenBase).GetMethod("InTransitionFinished", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(screen.GetComponent<MenuScreenBase>(), null);
		}

		static AnimationCurve Linear()
		{
			return new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));
		}

		/// <summary>
		/// The shop screen as the menu scene holds it: the screen with its drone menu and the casino drone prefab,
		/// and the new shop with one expandable slot whose toggled element swaps a summary for the pack's details.
		/// </summary>
		static GameObject ShopScreen(GameObject canvas, out IAPSlot slot)
		{
			GameObject shop = Screen<MainIAPMenu>("IAPShopMenu", canvas.transform).gameObject;
			Child<RectTransform>(shop, "AnimateFromTop");
			var casino = new GameObject("CasinoDrone");
			casino.SetActive(false);
			casino.AddComponent<RectTransform>();
			casino.AddComponent<DroneMenuItem>().moveCurve = Linear();
			DroneMenuHandler drones = shop.AddComponent<DroneMenuHandler>();
			var layout = new GameObject("Layout");
			layout.transform.SetParent(shop.transform);
			Child<RectTransform>(layout, "Slot0");
			drones.layouts = new[] { layout };
			drones.prefabCasinoDrone = casino;

			GameObject newShop = Child<RectTransform>(shop, "NewIAPShop").gameObject;
			newShop.AddComponent<NewIAPShop>();
			GameObject slotObject = Child<RectTransform>(newShop, "CoinPackSlot").gameObject;
			slotObject.AddComponent<Canvas>();
			slot = slotObject.AddComponent<IAPSlot>();
			Child<Button>(slotObject, "Open");
			ToggledElement toggled = Child<ToggledElement>(slotObject, "Toggled");
			GameObject summary = Child<RectTransform>(toggled.gameObject, "Summary").gameObject;
			GameObject details = Child<RectTransform>(toggled.gameObject, "Details").gameObject;
			Wire(toggled, "_shownWhenOn", new[] { details });
			Button buyButton = Child<Button>(details, "BuyButton");
			IAPSlotDirectBuy buy = buyButton.gameObject.AddComponent<IAPSlotDirectBuy>();
			Wire(buy, "Interaction", buyButton);
			Wire(buy, "SKU", SKUEnum.sku_refresh_tickets);
			Wire(buy, "location", "Shop");
			Wire(toggled, "_shownWhenOff", new[] { summary });
			Wire(slot, "_inEasing", Linear());
			Wire(slot, "_outEasing", Linear());
			Wire(slot, "_inAnimationLength", 0.25f);
			Wire(slot, "_outAnimationLength", 0.25f);
			Wire(slot, "_playInAnimationsParallel", false); // this slot has no animated elements to wait for
			return shop;
		}

		/// <summary>The ticket pack dialog prefab: its buy button for a ticket refill, closing the dialog on a buy.</summary>
		static TicketPackDialog TicketPackPrefab()
		{
			var prefab = new GameObject("TicketPackDialog");
			prefab.SetActive(false);
			TicketPackDialog dialog = prefab.AddComponent<TicketPackDialog>();
			Button button = Child<Button>(prefab, "BuyButton");
			IAPSlotDirectBuy buy = button.gameObject.AddComponent<IAPSlotDirectBuy>();
			Text price = Child<Text>(button.gameObject, "Price");
			Wire(buy, "Interaction", button);
			Wire(buy, "prices", new List<Text> { price });
			Wire(buy, "SKU", SKUEnum.sku_refresh_tickets);
			Wire(buy, "location", "TicketPack");
			Wire(buy, "TryToClosePopup", true);
			return dialog;
		}

		static LoadingDialog LoadingPrefab()
		{
			var prefab = new GameObject("LoadingDialog");
			prefab.SetActive(false);
			LoadingDialog dialog = prefab.AddComponent<LoadingDialog>();
			Wire(dialog, "_title", Child<Text>(prefab, "Title"));
			Wire(dialog, "_desc", Child<Text>(prefab, "Desc"));
			Wire(dialog, "_smallPrint", Child<Text>(prefab, "SmallPrint"));
			return dialog;
		}

		[Fact]
		public void TheShopStampsItsPacksOnEntryItsSlotsExpandAndAPackDialogsBuyWaitsForTheStore()
		{
			Boot();
			GameManager game = GameManager.Instance;
			game.PlayerData.gamePhase = 11;
			game.initialMenuOrder.Clear();
			game.initialMenuOrder.Add(Menus.GameModesMenu);
			Assert.Equal(2017, game.PlayerData.starterPackStartDate.Year); // not yet stamped

			// The menu scene: its background, the canvas with the menu handler, the game modes screen and the shop.
			var background = new GameObject("MenuBackground");
			background.SetActive(false);
			MenuBackgroundScript backgrounds = background.AddComponent<MenuBackgroundScript>();
			Wire(backgrounds, "Backgrounds", new List<SportsBackground>());
			Wire(backgrounds, "SpecialBackgrounds", new List<SportsBackground>());
			background.SetActive(true);
			MenuHandler handler = MenuScreenTests.GameModesCanvas();
			GameObject canvas = handler.gameObject;
			handler.iapShopMenuObj = ShopScreen(canvas, out IAPSlot slot);
			handler.Sidebar = Child<RectTransform>(canvas, "Sidebar").gameObject;
			handler.Sidebar.SetActive(false);
			handler.NavigationBar = Child<NavigationBarScript>(canvas, "NavigationBar").gameObject;
			handler.coinMeter = new GameObject("CoinMeter");
			handler.testingMenu = new GameObject("TestingMenu");
			handler.testingMenu.SetActive(false);
			Child<NewBobbleheadUIScript>(canvas, "Bobblehead");
			Button shopButton = Child<Button>(handler.gameModesMenu, "ShopButton");
			Wire(shopButton.gameObject.AddComponent<LaunchMenuButton>(), "_menuToLaunch", Menus.IAPShop);
			canvas.SetActive(true);
			var init = handler.Init();
			while (init.MoveNext()) { }
			Frames(1);
			Shown(handler.gameModesMenu);

			// Entering: Awake stamps the three packs' start dates, WillEnterMenu moves the first-time flow on and
			// brings the casino drone in once the store is ready, DidEnterMenu shows the sidebar and logs the first visit.
			UnityEngine.Analytics.Analytics.CustomEvents.Clear();
			shopButton.onClick.Invoke();
			Frames(2);
			Shown(handler.iapShopMenuObj);
			Assert.Same(handler.iapShopMenuObj, handler.GetCurrentMenu());
			Assert.Equal(System.DateTime.Now.Date, game.PlayerData.starterPackStartDate.Date);
			Assert.Equal(System.DateTime.Now.Date, game.PlayerData.basketballPackStartDate.Date);
			Assert.Equal(System.DateTime.Now.Date, game.PlayerData.characterPack1StartDate.Date);
			Assert.Contains("starter_pack_promo", game.PlayerData.seenGuideItems);
			Assert.Equal(12, game.PlayerData.gamePhase);
			Assert.False(game.PlayerData.firstTimeInStore);
			Assert.True(handler.Sidebar.activeSelf);
			Transform drone = handler.iapShopMenuObj.transform.Find("AnimateFromTop").GetChild(0);
			Assert.True(drone.gameObject.activeSelf);
			Assert.Contains(UnityEngine.Analytics.Analytics.CustomEvents, e => e.Key == "General" && e.Value.TryGetValue("Value", out object value) && (string)value == "FirstTimeInStore");

			// A slot: a click expands it to the whole shop and shows the pack's details.
			GameObject details = slot.transform.Find("Toggled/Details").gameObject;
			GameObject summary = slot.transform.Find("Toggled/Summary").gameObject;
			Assert.False(details.activeSelf);
			slot.transform.Find("Open").GetComponent<Button>().onClick.Invoke();
			Frames(20);
			RectTransform rect = slot.GetComponent<RectTransform>();
			Assert.Equal(Vector2.zero, rect.anchorMin);
			Assert.Equal(Vector2.one, rect.anchorMax);
			Assert.True(details.activeSelf);
			Assert.False(summary.activeSelf);
			Assert.Same(slot, Object.FindObjectOfType<NewIAPShop>().ActiveSlot);
			Assert.Equal(10, slot.GetComponent<Canvas>().sortingOrder);

			// The open slot's buy raises BuyItem with its SKU and location; the loading notice shown meanwhile closes
			// when the store answers (unpaid here: nothing is granted).
			Wire(DialogManager.Instance, "_dialogs", new Dialog[] { TicketPackPrefab(), LoadingPrefab() });
			var bought = new List<string[]>();
			DDSportsEventManager.AddObserver(() => "ShopScreenTestsBuy", e => bought.Add((string[])e.EventObject), DDSportsEvents.BuyItem);
			bool loadingOpenWhenAnswered = false;
			LoadingDialog loading = null;
			DDSportsEventManager.AddObserver(() => "ShopScreenTestsAnswer", e => loadingOpenWhenAnswered = loading != null && loading.gameObject.activeSelf, DDSportsEvents.Store_Answered);
			int tickets = game.PlayerData.tickets;
			details.transform.Find("BuyButton").GetComponent<Button>().onClick.Invoke();
			loading = DialogManager.Instance.GetDialog<LoadingDialog>();
			loading.Show("Store", "Waiting for the store", string.Empty);
			Frames(5);
			Assert.Equal(new[] { "sku_refresh_tickets", "Shop" }, Assert.Single(bought));
			Assert.True(loadingOpenWhenAnswered);
			Assert.True(loading == null);
			Assert.Equal(tickets, game.PlayerData.tickets);

			// The back key closes the open slot first; the shop stays.
			Input.StandInButtonsDown.Add("Cancel");
			try { Frames(1); }
			finally { Input.StandInButtonsDown.Remove("Cancel"); }
			Frames(20);
			Assert.False(slot.IsSlotActive);
			Assert.Null(Object.FindObjectOfType<NewIAPShop>().ActiveSlot);
			Assert.True(summary.activeSelf);
			Assert.False(details.activeSelf);
			Assert.Equal(5, slot.GetComponent<Canvas>().sortingOrder);
			Assert.Same(handler.iapShopMenuObj, handler.GetCurrentMenu());

			// The ticket counter opens the ticket pack dialog with the store's price; its buy closes it and raises
			// BuyItem with the pack's SKU and location.
			var counterObject = new GameObject("TicketCounter");
			counterObject.SetActive(false);
			TicketCountUpdater counter = counterObject.AddComponent<TicketCountUpdater>();
			Wire(counter, "TicketText", Child<Text>(counterObject, "TicketText"));
			Wire(counter, "itemImage", new GameObject("TicketImage"));
			counterObject.SetActive(true);
			counter.OnClickTickets();
			Frames(2);
			TicketPackDialog pack = DialogManager.Instance.GetComponentInChildren<TicketPackDialog>();
			Assert.True(pack.gameObject.activeSelf);
			Assert.Equal(IAPManager.Instance.GetPriceAndCurrency("sku_refresh_tickets"), pack.transform.Find("BuyButton/Price").GetComponent<Text>().text);
			pack.transform.Find("BuyButton").GetComponent<Button>().onClick.Invoke();
			Frames(5);
			Assert.Equal(new[] { "sku_refresh_tickets", "TicketPack" }, bought[1]);
			Assert.True(pack == null);
			Assert.Equal(tickets, game.PlayerData.tickets);
			Assert.Empty(StandInHost.Faults);
		}

		static OfferBase Offer(string id)
		{
			var prefab = new GameObject(id);
			prefab.SetActive(false);
			prefab.AddComponent<RectTransform>();
			OfferBase offer = ScriptableObject.CreateInstance<OfferBase>();
			Wire(offer, "_id", id);
			Wire(offer, "_offerPrefab", prefab);
			return offer;
		}

		static string OfferShown(Transform container)
		{
			Assert.Equal(1, container.childCount);
			return container.GetChild(0).name;
		}

		[Fact]
		public void TheRotatingOfferMovesToTheNextAfterItsIntervalAndWrapsAround()
		{
			Boot();
			GameManager game = GameManager.Instance;
			// The offer data asset: two offers, rotating every 2 s of the game's clock.
			OfferData data = ScriptableObject.CreateInstance<OfferData>();
			Wire(data, "_id", "rotating_offer");
			Wire(data, "_secondsBetweenRotations", 2f);
			Wire(data, "_listOfOffers", new List<OfferBase> { Offer("coins_offer"), Offer("energy_offer") });
			Wire(DDDatabase.Instance, "_offerData", data);
			Wire(DDDatabase.Instance, "_offerDataDebug", data);

			// With no offer saved, the first comes in once the interval has passed; it is saved with its time.
			Assert.True(StandInHost.StepUntil(() => game.GetString("rotating_offer") == "coins_offer", 360));
			int rotatedAt = game.GetInt("rotating_offer");
			Assert.Equal((int)Time.time, rotatedAt);

			// The menu's offer panel shows the active offer.
			var panel = new GameObject("OfferRotator");
			panel.SetActive(false);
			OfferRotator rotator = panel.AddComponent<OfferRotator>();
			Transform container = Child<RectTransform>(panel, "OfferContainer").transform;
			Wire(rotator, "OfferContainer", container);
			panel.SetActive(true);
			Frames(2);
			Assert.Equal("coins_offer(Clone)", OfferShown(container));

			// Within the interval it stays; past it the next offer is saved and replaces the shown one.
			Assert.True(StandInHost.StepUntil(() => game.GetString("rotating_offer") != "coins_offer", 300));
			Assert.Equal("energy_offer", game.GetString("rotating_offer"));
			Assert.True((int)Time.time - rotatedAt > 2);
			Assert.True((int)Time.time - rotatedAt <= 4);
			Frames(90); // the old offer shrinks away over a second
			Assert.Equal("energy_offer(Clone)", OfferShown(container));
			Assert.Same(data.ListOfOffers[1], OfferManager.Instance.GetActiveOffer());

			// After the last offer the rotation starts again from the first.
			Assert.True(StandInHost.StepUntil(() => game.GetString("rotating_offer") == "coins_offer", 300));
			Frames(90);
			Assert.Equal("coins_offer(Clone)", OfferShown(container));
			Assert.Empty(StandInHost.Faults);
		}
	}
}
