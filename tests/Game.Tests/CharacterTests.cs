/*
 * Drives the character screens through whole flows on the booted game: the car carousel with its
 * upgrade panel and buy popups, the outfit dialog that picks and saves skins, and the dialog that
 * previews a newly gained skin. Each test builds its UI prefabs from bare GameObjects and fills
 * private fields by name through Wire and Child. It then acts through button clicks and sports
 * events, stepping frames with Frames so coroutines and dialog transitions run. Helpers register
 * art in Resources under fixed paths that Dispose clears afterwards, and each test ends by
 * asserting that no faults were recorded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class CharacterTests : OfflineGameTest, IDisposable
	{
		/// <summary>
		/// Maps each car and thumbnail path back to null before the base cleanup runs, so prefabs
		/// registered by one test are gone in the next; a path a test never filled is reset the
		/// same way.
		/// </summary>
		void IDisposable.Dispose()
		{
			Resources.Add("Cars/car5", null);
			Resources.Add("Cars/car7", null);
			Resources.Add("CarThumbnailsGenerated/Car11", null);
			Dispose();
		}

		/// <summary>The build's Resources "Cars/": car 5 and car 7, both in the shop's list.</summary>
		static void AddCars()
		{
			// The ids set the carousel order the first test relies on: item 0 is car 5 and item 1
			// is car 7.
			foreach (int id in new[] { 5, 7 })
			{
				CarBehavior car = SelectionTests.CarPrefab(id);
				car.unlockedBy = UnlockedBy.SlotMachine;
			}
		}

		/// <summary>The scene's AssetManager with the named sprites of its sprite sheet (blank here).</summary>
		internal static void AddAssetManager(params string[] sprites)
		{
			// The object is created inactive, and Unity wakes no component on an inactive object,
			// so AssetManager first runs its callbacks at SetActive(true), when the sprite list is
			// already filled.
			var go = new GameObject("AssetManager");
			go.SetActive(false);
			AssetManager assets = go.AddComponent<AssetManager>();
			// Each name is loaded from Sprites/ in Resources, and the array keeps the order of the
			// names passed in.
			assets.spriteReferences = Array.ConvertAll(sprites, name => Resources.Load<Sprite>("Sprites/" + name));
			go.SetActive(true);
		}

		/// <summary>
		/// Creates an empty named child under parent; the Transform.Find paths in the assertions
		/// depend on these names.
		/// </summary>
		static GameObject Part(string name, Transform parent)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent);
			return go;
		}

		/// <summary>
		/// Builds an inactive popup prefab with an Animator, a title, a hidden particle object and
		/// two buttons, the second holding Label and Price children; the first button goes into the
		/// private _button1Obj field through Wire.
		/// </summary>
		static GameObject PopupPrefab(string name)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			go.AddComponent<Animator>();
			Popup popup = go.AddComponent<Popup>();
			popup.titleObj = Child<Text>(go, "Title").gameObject;
			popup.button2Obj = Child<Button>(go, "Button2").gameObject;
			Part("Label", popup.button2Obj.transform);
			Part("Price", popup.button2Obj.transform);
			popup.uiParticleEffect = Part("Particles", go.transform);
			popup.uiParticleEffect.SetActive(false);
			Wire(popup, "_button1Obj", Child<Button>(go, "Button1").gameObject);
			return go;
		}

		/// <summary>
		/// Owns car 5 only and holds one coin less than car 7's price, so the first purchase must
		/// fail; after topping up to price + 10, buying leaves exactly 10 coins.
		/// </summary>
		[Fact]
		public void TheCarouselShowsTheUpgradePanelForAnOwnedCarAndBuysALockedOne()
		{
			AddCars();
			// upgradepoint2_5 is the picture the upgrade-point dialog is later asserted to show
			// for car 5 gaining 2 points.
			AddAssetManager("CheckButtonSmallUp", "CheckButtonSmallDown", "upgradepoint2_5");
			Boot();
			GameManager game = GameManager.Instance;
			// CHARACTERPRIZES is indexed by car id, so this is car 7's price.
			int price = DriveAheadStoreAssets.CHARACTERPRIZES[7];
			game.PlayerData.openCarIds.Clear();
			game.PlayerData.openCarIds.Add(5);
			game.PlayerData.coins = price - 1;

			// The menu canvas: the upgrade screen with its panel, and the buy popups.
			new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
			var canvas = new GameObject("Canvas");
			// Kept inactive while the handler and its screens are wired, and activated only once
			// every reference is set.
			canvas.SetActive(false);
			MenuHandler handler = canvas.AddComponent<MenuHandler>();
			CharacterUpgradeMenu upgrades = Screen<CharacterUpgradeMenu>("CharacterUpgrade", canvas.transform);
			upgrades.CharacterData = Part("CharacterData", upgrades.transform);
			upgrades.CharacterData.AddComponent<ShowHideUpgrade>();
			handler.characterUpgrades = upgrades.gameObject;
			handler.DirectBuyPopup = PopupPrefab("DirectBuy");
			handler.OutOfCoinsPopup = PopupPrefab("OutOfCoins");

			// The portrait carousel, its item prefab, the name label and the buy button.
			var item = new GameObject("PortraitItem");
			item.SetActive(false);
			CarSelectionScrollViewItem itemScript = item.AddComponent<CarSelectionScrollViewItem>();
			itemScript.nameObj = Child<Text>(item, "Name").gameObject;
			itemScript.infobuttonObj = Part("Info", item.transform);
			itemScript.imageObj = Child<Image>(item, "Image").gameObject;
			itemScript.questionMark = Part("QuestionMark", item.transform);
			var carouselObject = Part("Portraits", upgrades.transform);
			PortraitScrollView carousel = carouselObject.AddComponent<PortraitScrollView>();
			carousel.scrollViewItemPrefab = item;
			carousel.characterName = Child<Text>(carouselObject, "CharacterName");
			carousel.DirectBuy = Part("DirectBuy", upgrades.transform);
			carousel.DirectBuy.AddComponent<EmergeButtonScript>();
			Button buy = carousel.DirectBuy.AddComponent<Button>();
			Child<Text>(carousel.DirectBuy, "Price");
			canvas.SetActive(true);
			upgrades.gameObject.SetActive(true);
			// One frame lets the carousel start up from its item prefab before GoToItem is called.
			Frames(1);

			// The owned car comes first: its upgrade panel shows, the buy button does not.
			carousel.GoToItem(0, false);
			Assert.Equal(5, game.activeCharacter);
			Assert.True(upgrades.CharacterData.activeSelf);

			// The locked car: the panel hides and the buy button offers it at its price.
			carousel.GoToItem(1);
			// Thirty frames give the move to the second item time to finish before its state is
			// read.
			Frames(30);
			Assert.Equal(7, game.activeCharacter);
			Assert.False(upgrades.CharacterData.activeSelf);
			Assert.True(carousel.DirectBuy.activeSelf);
			Assert.Equal(price.ToString(), carousel.DirectBuy.GetComponentInChildren<Text>().text);
			Assert.Equal(LocalizationManager.Instance.GetString("locked"), carousel.characterName.text);

			// Too few coins: the out-of-coins popup instead; cancelling gives the carousel back.
			buy.onClick.Invoke();
			// Without includeInactive, GetComponentInChildren finds only active components, so
			// this returns the popup now shown under the canvas.
			Popup noCoins = handler.GetComponentInChildren<Popup>();
			Assert.Equal("OutOfCoins(Clone)", noCoins.name);
			Assert.False(carousel.touchEnabled);
			noCoins.transform.Find("Button1").GetComponent<Button>().onClick.Invoke();
			Assert.True(carousel.touchEnabled);
			// Cancelling charges nothing and unlocks nothing.
			Assert.Equal(price - 1, game.PlayerData.coins);
			Assert.DoesNotContain(7, game.PlayerData.openCarIds);
			// Unity destroys objects at the end of a frame, so this frame clears the cancelled
			// popup before the next lookup.
			Frames(1);

			game.PlayerData.coins = price + 10;
			buy.onClick.Invoke();
			Popup offer = handler.GetComponentInChildren<Popup>();
			Assert.Equal("DirectBuy(Clone)", offer.name);
			Assert.False(carousel.touchEnabled);
			offer.button2Obj.GetComponent<Button>().onClick.Invoke();
			// price + 10 minus the price leaves 10.
			Assert.Equal(10, game.PlayerData.coins);
			Assert.Contains(7, game.PlayerData.openCarIds);
			Assert.Equal(LocalizationManager.Instance.GetString("new_character"), offer.titleObj.GetComponent<Text>().text);
			// The same second button that bought the car now closes the popup, whose title has
			// turned to the new-character text.
			offer.button2Obj.GetComponent<Button>().onClick.Invoke();
			Assert.True(carousel.touchEnabled);
			Frames(1);
			// Unity's overloaded == reports a destroyed object as null, which Assert.Null would
			// not detect on the managed reference.
			Assert.True(offer == null);

			// Upgrade points won: the dialog shows the count with its picture.
			var dialogPrefab = new GameObject("UpgradePointGainedDialog");
			dialogPrefab.SetActive(false);
			UpgradePointGainedDialog dialog = dialogPrefab.AddComponent<UpgradePointGainedDialog>();
			Wire(dialog, "_closeButton", Child<Button>(dialogPrefab, "Close"));
			Wire(dialog, "CarThumbnail", Child<Image>(dialogPrefab, "Thumbnail").gameObject);
			Wire(dialog, "text", Child<Text>(dialogPrefab, "Text"));
			// DialogManager's private dialog list is replaced with this single prefab, so the
			// event can only open this dialog.
			Wire(DialogManager.Instance, "_dialogs", new Dialog[] { dialog });
			// The event carries car id 5 and a count of 2; the text shows the count, and the
			// asserted picture is one of the sprites given to AddAssetManager.
			DDSportsEventManager.AddSportsEvent(DDSportsEvents.Upgrade_Points_Gained, new[] { 5, 2 });
			// Two frames let the event be handled and the dialog be shown.
			Frames(2);
			UpgradePointGainedDialog shown = DialogManager.Instance.GetComponentInChildren<UpgradePointGainedDialog>();
			Assert.True(shown.gameObject.activeSelf);
			Assert.Equal(LocalizationManager.Instance.GetFormattedString("x_upgrade_points_gained", "2"), shown.transform.Find("Text").GetComponent<Text>().text);
			Assert.Equal("upgradepoint2_5", shown.transform.Find("Thumbnail").GetComponent<Image>().sprite.name);
			Assert.Empty(StandInHost.Faults);
		}

		/// <summary>A sprite object of a skin set (art), an asset that scene loads leave alone.</summary>
		static SkinPart SkinPart(string id)
		{
			// DontDestroyOnLoad keeps the part prefab alive through Restart's scene loads, since
			// the skin sets keep referring to it.
			var prefab = new GameObject(id);
			prefab.AddComponent<SpriteRenderer>();
			Object.DontDestroyOnLoad(prefab);
			return new SkinPart(id, prefab);
		}

		/// <summary>The tiger's thumbnail prefab (art): a blank object with the skin anchors, the helmet's on its child.</summary>
		static void AddTigerThumbnail()
		{
			var thumbnail = new GameObject("Car11");
			thumbnail.SetActive(false);
			// Expects CarSkinAnchors to start with an anchor named Helmet; List.Find returns null
			// when there is none, and this line would then throw.
			thumbnail.AddComponent<CarSkinAnchors>().Anchors.Find(a => a.AnchorName == "Helmet").AnchorPoint = Part("Helmet", thumbnail.transform).transform;
			Object.DontDestroyOnLoad(thumbnail);
			// This path is the one Dispose resets to null.
			Resources.Add("CarThumbnailsGenerated/Car11", thumbnail);
		}

		/// <summary>
		/// The tiger's third skin set, still to earn, beside the boot scene's two from the store: a part on each anchor
		/// its skin groups name.
		/// </summary>
		static void AddGoldTigerSkin()
		{
			SkinManager skins = SkinManager.Instance;
			var parts = new List<SkinSet.SkinPartGroup>();
			// One group per anchor key, each holding a single part named Gold plus the key, e.g.
			// GoldHelmet, which the helmet tab later shows as GoldHelmet(Clone).
			foreach (string key in new[] { "CarBody", "DriverTorso", "Helmet", "TyreFront", "TyreBack", "Trail", "JumpEffect" })
				parts.Add(new SkinSet.SkinPartGroup(key, new List<SkinPart> { SkinPart("Gold" + key) }));
			// AllSkinsets is private and its entries are read only as object, so reflection reads
			// each entry's Character and Skinsets fields; only the tiger's entry gets the new set.
			foreach (object entry in (IList)typeof(SkinManager).GetField("AllSkinsets", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(skins))
				if ((CarID)entry.GetType().GetField("Character").GetValue(entry) == CarID.tiger)
					((List<SkinSet>)entry.GetType().GetField("Skinsets").GetValue(entry)).Add(new SkinSet("GoldtigerSkin", SkinUnlockType.Earned, parts));
			// Init is an enumerator, and draining it here rebuilds the manager's data in place,
			// new set included, without waiting for frames.
			IEnumerator reload = skins.Init();
			while (reload.MoveNext()) { }
		}

		/// <summary>
		/// Takes the newest UTC write time of any file under dataDir whose name does not end in
		/// PlayerPrefs, and reports whether it is later than lastWrite. It then stores that time
		/// back into lastWrite, so each call compares against the previous one. With no files it
		/// returns false and resets lastWrite to DateTime.MinValue.
		/// </summary>
		static bool SaveFileWritten(string dataDir, ref DateTime lastWrite)
		{
			DateTime now = DateTime.MinValue;
			foreach (string file in System.IO.Directory.GetFiles(dataDir, "*", System.IO.SearchOption.AllDirectories))
				if (!file.EndsWith("PlayerPrefs") && System.IO.File.GetLastWriteTimeUtc(file) > now) now = System.IO.File.GetLastWriteTimeUtc(file);
			bool written = now > lastWrite;
			lastWrite = now;
			return written;
		}

		/// <summary>
		/// A changed body skin writes the save, an unchanged reopening does not, and the chosen
		/// skin is still there after a Restart.
		/// </summary>
		[Fact]
		public void TheOutfitDialogPutsOnAnUnlockedSkinAndSavesOnlyAChangedOutfit()
		{
			Boot();
			AddGoldTigerSkin();
			AddTigerThumbnail();
			GameManager game = GameManager.Instance;
			var closedEvents = new List<object>();
			// Collects SkinCustomizationClosed events so that each close can be checked to fire
			// exactly one.
			DDEventManager<DDSportsEventManager>.AddObserver(() => "test", e => closedEvents.Add(e), DDSportsTournamentEvents.SkinCustomizationClosed.ToString());

			// The dialog prefab: its close button and the menu with the thumbnail slot template.
			var prefab = new GameObject("CustomizeSkinDialog");
			prefab.SetActive(false);
			CustomizeSkinDialog dialogPrefab = prefab.AddComponent<CustomizeSkinDialog>();
			Wire(dialogPrefab, "_closeButton", Child<Button>(prefab, "Close"));
			CustomSkinMenuController menuPrefab = Child<CustomSkinMenuController>(prefab, "Menu");
			Wire(menuPrefab, "_thumbnailContainer", Part("Thumbnails", menuPrefab.transform).transform);
			Button template = Child<Button>(menuPrefab.gameObject, "Slot");
			// The slot template stays hidden, and the visible thumbnails are copies made from it.
			template.gameObject.SetActive(false);
			Wire(menuPrefab, "_thumbnailTemplate", template);
			// Only the Car and Helmet tabs are wired, and the test switches between just these
			// two.
			Wire(menuPrefab, "_skinPartToggles", new List<CustomSkinMenuController.SkinPartToggle>
			{
				new CustomSkinMenuController.SkinPartToggle { Group = SkinGroups.Car, Button = Child<Button>(menuPrefab.gameObject, "CarTab") },
				new CustomSkinMenuController.SkinPartToggle { Group = SkinGroups.Helmet, Button = Child<Button>(menuPrefab.gameObject, "HelmetTab") },
			});
			Wire(DialogManager.Instance, "_dialogs", new Dialog[] { dialogPrefab });

			// Opened from car selection for player 1's tiger: the body skins, the one still to earn locked.
			bool closed = false;
			CustomizeSkinDialog dialog = DialogManager.Instance.GetDialog<CustomizeSkinDialog>();
			dialog.Show(CarID.tiger, true, () => closed = true);
			Frames(2);
			Assert.True(dialog.gameObject.activeSelf);
			Transform slots = dialog.transform.Find("Menu/Thumbnails");
			Assert.True(slots.Find("RedtigerSkin").GetComponent<Button>().interactable);
			// The set still to be earned shows up as a slot but cannot be clicked.
			Assert.False(slots.Find("GoldtigerSkin").GetComponent<Button>().interactable);
			slots.Find("GoldtigerSkin").GetComponent<Button>().onClick.Invoke();
			// Invoking the locked slot's onClick directly still leaves the default body on.
			Assert.Equal("DefaulttigerSkin", SkinManager.Instance.GetCharacterSkinId(SkinGroups.Car, CarID.tiger));
			slots.Find("RedtigerSkin").GetComponent<Button>().onClick.Invoke();
			Assert.Equal("RedtigerSkin", SkinManager.Instance.GetCharacterSkinId(SkinGroups.Car, CarID.tiger));

			// The helmet tab shows the helmets, each on its own thumbnail car.
			dialog.transform.Find("Menu/HelmetTab").GetComponent<Button>().onClick.Invoke();
			Frames(1);
			// Each helmet slot holds its own Car11 copy with the helmet part placed on its Helmet
			// anchor.
			Assert.NotNull(slots.Find("DefaulttigerSkin/Car11(Clone)/Helmet/DefaulttigerSkinHelmet(Clone)"));
			Assert.NotNull(slots.Find("RedtigerSkin/Car11(Clone)/Helmet/RedtigerSkinHelmet(Clone)"));
			Assert.NotNull(slots.Find("GoldtigerSkin/Car11(Clone)/Helmet/GoldHelmet(Clone)"));
			// The thumbnail registered in Resources itself stays bare: parts go only onto the
			// copies.
			Assert.Equal(0, ((GameObject)Resources.Load("CarThumbnailsGenerated/Car11")).transform.Find("Helmet").childCount);

			// Closing (the back button): the callback, the event, and the changed outfit saved.
			DateTime lastWrite = DateTime.MinValue;
			// The first call only records a baseline time, and its result is ignored.
			SaveFileWritten(DataDir, ref lastWrite);
			DialogManager.Instance.CloseDialogWithBackButton();
			Frames(2);
			Assert.True(closed);
			Assert.Single(closedEvents);
			Assert.True(dialog == null);
			// Closing after a change wrote a save file later than the baseline.
			Assert.True(SaveFileWritten(DataDir, ref lastWrite));

			// The car in a match wears it: the red body on its body anchor.
			var car = new GameObject("tiger");
			CarSkinAnchors anchors = car.AddComponent<CarSkinAnchors>();
			// Only three anchors are given, so the trail and jump-effect groups have nowhere to go
			// on this car.
			anchors.Anchors = new List<CarSkinAnchors.SkinAnchor>
			{
				new CarSkinAnchors.SkinAnchor("CarBody", Part("Body", car.transform).transform),
				new CarSkinAnchors.SkinAnchor("Helmet", Part("Helmet", car.transform).transform),
				new CarSkinAnchors.SkinAnchor("TyreFront", Part("Tyre", car.transform).transform),
			};
			SkinManager.Instance.LoadCustomOutfit(anchors, (int)CarID.tiger, true);
			// The body wears the red set chosen in the dialog, while the helmet, never changed,
			// keeps the default.
			Assert.NotNull(car.transform.Find("Body/RedtigerSkinCarBody(Clone)"));
			Assert.NotNull(car.transform.Find("Helmet/DefaulttigerSkinHelmet(Clone)"));

			// Opened and closed again without a change: nothing is saved.
			dialog = DialogManager.Instance.GetDialog<CustomizeSkinDialog>();
			dialog.Show(CarID.tiger, true);
			Frames(2);
			DialogManager.Instance.CloseDialogWithBackButton();
			Frames(2);
			// Two closes, two events: one per close.
			Assert.Equal(2, closedEvents.Count);
			Assert.False(SaveFileWritten(DataDir, ref lastWrite));

			Restart();
			// The outfit is stored under the key tigerP1, and after the reload its Car group still
			// holds RedtigerSkin.
			Assert.Equal("RedtigerSkin", GameManager.Instance.PlayerData.CustomOutfits["tigerP1"].SkinsetGroupToSkinsetID[SkinGroups.Car]);
			Assert.Empty(StandInHost.Faults);
		}

		/// <summary>
		/// A Car_Skin_Gained event for the tiger's RedtigerSkin in the Helmet group opens the
		/// skin-gained dialog with the helmet title and a live preview.
		/// </summary>
		[Fact]
		public void AGainedSkinOpensItsPreviewWithTheTitleOfItsGroup()
		{
			AddTigerThumbnail();
			Boot();
			var prefab = new GameObject("SkinGainedDialog");
			prefab.SetActive(false);
			SkinGainedDialog dialogPrefab = prefab.AddComponent<SkinGainedDialog>();
			var camera = new GameObject("SlotCamera");
			camera.SetActive(false);
			camera.AddComponent<Camera>();
			// The slot camera prefab is an inactive Camera object that also carries
			// SkinpartSlotCamera.
			Wire(dialogPrefab, "_skinPartSlotCameraPrefab", camera.AddComponent<SkinpartSlotCamera>());
			Wire(dialogPrefab, "_previewImage", Child<RawImage>(prefab, "Preview"));
			Wire(dialogPrefab, "_title", Child<Text>(prefab, "Title"));
			Wire(dialogPrefab, "_closeButton", Child<Button>(prefab, "Close"));
			Wire(DialogManager.Instance, "_dialogs", new Dialog[] { dialogPrefab });

			// All event arguments are strings, so the car id is passed as its number in text.
			DDSportsEventManager.AddSportsEvent(DDSportsEvents.Car_Skin_Gained, new[] { ((int)CarID.tiger).ToString(), "RedtigerSkin", "Helmet" });
			Frames(2);

			SkinGainedDialog dialog = DialogManager.Instance.GetComponentInChildren<SkinGainedDialog>();
			Assert.True(dialog.gameObject.activeSelf);
			Assert.Equal(LocalizationManager.Instance.GetString("helmet_skin_unlocked"), dialog.transform.Find("Title").GetComponent<Text>().text);
			RawImage preview = dialog.transform.Find("Preview").GetComponent<RawImage>();
			// Passing true lets GetComponentInChildren also return a disabled camera.
			Camera slotCamera = GameObject.Find("Preview Slot").GetComponentInChildren<Camera>(true);
			Assert.NotNull(preview.texture);
			// The preview and the slot camera share one texture, so the image shows what that
			// camera renders.
			Assert.Same(preview.texture, slotCamera.targetTexture);

			// Closing removes the preview with it.
			DialogManager.Instance.CloseDialogWithBackButton();
			Frames(2);
			Assert.True(dialog == null);
			// GameObject.Find returns only active objects, and after closing no Preview Slot
			// object is left.
			Assert.Null(GameObject.Find("Preview Slot"));
			Assert.Empty(StandInHost.Faults);
		}
	}
}
