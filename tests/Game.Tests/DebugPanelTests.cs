using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class DebugPanelTests : OfflineGameTest
	{
		/// <summary>A debug panel as its prefab holds it: every button with its label texts, every text, field and container.</summary>
		static T Panel<T>(GameObject parent) where T : MonoBehaviour
		{
			var panel = new GameObject(typeof(T).Name);
			panel.transform.SetParent(parent.transform);
			panel.AddComponent<RectTransform>();
			T script = panel.AddComponent<T>();
			// Only public instance fields are filled. Each child object takes its field's name,
			// which is what Button later looks up with transform.Find; fields of any other type
			// stay unassigned.
			foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (field.FieldType == typeof(Button))
				{
					// Every button gets two Text children, Label and Info; the payment button's
					// caption checked later is read through GetComponentInChildren.
					Button button = Child<Button>(panel, field.Name);
					Child<Text>(button.gameObject, "Label");
					Child<Text>(button.gameObject, "Info");
					field.SetValue(script, button);
				}
				else if (field.FieldType == typeof(Text)) field.SetValue(script, Child<Text>(panel, field.Name));
				else if (field.FieldType == typeof(InputField)) field.SetValue(script, Child<InputField>(panel, field.Name));
				else if (field.FieldType == typeof(Dropdown))
				{
					Dropdown dropdown = Child<Dropdown>(panel, field.Name);
					Child<Text>(dropdown.gameObject, "Label");
					field.SetValue(script, dropdown);
				}
				else if (field.FieldType == typeof(GameObject))
				{
					var container = new GameObject(field.Name);
					container.transform.SetParent(panel.transform);
					field.SetValue(script, container);
				}
			}
			return script;
		}

		static Button Button(GameObject menu, string panel, string name)
		{
			// Looks up the panel object by name and then the button by its field name; a missing
			// name makes Find return null, and the chained call throws.
			return menu.transform.Find(panel).Find(name).GetComponent<Button>();
		}

		[Fact]
		public void TheDebugPanelsOfADebugBuildEditThePlayersDataAndOpenTheCommercialBreak()
		{
			Assert.True(Debug.isDebugBuild);
			Boot();
			GameManager game = GameManager.Instance;
			// Only GameModesMenu is left in the start order, and it is the one menu screen built
			// below.
			game.initialMenuOrder.Clear();
			game.initialMenuOrder.Add(Utils.Menus.GameModesMenu);
			var canvas = new GameObject("Canvas");
			canvas.SetActive(false);
			canvas.AddComponent<CanvasScaler>();
			new GameObject("EventSystem").AddComponent<EventSystem>();
			MenuHandler handler = canvas.AddComponent<MenuHandler>();
			var screen = new GameObject("GameModesMenu");
			screen.SetActive(false);
			screen.transform.SetParent(canvas.transform);
			screen.AddComponent<Animator>();
			screen.AddComponent<CanvasGroup>();
			screen.AddComponent<MenuScreenBase>();
			handler.gameModesMenu = screen;
			handler.NavigationBar = Child<NavigationBarScript>(canvas, "NavigationBar").gameObject;
			// The testing menu prefab with its three panels.
			var prefab = new GameObject("TestingMenu");
			prefab.SetActive(false);
			prefab.AddComponent<RectTransform>();
			Panel<TestingMenuButtons>(prefab);
			Panel<TestingMenuButtonsIAP>(prefab);
			Panel<MissionTestingMenu>(prefab);
			handler.testingMenu = prefab;
			canvas.SetActive(true);

			// Init is an iterator; draining MoveNext here runs its steps in one go rather than as
			// a coroutine spread over frames.
			var init = handler.Init();
			while (init.MoveNext()) { }
			Frames(2);
			GameObject menu = handler.testingMenu;
			// The handler is expected to replace its prefab reference with a live copy parented to
			// the canvas, so buttons are looked up on that copy.
			Assert.NotSame(prefab, menu);
			Assert.True(menu.activeInHierarchy);
			Assert.Same(canvas.transform, menu.transform.parent);

			int coins = game.PlayerData.coins;
			int year = game.currentYear;
			int ai = game.PlayerData.AIDifficultyChallenges;
			bool paymentCheck = game.CheckPaymentProcessingInDebugMode;
			Button(menu, "TestingMenuButtons", "AddCoins").onClick.Invoke();
			Button(menu, "TestingMenuButtonsIAP", "DebugPaymentProcessing").onClick.Invoke();
			Button(menu, "MissionTestingMenu", "Year").onClick.Invoke();
			Button(menu, "MissionTestingMenu", "ChallengeAI").onClick.Invoke();
			Frames(1);

			Assert.Equal(coins + 1001, game.PlayerData.coins);
			Assert.Equal(!paymentCheck, game.CheckPaymentProcessingInDebugMode);
			Assert.Equal("Check Payment Processing \n" + !paymentCheck, Button(menu, "TestingMenuButtonsIAP", "DebugPaymentProcessing").GetComponentInChildren<Text>().text);
			Assert.Equal(year + 1, game.currentTime.Year); // the clock follows the panel's date
			// The ChallengeAI click wraps at 31, so a level of 30 becomes 0.
			Assert.Equal((ai + 1) % 31, game.PlayerData.AIDifficultyChallenges);

			Button(menu, "TestingMenuButtons", "CommercialBreak").onClick.Invoke();
			Assert.True(StandInHost.StepUntil(() => SceneManager.GetActiveScene().name == "CommercialBreak", 600));
			Frames(200); // the save runs within half a second of real time

			// Restart reloads saved data, so the coin total survives only if the save ran during
			// the frames above.
			Restart();
			Assert.Equal(coins + 1001, GameManager.Instance.PlayerData.coins);
			Assert.Empty(StandInHost.Faults);
		}
	}
}
