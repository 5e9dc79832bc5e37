using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utils;
using Xunit;

namespace Game.Tests
{
	public class MenuScreenTests : OfflineGameTest
	{
		static Popup PopupPrefab(MenuHandler handler, string name)
		{
			var prefab = new GameObject(name);
			prefab.SetActive(false);
			Popup popup = prefab.AddComponent<Popup>();
			popup.titleObj = Child<Text>(prefab, "Title").gameObject;
			Wire(popup, "_descriptionObj", Child<Text>(prefab, "Description").gameObject);
			Wire(popup, "_button1Obj", Child<Button>(prefab, "Button1").gameObject);
			popup.button2Obj = Child<Button>(prefab, "Button2").gameObject;
			return popup;
		}

		/// <summary>The menu canvas, inactive, with its handler and the game modes screen, and the event system beside it.</summary>
		internal static MenuHandler GameModesCanvas()
		{
			var canvas = new GameObject("Canvas");
			canvas.SetActive(false);
			canvas.AddComponent<Canvas>();
			canvas.AddComponent<CanvasScaler>();
			MenuHandler handler = canvas.AddComponent<MenuHandler>();
			new GameObject("EventSystem").AddComponent<EventSystem>();
			handler.gameModesMenu = Screen<MenuScreenBase>("GameModesMenu", handler.transform).gameObject;
			return handler;
		}

		/// <summary>The menu canvas as the menu scene holds it: the handler, its screens, bar, popups and the bobblehead panel.</summary>
		static MenuHandler MenuCanvas()
		{
			MenuHandler handler = GameModesCanvas();
			GameObject canvas = handler.gameObject;
			handler.mainMenuObj = Screen<MenuScreenBase>("MainMenu", handler.transform).gameObject;
			handler.settingsMenuObj = Screen<MenuScreenBase>("SettingsMenu", handler.transform).gameObject;
			handler.NavigationBar = Child<NavigationBarScript>(canvas, "NavigationBar").gameObject;
			handler.coinMeter = new GameObject("CoinMeter");
			handler.testingMenu = new GameObject("TestingMenu");
			handler.testingMenu.SetActive(false);
			handler.noCoinsPopUpPrefab = PopupPrefab(handler, "NoCoinsPopup").gameObject;
			handler.infoPopupPrefab = PopupPrefab(handler, "InfoPopup").gameObject;
			Child<NewBobbleheadUIScript>(canvas, "Bobblehead");
			// The scene's asset manager with the quit button art.
			var assets = new GameObject("AssetManager");
			assets.SetActive(false);
			assets.AddComponent<AssetManager>().spriteReferences = new[] { Art("button_quit_up"), Art("button_quit_down") };
			assets.SetActive(true);
			canvas.SetActive(true);
			return handler;
		}

		static Sprite Art(string name)
		{
			Sprite sprite = Resources.Load<Sprite>(name);
			sprite.name = name;
			return sprite;
		}

		static void Init(MenuHandler handler)
		{
			var init = handler.Init();
			while (init.MoveNext()) { }
			Frames(1);
		}

		/// <summary>The events the screens' Show and Hide animations call at their ends.</summary>
		static void Shown(GameObject screen)
		{
			typeof(MenuScreenBase).GetMethod("InTransitionFinished", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(screen.GetComponent<MenuScreenBase>(), null);
		}

		static void Hidden(GameObject screen)
		{
			screen.GetComponent<MenuScreenBase>().OutTransitionFinished();
		}

		static void PressBack()
		{
			Input.StandInButtonsDown.Add("Cancel");
			try { Frames(1); }
			finally { Input.StandInButtonsDown.Remove("Cancel"); }
		}

		[Fact]
		public void ScreensMoveByButtonsAndTheBackKeyAlongTheStackEndingInTheQuitPrompt()
		{
			Boot();
			GameManager.Instance.PlayerData.gamePhase = 8; // the stack: game modes, then the main menu on top
			GameManager.Instance.initialMenuOrder.Clear();
			MenuHandler handler = MenuCanvas();
			Button launch = Child<Button>(handler.mainMenuObj, "SettingsButton");
			Wire(launch.gameObject.AddComponent<LaunchMenuButton>(), "_menuToLaunch", Menus.Settings);
			Button back = Child<Button>(handler.settingsMenuObj, "BackButton");
			back.gameObject.AddComponent<MenuBackButton>();

			Init(handler);
			Assert.True(handler.mainMenuObj.activeSelf);
			Assert.False(handler.gameModesMenu.activeSelf);

			launch.onClick.Invoke(); // refused until the main menu has finished coming in
			Assert.False(handler.settingsMenuObj.activeSelf);
			Shown(handler.mainMenuObj);

			Analytics.CustomEvents.Clear();
			launch.onClick.Invoke();
			Assert.True(handler.settingsMenuObj.activeSelf);
			var entered = Analytics.CustomEvents.Single(e => e.Key.Contains("MenuTransition")).Value;
			Assert.Equal("Settings", entered["Enter"]);
			Assert.Equal("Main", entered["Exit"]);
			Shown(handler.settingsMenuObj);
			Hidden(handler.mainMenuObj);
			Assert.False(handler.mainMenuObj.activeSelf);
			Assert.Same(handler.settingsMenuObj, handler.GetCurrentMenu());

			back.onClick.Invoke();
			Shown(handler.mainMenuObj);
			Hidden(handler.settingsMenuObj);
			Assert.Same(handler.mainMenuObj, handler.GetCurrentMenu());
			Assert.False(handler.settingsMenuObj.activeSelf);

			// The back key through the input manager: from the main menu down the stack to the game modes.
			PressBack();
			Shown(handler.gameModesMenu);
			Hidden(handler.mainMenuObj);
			Assert.Same(handler.gameModesMenu, handler.GetCurrentMenu());

			// With the stack empty it asks to quit; the second button quits, the first closes the prompt.
			PressBack();
			Popup prompt = handler.GetComponentsInChildren<Popup>().Single();
			Assert.Equal(LocalizationManager.Instance.GetString("prompt_exit"), prompt.titleObj.GetComponent<Text>().text);
			int quits = Application.QuitRequests;
			prompt.button2Obj.GetComponent<Button>().onClick.Invoke();
			Assert.Equal(quits + 1, Application.QuitRequests);
			prompt.transform.Find("Button1").GetComponent<Button>().onClick.Invoke();
			Frames(1);
			Assert.True(prompt == null);
			Assert.Same(handler.gameModesMenu, handler.GetCurrentMenu());
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void QueuedPopupsShowInTurnAndTheBackKeyClosesAnOpenDialogFirst()
		{
			Boot();
			GameManager.Instance.PlayerData.gamePhase = 0; // the game modes menu alone
			GameManager.Instance.initialMenuOrder.Clear();
			Wire(DialogManager.Instance, "_dialogs", new Dialog[] { DescDialogPrefab() });
			MenuHandler handler = MenuCanvas();
			Init(handler);
			Shown(handler.gameModesMenu);

			Popup first = handler.GetPopup(Popups.Info);
			first.Init("first", "", "", "", "", null);
			Popup second = handler.GetPopup(Popups.Info);
			second.Init("second", "", "", "", "", null);
			handler.ShowPopup(first);
			handler.ShowPopup(second);
			Assert.True(first.gameObject.activeSelf);
			Assert.False(second.gameObject.activeSelf);

			OkWithDescDialog dialog = DialogManager.Instance.GetDialog<OkWithDescDialog>();
			dialog.Show("notice", "text");
			Frames(2);
			Assert.True(dialog.gameObject.activeSelf);

			PressBack(); // the dialog goes, the popups stay
			Frames(2);
			Assert.True(dialog == null);
			Assert.True(first.gameObject.activeSelf);
			Assert.False(second.gameObject.activeSelf);

			PressBack(); // the top popup goes and the next in the queue shows
			Frames(1);
			Assert.True(first == null);
			Assert.True(second.gameObject.activeSelf);
			PressBack();
			Frames(1);
			Assert.True(second == null);
			Assert.Same(handler.gameModesMenu, handler.GetCurrentMenu());
			Assert.Empty(StandInHost.Faults);
		}
	}
}
