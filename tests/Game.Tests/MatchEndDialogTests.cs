using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Utils;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class MatchEndDialogTests : OfflineGameTest, IDisposable
	{
		void IDisposable.Dispose()
		{
			MatchScene.Forget();
			Dispose();
		}

		/// <summary>The last-chance dialog prefab: the dialog with its yes and no buttons.</summary>
		static LastChanceDialog LastChancePrefab()
		{
			var prefab = new GameObject("LastChanceDialog");
			prefab.SetActive(false);
			Object.DontDestroyOnLoad(prefab); // a prefab is an asset: scene loads leave it
			LastChanceDialog dialog = prefab.AddComponent<LastChanceDialog>();
			foreach (bool value in new[] { true, false })
			{
				Button button = Child<Button>(prefab, value ? "Yes" : "No");
				Wire(button.gameObject.AddComponent<BooleanDialogButton>(), "_buttonValue", value);
			}
			return dialog;
		}

		/// <summary>
		/// A football-scene match of the mode against the AI, as the match scene holds it, with the drone menu's
		/// slots and casino drone, the shop's prize machine and the end-of-match dialogs in the dialog manager.
		/// </summary>
		static GameUI StartMatchAgainstTheAI(GameMode mode)
		{
			GameManager game = MatchScene.StartFootball(mode);
			if (mode == GameMode.Tournament) MatchScene.AddSuperSoccerBall<Football>();
			Wire(DialogManager.Instance, "_dialogs", new Dialog[]
			{
				SpecialRulesTests.YesNoDialog<BasicMatchEndDialog>(), SpecialRulesTests.YesNoDialog<MegaMatchEndDialog>(), LastChancePrefab(),
			});
			PlayerPrefs.SetInt("ContinousMatchesEnabled", 1); // play on after a goal, as MatchTests does
			game.PlayerData.gamePhase = 8; // past the first-time flow
			return MatchRewardTests.BuildSceneWithDronesAndShop();
		}

		/// <summary>The player scores the match length of goals, the ball coming back after each.</summary>
		static void PlayToTheEnd(int scoringPlayer)
		{
			GameManager game = GameManager.Instance;
			ScoreCounter counter = Object.FindObjectOfType<ScoreCounter>();
			for (int goal = 0; goal < game.matchLength; goal++)
			{
				Assert.True(StandInHost.StepUntil(() => counter.ballSpawned, 300));
				MatchScene.Enter(MatchScene.Goal(scoringPlayer), counter.ball.GetComponent<Collider2D>());
			}
			Frames(2);
			Assert.True(game.gameEnded);
		}

		static T Open<T>() where T : Dialog
		{
			return DialogManager.Instance.GetComponentInChildren<T>();
		}

		static bool AdEvent(string type)
		{
			return Analytics.CustomEvents.Any(e => e.Key == "AdAnalytics" && e.Value.ContainsKey(type) && (string)e.Value[type] == "LastChance");
		}

		[Fact]
		public void ALostTournamentMatchOffersOneLastChanceWhoseAdRetriesTheMatchAndWhoseNoIsLogged()
		{
			GameUI ui = StartMatchAgainstTheAI(GameMode.Tournament);
			GameManager game = GameManager.Instance;
			int coins = game.PlayerData.coins;

			// Lost: a second of the stars, then two of real time, and the last chance is offered; the counter is saved.
			PlayToTheEnd(2);
			Assert.True(StandInHost.StepUntil(() => Open<LastChanceDialog>() != null, 600));
			LastChanceDialog offer = Open<LastChanceDialog>();
			Assert.Equal(1, game.PlayerData.LastChanceUsed);
			Assert.True(AdEvent("AdOffered"));
			Assert.True(ui.backButtonMissionComplete.activeSelf); // the end menu waits behind it
			Assert.Equal(coins, game.PlayerData.coins); // a tournament match pays nothing here

			// Yes plays the ad; watched, it retries the match: scores cleared, the help splash again.
			SpecialRulesTests.Press(offer, "Yes");
			Frames(5);
			Assert.True(AdEvent("AdWatched"));
			Assert.Null(Open<LastChanceDialog>());
			Assert.False(game.gameEnded);
			Assert.Equal(0, game.footballScore2);
			Assert.True(ui.tutorialSplash.activeSelf);

			// Lost again: the last chance was used, so only the end menu follows.
			ui.OnTutorialButtonClick();
			Frames(2);
			Assert.False(ui.panelGameOverMenu.activeSelf);
			PlayToTheEnd(2);
			Assert.True(StandInHost.StepUntil(() => ui.panelGameOverMenu.activeSelf, 600));
			Frames(2);
			Assert.Null(Open<LastChanceDialog>());
			Assert.True(ui.backButtonMissionComplete.activeSelf);

			// A new tournament clears the counter; the next loss offers it again, and no only logs the dismissal.
			game.PlayerData.LastChanceUsed = 0;
			ui.OnClickRetry();
			Frames(2);
			ui.OnTutorialButtonClick();
			Frames(2);
			PlayToTheEnd(2);
			Assert.True(StandInHost.StepUntil(() => Open<LastChanceDialog>() != null, 600));
			SpecialRulesTests.Press(Open<LastChanceDialog>(), "No");
			Frames(5);
			Assert.True(AdEvent("AdDismissed"));
			Assert.Null(Open<LastChanceDialog>());
			Assert.True(game.gameEnded);
			Assert.Equal(coins, game.PlayerData.coins);
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void OnlineTheDaysFirstWinOffersTheMegaRewardWhoseAdPaysTwoHundredFiftyCoinsWhichAreSaved()
		{
			GameUI ui = StartMatchAgainstTheAI(GameMode.Football);
			GameManager game = GameManager.Instance;
			DateTime now = new DateTime(2026, 3, 1, 12, 0, 0);
			ResourceTests.ServerClock(now);
			game.PlayerData.firstWinOfTheDayClaimed = now.AddHours(-30);
			game.PlayerData.coins = 100;
			Frames(2);
			Assert.True(game.isOnline);

			// The win pays 10 coins; a second later, the first win in 23 hours offers the mega reward of 250.
			PlayToTheEnd(1);
			Assert.Equal(110, game.PlayerData.coins);
			Assert.True(StandInHost.StepUntil(() => Open<MegaMatchEndDialog>() != null, 300));
			MegaMatchEndDialog offer = Open<MegaMatchEndDialog>();
			Assert.Equal("+250", offer.transform.Find("Amount").GetComponent<Text>().text);
			Assert.Null(Open<BasicMatchEndDialog>());
			Assert.True((game.GetServerTime() - game.PlayerData.firstWinOfTheDayClaimed).TotalMinutes < 1); // the window restarts

			// Yes plays the ad; watched, it pays the 250 coins and saves. The end menu follows with retry and back.
			SpecialRulesTests.Press(offer, "Yes");
			Frames(5);
			Assert.Equal(360, game.PlayerData.coins);
			Assert.Null(Open<MegaMatchEndDialog>());
			Assert.True(ui.retryButton.activeSelf);
			Assert.True(ui.backButton.activeSelf);
			Assert.Empty(StandInHost.Faults);

			Frames(60); // the game writes a requested save within half a second
			DateTime claimed = game.PlayerData.firstWinOfTheDayClaimed;
			Restart();
			Assert.Equal(360, GameManager.Instance.PlayerData.coins);
			Assert.Equal(claimed, GameManager.Instance.PlayerData.firstWinOfTheDayClaimed);
		}
	}
}
