using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class SceneChangeTests : OfflineGameTest
	{
		/// <summary>
		/// Boot() with the transition screen the game's scene changes play: it outlives the boot scene and
		/// holds its tips. example/BootScene.cs leaves it a root object, which the first scene load destroys
		/// (SceneController then never plays a transition nor raises ScreenTransitionEnded), and without tips.
		/// </summary>
		static void BootWithTransitionScreen()
		{
			BootScene.Build("Menu");
			GameObject canvas = GameObject.Find("TransitionCanvas");
			Object.DontDestroyOnLoad(canvas);
			typeof(TransitionScreen).GetField("_tips", BindingFlags.Instance | BindingFlags.NonPublic)
				.SetValue(canvas.GetComponentInChildren<TransitionScreen>(), new[] { "to_be_continued" });
			StandInHost.StepUntil(() => SceneManager.GetActiveScene().name != "Boot" || StandInHost.Faults.Count > 0, 600);
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void LoadSceneEndsItsTransitionAndSendsToACommercialBreakWhenTheRulesAllow()
		{
			BootWithTransitionScreen();
			Frames(20); // the menu's own transition-in (a quarter second) ends
			var ended = new List<string>();
			DDEventManager<DDSportsEventManager>.AddObserver(() => "test", e => ended.Add(SceneManager.GetActiveScene().name), DDMenuTransitionEvents.ScreenTransitionEnded);
			SceneController scenes = SceneController.Instance;

			// A first run without interstitials_after_FTUE: no break. "Game" starts paused.
			scenes.LoadScene("Game");
			StandInHost.StepUntil(() => ended.Count > 0, 600);
			Assert.Equal(new[] { "Game" }, ended);
			Assert.Equal(0f, Time.timeScale);

			// Group b's player has done the first-time flow, the game reads a known server clock (online), and
			// the last ad was 5 s ago.
			GameManager game = GameManager.Instance;
			game.SetFlag("interstitials_after_FTUE", true);
			game.PlayerData.FirstTimeFlowDone = true;
			game.PlayerData.networkDateTimeReference = DateTime.Now;
			game.GetServerTime();
			scenes.LastVideoTime = Time.time - 5;
			Frames(1);
			scenes.LoadScene("Menu");
			StandInHost.StepUntil(() => ended.Count > 1, 600);

			Assert.Equal(new[] { "Game", "CommercialBreak" }, ended);
			Assert.Equal(1f, Time.timeScale);

			// Back in the game, a menu button loads through SceneLoadHelper, which asks for no break: the menu opens.
			scenes.LoadScene("Game");
			StandInHost.StepUntil(() => ended.Count > 2, 600);
			new GameObject("SceneLoadHelper").AddComponent<SceneLoadHelper>();
			var menuButton = new GameObject("MenuButton");
			menuButton.SetActive(false);
			Wire(menuButton.AddComponent<TransitionMenuButton>(), "_menuToLoad", "Menu");
			menuButton.AddComponent<UnityEngine.UI.Button>();
			menuButton.SetActive(true);
			menuButton.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
			StandInHost.StepUntil(() => ended.Count > 3, 600);
			Assert.Equal(new[] { "Game", "CommercialBreak", "Game", "Menu" }, ended);
			Assert.Empty(StandInHost.Faults);
		}
	}
}
