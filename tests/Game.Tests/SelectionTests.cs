using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class SelectionTests : OfflineGameTest, IDisposable
	{
		/// <summary>The build's Resources "Cars/" and "Levels/": a few car and arena prefabs the data load reads at boot, the cars in the lists.</summary>
		static void AddCarsAndArenas()
		{
			foreach (int id in new[] { 5, 7 }) CarPrefab(id).unlockedBy = Utils.UnlockedBy.SlotMachine;
			var arenaPrefab = new GameObject("level51");
			arenaPrefab.SetActive(false);
			Arena arena = arenaPrefab.AddComponent<Arena>();
			arena.id = 51;
			arena.nameKey = "level51";
			Resources.Add("Levels/level51", arenaPrefab);
		}

		/// <summary>A car prefab of the build's Resources "Cars/": the car's behaviour with its id and name keys.</summary>
		internal static CarBehavior CarPrefab(int id)
		{
			var prefab = new GameObject("car" + id);
			prefab.SetActive(false);
			CarBehavior car = prefab.AddComponent<CarBehavior>();
			car.id = id;
			car.nameKey = "car" + id;
			car.localizationKey = "car" + id;
			UnityEngine.Object.DontDestroyOnLoad(prefab); // an asset, not an object of the scene the boot leaves
			Resources.Add("Cars/car" + id, prefab);
			return car;
		}

		void IDisposable.Dispose()
		{
			Resources.Add("Cars/car5", null);
			Resources.Add("Cars/car7", null);
			Resources.Add("Levels/level51", null);
			Resources.Add("CarThumbnailsGenerated/Car5", null);
			Resources.Add("CarThumbnailsGenerated/Car7", null);
			Dispose();
		}

		static GameObject Child(string name, Transform parent)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent);
			return go;
		}

		/// <summary>
		/// The car lists' art: the item prefab (name, info button, question mark, flat image), each car's built
		/// sprites, and each car's thumbnail prefab with its skin anchors, each on a child of its name.
		/// </summary>
		static GameObject AddCarListArt()
		{
			CharacterTests.AddAssetManager("car5_blue_built", "car5_red_built", "car7_blue_built", "car7_red_built");
			foreach (int id in new[] { 5, 7 })
			{
				var thumbnail = new GameObject("Car" + id);
				thumbnail.SetActive(false);
				foreach (CarSkinAnchors.SkinAnchor anchor in thumbnail.AddComponent<CarSkinAnchors>().Anchors) anchor.AnchorPoint = Child(anchor.AnchorName, thumbnail.transform).transform;
				Resources.Add("CarThumbnailsGenerated/Car" + id, thumbnail);
			}
			var prefab = new GameObject("CarItem");
			prefab.SetActive(false);
			CarSelectionScrollViewItem item = prefab.AddComponent<CarSelectionScrollViewItem>();
			item.nameObj = Child("Name", prefab.transform);
			item.nameObj.AddComponent<Text>();
			item.infobuttonObj = Child("Info", prefab.transform);
			item.questionMark = Child("QuestionMark", prefab.transform);
			item.imageObj = Child("Image", prefab.transform);
			item.imageObj.AddComponent<SpriteRenderer>();
			return prefab;
		}

		/// <summary>A car list's scene objects: its item prefab, its player's portrait, the name label with its buy button, the change-skin button.</summary>
		static void WireCarList(CarScrollView list, int playerIndex, GameObject itemPrefab)
		{
			list.playerIndex = playerIndex;
			list.scrollViewItemPrefab = itemPrefab;
			GameObject portrait = Child("Portrait", list.transform);
			portrait.AddComponent<Image>();
			if (playerIndex == 1) list.p1Portrait = portrait; else list.p2Portrait = portrait;
			list.currentItemName = Child("Name", list.transform).AddComponent<Text>();
			Child("Buy", list.currentItemName.transform).AddComponent<EmergeButtonScript>();
			Wire(list, "_changeSkinButton", Child("ChangeSkin", list.transform).AddComponent<Base.ChangeSkinButton>());
		}

		/// <summary>The anchor of the car's thumbnail in the list's item for that car.</summary>
		static Transform ThumbnailAnchor(GameObject list, int carId, string anchor)
		{
			foreach (CarSelectionScrollViewItem item in list.GetComponentsInChildren<CarSelectionScrollViewItem>(true))
				if (item.objectId == carId) return item.transform.Find("Car" + carId + "(Clone)/" + anchor);
			return null;
		}

		[Fact]
		public void PlayStartsTheVersusMatchWithTheChosenCarsAndArena()
		{
			AddCarsAndArenas();
			Boot();
			GameManager game = GameManager.Instance;
			game.PlayerData.gamePhase = 40;
			game.matchSettings.p1AIOn = false; // two players: both lists show
			game.matchSettings.p2AIOn = false;

			// The car selection screen on the menu canvas, with its lists and buttons.
			new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
			var canvas = new GameObject("Canvas");
			var menuObject = new GameObject("CarSelectionMenu");
			menuObject.SetActive(false);
			menuObject.transform.SetParent(canvas.transform);
			menuObject.AddComponent<Animator>();
			menuObject.AddComponent<CanvasGroup>();
			CarSelectionMenu menu = menuObject.AddComponent<CarSelectionMenu>();
			Transform t = menuObject.transform;
			GameObject arenas = Child("Arenas", t); arenas.SetActive(false); arenas.AddComponent<ArenaScrollView>();
			GameObject blue = Child("Blue", t); blue.SetActive(false); blue.AddComponent<CarScrollView>();
			GameObject red = Child("Red", t); red.SetActive(false); red.AddComponent<CarScrollView>();
			menu.scrollViewArenas = arenas;
			menu.scrollViewCarsBlue = blue;
			menu.scrollViewCarsRed = red;
			menu.startGameButton = Child("Start", t);
			menu.startGameButton.AddComponent<SoundButton>();
			menu.BackButton = Child("Back", t);
			menu.SportsTypePopUp = Child("SportsType", t);
			menu.ThemeButtonTutorial = Child("ThemeTutorial", t);
			menu.tapToJoinButton = Child("TapToJoin", t);
			menu.useCPUButton = Child("UseCPU", t);
			menu.P2CarName = Child("P2CarName", t);
			Child("Buy", menu.P2CarName.transform).AddComponent<EmergeButtonScript>();
			menu.chooseHelmetButton = Child("ChooseHelmet", t);
			menu.chooseHelmetButton.AddComponent<SoundButton>();
			menu.chooseHelmetButton.AddComponent<Image>();
			menu.scrollViewRedArrowsContainer = Child("RedArrows", t);
			menu.scrollViewBgRed = Child("RedBg", t).AddComponent<Image>();
			menu.bgRed = Resources.Load<Sprite>("Menu/bg_red");
			menu.bgGray = Resources.Load<Sprite>("Menu/bg_gray");
			menu.cpuOrP2Text = Child("CpuOrP2", t).AddComponent<Text>();
			GameObject itemPrefab = AddCarListArt();
			WireCarList(blue.GetComponent<CarScrollView>(), 1, itemPrefab);
			WireCarList(red.GetComponent<CarScrollView>(), 2, itemPrefab);
			canvas.AddComponent<MenuHandler>().carSelectionMenuObj = menuObject;
			menuObject.SetActive(true);
			menu.WillEnterMenu();
			Frames(1);

			// Each list's thumbnails wear their player's skin set: the default one in blue, the red one in red.
			Assert.NotNull(ThumbnailAnchor(blue, 5, "Helmet").Find("DefaultformulaSkinHelmet(Clone)"));
			Assert.NotNull(ThumbnailAnchor(blue, 5, "CarBody").Find("DefaultformulaSkinCarBody(Clone)"));
			Assert.NotNull(ThumbnailAnchor(red, 5, "Helmet").Find("RedformulaSkinHelmet(Clone)"));

			// Player 2 handed to the CPU: its list hides and stays hidden through the helmet button and back.
			menu.OnClickUseCPU();
			menu.SwapCarsToHelmets();
			menu.SwapCarsToHelmets();
			Assert.True(blue.activeSelf);
			Assert.False(red.activeSelf);
			menu.OnClickTapToJoin();

			// The lists' selections: car 5 for blue, car 7 for red, arena 51.
			game.matchSettings.p1Car = 5;
			game.matchSettings.p2Car = 7;
			game.matchSettings.level = 51;
			menu.OnClickPlay();
			StandInHost.StepUntil(() => SceneManager.GetActiveScene().name == "Game" || StandInHost.Faults.Count > 0, 600);
			Assert.Empty(StandInHost.Faults);
			Assert.Equal("Game", SceneManager.GetActiveScene().name);
			Assert.Equal(Utils.GameMode.Football, game.matchSettings.gameMode);
			Assert.Equal(-1, game.matchSettings.p1Helmet);
			Assert.Equal(5, game.matchSettings.p1Car);
			Assert.Equal(7, game.matchSettings.p2Car);
			Assert.Equal(51, game.matchSettings.level);
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void BuyingACarTakesItsPriceAndTooFewCoinsAreRefused()
		{
			AddCarsAndArenas();
			Boot();
			GameManager game = GameManager.Instance;
			int price = DriveAheadStoreAssets.CHARACTERPRIZES[7];
			game.PlayerData.openCarIds.Remove(7);
			game.PlayerData.coins = price - 1;

			Assert.False(game.BuyCharacter(7));
			Assert.Equal(price - 1, game.PlayerData.coins);
			Assert.DoesNotContain(7, game.PlayerData.openCarIds);

			game.PlayerData.coins = price + 10;
			Assert.True(game.BuyCharacter(7));
			Assert.Equal(10, game.PlayerData.coins);
			Assert.Contains(7, game.PlayerData.openCarIds);
			game.SaveGameNow();
			Restart();
			Assert.Contains(7, GameManager.Instance.PlayerData.openCarIds);
			Assert.Equal(10, GameManager.Instance.PlayerData.coins);
			Assert.Empty(StandInHost.Faults);
		}
	}
}
