using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utils;
using Xunit;

namespace Game.Tests
{
	public class ClassicMenuTests : OfflineGameTest, IDisposable
	{
		static readonly int[] FirstMatchLevels = { 51, 116, 121, 128, 129 };

		/// <summary>The build's Resources "Cars/" and "Levels/": the first match's car and arenas.</summary>
		static void AddCarAndArenas()
		{
			var carPrefab = new GameObject("car5");
			carPrefab.SetActive(false);
			CarBehavior car = carPrefab.AddComponent<CarBehavior>();
			car.id = 5;
			car.nameKey = "car5";
			Resources.Add("Cars/car5", carPrefab);
			foreach (int id in FirstMatchLevels)
			{
				var arenaPrefab = new GameObject("level" + id);
				arenaPrefab.SetActive(false);
				Arena arena = arenaPrefab.AddComponent<Arena>();
				arena.id = id;
				arena.nameKey = "level" + id;
				Resources.Add("Levels/level" + id, arenaPrefab);
			}
		}

		void IDisposable.Dispose()
		{
			Resources.Add("Cars/car5", null);
			foreach (int id in FirstMatchLevels) Resources.Add("Levels/level" + id, null);
			Dispose();
		}

		/// <summary>A popup prefab: title, description, the three extra texts and its two buttons.</summary>
		static GameObject PopupPrefab(string name)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			Popup popup = go.AddComponent<Popup>();
			popup.titleObj = Child<Text>(go, "Title").gameObject;
			popup.extraText3 = Child<Text>(go, "ExtraText3").gameObject;
			popup.button2Obj = Child<Button>(go, "Button2").gameObject;
			Wire(popup, "_descriptionObj", Child<Text>(go, "Description").gameObject);
			Wire(popup, "_extraText1", Child<Text>(go, "ExtraText1").gameObject);
			Wire(popup, "_extraText2", Child<Text>(go, "ExtraText2").gameObject);
			Wire(popup, "_button1Obj", Child<Button>(go, "Button1").gameObject);
			return go;
		}

		static GameObject Part(string name, Transform parent)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent);
			return go;
		}

		static Popup Shown(MenuHandler handler)
		{
			foreach (Popup popup in handler.GetComponentsInChildren<Popup>(true))
				if (popup.gameObject.activeSelf) return popup;
			return null;
		}

		/// <summary>
		/// The menu canvas, inactive, with its handler and testing menu and the event system beside it; the menu
		/// opens on the main menu, over the game modes menu.
		/// </summary>
		internal static MenuHandler MainMenuCanvas()
		{
			GameManager game = GameManager.Instance;
			game.initialMenuOrder.Clear();
			game.initialMenuOrder.Add(Menus.GameModesMenu);
			game.initialMenuOrder.Add(Menus.Main);
			new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
			var canvas = new GameObject("Canvas");
			canvas.SetActive(false);
			canvas.AddComponent<CanvasScaler>();
			MenuHandler handler = canvas.AddComponent<MenuHandler>();
			handler.testingMenu = new GameObject("TestingMenu");
			return handler;
		}

		/// <summary>The menu canvas with the classic main menu as its start screen.</summary>
		static (MenuHandler, MainMenu) BuildMenu()
		{
			MenuHandler handler = MainMenuCanvas();
			GameObject canvas = handler.gameObject;
			handler.NavigationBar = Part("NavigationBar", canvas.transform);
			handler.NavigationBar.AddComponent<NavigationBarScript>();
			MainMenu menu = Screen<MainMenu>("MainMenu", canvas.transform);
			handler.mainMenuObj = menu.gameObject;
			handler.modeSelection2PMenuObj = Screen<MenuScreenBase>("ModeSelection2P", canvas.transform).gameObject;
			handler.updateAvailablePrefab = PopupPrefab("UpdateAvailable");
			handler.DailySpinPopup = PopupPrefab("DailySpin");
			handler.KingOfTheHillPopUp = PopupPrefab("KingOfTheHill");
			foreach (string part in new[] { "LeaderboardButton", "WorldRecord", "TopScoreBlings" })
				Part(part, handler.KingOfTheHillPopUp.transform).AddComponent<Button>();

			Transform t = menu.transform;
			menu.missionsButton = Part("Missions", t);
			menu.missionsButton.AddComponent<PulseButton>();
			menu.singlePlayerButton = Part("1P", t);
			menu.kothButton = Part("Koth", t);
			Button kothButton = menu.kothButton.AddComponent<Button>();
			kothButton.targetGraphic = menu.kothButton.AddComponent<Image>();
			Wire(menu.kothButton.AddComponent<ThemedButton>(), "Button", kothButton);
			menu.coinButton = Part("Coins", t);
			menu.logo = Part("Logo", t);
			menu.themedContent = Part("Themed", t);
			menu.testingMenu = new GameObject("TestingMenu");
			Part("CoinCounter", t).AddComponent<Text>().gameObject.AddComponent<CoinCounterAnimation>();
			canvas.SetActive(true);
			handler.StartCoroutine(handler.Init());
			Frames(2);
			return (handler, menu);
		}

		/// <summary>The screen's Show animation ends: its animation event reports the transition finished.</summary>
		static void ShowAnimationEnds(MenuScreenBase screen)
		{
			typeof(MenuScreenBase).GetMethod("InTransitionFinished", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(screen, null);
		}

		[Fact]
		public void TheMainMenuOffersTheUpdateAndTheDailySpinAndStartsTheFirstMatchOrTheTwoPlayerSetup()
		{
			AddCarAndArenas();
			Boot();
			GameManager game = GameManager.Instance;
			game.PlayerData.gamePhase = 10;
			// A clock reference saved in an earlier session: the game counts as online.
			game.PlayerData.networkDateTimeReference = DateTime.Now;
			game.PlayerData.processorTimeReference = Environment.TickCount & int.MaxValue;
			game.PlayerData.lastFreePrizeGiven = DateTime.Now.AddDays(-2);
			(MenuHandler handler, MainMenu menu) = BuildMenu();
			Assert.True(menu.kothButton.activeSelf);
			Assert.True(menu.singlePlayerButton.activeSelf);
			Assert.False(menu.logo.activeSelf);

			// The store's answer lands in the frame the menu finishes entering (later, GameManager's
			// update would show it as a dialog).
			game.daStoreInfo.updateAvailable = true;
			game.daStoreInfo.currentStoreVersion = "99.0";
			ShowAnimationEnds(menu);
			Frames(2);

			// The update offer first; the daily spin waits behind it.
			Popup update = Shown(handler);
			Assert.Equal(LocalizationManager.Instance.GetString("a_new_version_is_available_for_download"), update.titleObj.GetComponent<Text>().text);
			Assert.False(game.daStoreInfo.updateAvailable);
			int urls = Application.OpenedURLs.Count;
			update.button2Obj.GetComponent<Button>().onClick.Invoke();
			Assert.Equal(urls + 1, Application.OpenedURLs.Count);
			Assert.StartsWith("https://play.google.com/store/apps/details", Application.OpenedURLs[urls]);
			update.transform.Find("Button1").GetComponent<Button>().onClick.Invoke();
			Frames(1);
			Assert.True(update == null);
			Assert.Equal("DailySpin(Clone)", Shown(handler).name);

			// The debug build's coin cheats.
			int coins = game.PlayerData.coins;
			menu.AddCoins();
			Assert.Equal(coins + 1001, game.PlayerData.coins);
			menu.DecreaseCoins();
			Assert.Equal(0, game.PlayerData.coins);

			// 2P: the two-player setup opens.
			menu.OnClick2P();
			Assert.True(handler.modeSelection2PMenuObj.activeSelf);
			Assert.False(game.matchSettings.p1AIOn || game.matchSettings.p2AIOn);
			Assert.Contains("Wifi2PGuide", game.PlayerData.seenGuideItems);

			// 1P before the first-time flow: the first match against the CPU on one of its arenas.
			game.PlayerData.gamePhase = 0;
			menu.OnClick1P();
			StandInHost.StepUntil(() => SceneManager.GetActiveScene().name == "Game" || StandInHost.Faults.Count > 0, 600);
			Assert.Empty(StandInHost.Faults);
			Assert.Equal("Game", SceneManager.GetActiveScene().name);
			Assert.Equal(GameMode.Football, game.matchSettings.gameMode);
			Assert.True(game.matchSettings.p2AIOn);
			Assert.Equal(5, game.matchSettings.p1Car);
			Assert.Equal(5, game.matchSettings.p2Car);
			Assert.Contains(game.matchSettings.level, FirstMatchLevels);
		}

		[Fact]
		public void TheKingOfTheHillEntryShowsTheDaysChallengeAndPlaysItOnItsArena()
		{
			Boot();
			GameManager game = GameManager.Instance;
			game.PlayerData.gamePhase = 10;
			game.PlayerData.currentKothTime = DateTime.Now.AddDays(-1);
			game.PlayerData.currentKothScore = 500;
			game.PlayerData.openCarIds.Clear();
			game.PlayerData.openCarIds.Add(5);
			// The leaderboard component the GameManager object carries in the boot scene.
			(MenuHandler handler, MainMenu menu) = BuildMenu();
			ShowAnimationEnds(menu);
			Frames(2);

			// Entering the menu on a new day picks the day's challenge with no score yet.
			int today = (int)(DateTime.Now.Date - new DateTime(2000, 1, 1)).TotalDays % 14;
			Assert.Equal(today, game.PlayerData.currentKoth);
			Assert.Equal(-1, game.PlayerData.currentKothScore);

			menu.OnClickKingOfTheHill();
			Popup koth = Shown(handler);
			Assert.Equal("KingOfTheHill(Clone)", koth.name);
			Assert.Equal(LocalizationManager.Instance.GetFormattedString("koth_description_" + today, new string[0]),
				koth.transform.Find("Description").GetComponent<Text>().text);
			Assert.False(koth.transform.Find("WorldRecord").gameObject.activeSelf);

			koth.button2Obj.GetComponent<Button>().onClick.Invoke();
			StandInHost.StepUntil(() => SceneManager.GetActiveScene().name == "Game" || StandInHost.Faults.Count > 0, 600);
			Assert.Empty(StandInHost.Faults);
			Assert.Equal("Game", SceneManager.GetActiveScene().name);
			Assert.Equal(GameMode.FootballKoth, game.matchSettings.gameMode);
			Assert.Equal(game.kothChallengeManager.GetKothChallenge().level[0], game.matchSettings.level);
			Assert.Equal(30f, game.matchSettings.timer);
			Assert.Equal(5, game.matchSettings.p1Car);
			Assert.Equal(1, game.matchLength);
		}

		[Fact]
		public void EachDailyChallengeEntryDescribesItsGoalInText()
		{
			Boot();
			GameManager game = GameManager.Instance;
			game.PlayerData.gamePhase = 10;
			(MenuHandler handler, MainMenu menu) = BuildMenu();
			ShowAnimationEnds(menu);
			Frames(2);

			// The testing menu's skip steps through the fourteen challenges; each entry's popup describes its goal.
			for (int i = 0; i < 14; i++)
			{
				game.kothChallengeManager.UpdateDaily(true);
				menu.OnClickKingOfTheHill();
				Popup koth = Shown(handler);
				string description = koth.transform.Find("Description").GetComponent<Text>().text;
				Assert.NotEmpty(description);
				Assert.DoesNotContain("koth_description", description);
				koth.Hide();
				Frames(1);
			}
			Assert.Empty(StandInHost.Faults);
		}
	}
}
