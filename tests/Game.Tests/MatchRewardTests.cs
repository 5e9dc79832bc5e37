using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class MatchRewardTests : OfflineGameTest, IDisposable
	{
		void IDisposable.Dispose()
		{
			MatchScene.Forget();
			Dispose();
		}

		/// <summary>
		/// A football match against the AI, as the match scene holds it, with the drone menu's slots and drones,
		/// the shop's prize machine beside it, and the end-of-match dialogs in the dialog manager.
		/// </summary>
		static GameUI StartFootballAgainstTheAI()
		{
			MatchScene.StartFootball();
			Wire(DialogManager.Instance, "_dialogs", new Dialog[]
			{
				SpecialRulesTests.YesNoDialog<BasicMatchEndDialog>(), SpecialRulesTests.YesNoDialog<MegaMatchEndDialog>(),
			});
			PlayerPrefs.SetInt("ContinousMatchesEnabled", 1); // play on after a goal, as MatchTests does
			return BuildSceneWithDronesAndShop();
		}

		/// <summary>
		/// The match scene (after Boot and the match settings) with the end menu's button places, the drone menu's
		/// slots and casino drone and the shop's prize machine beside it; the match started from the help splash.
		/// </summary>
		internal static GameUI BuildSceneWithDronesAndShop()
		{
			GameUI ui = MatchScene.BuildFootballScene();
			MatchScene.AddEndMenuAndDrones(ui);
			var shop = new GameObject("ShopMenu");
			Wire(shop.AddComponent<ShopMenuHandler>(), "_prizeMachine", MatchScene.Child(shop, "PrizeMachine"));
			Frames(3);
			ui.OnTutorialButtonClick();
			Frames(2);
			return ui;
		}

		/// <summary>Player 1 scores the match length of goals, the ball coming back after each.</summary>
		static void WinTheMatch()
		{
			GameManager game = GameManager.Instance;
			ScoreCounter counter = Object.FindObjectOfType<ScoreCounter>();
			Collider2D ball = counter.ball.GetComponent<Collider2D>();
			for (int goal = 0; goal < game.matchLength; goal++)
			{
				Assert.True(StandInHost.StepUntil(() => counter.ballSpawned, 300));
				MatchScene.Enter(MatchScene.Goal(1), ball);
			}
			Frames(2);
			Assert.True(game.gameEnded);
		}

		static T Open<T>() where T : Dialog
		{
			return DialogManager.Instance.GetComponentInChildren<T>();
		}

		[Fact]
		public void AWonMatchPaysTenCoinsAndTheAcceptedAdOfferSixtyMoreWhichAreSaved()
		{
			GameUI ui = StartFootballAgainstTheAI();
			GameManager game = GameManager.Instance;
			game.PlayerData.gamePhase = 8; // past the first-time flow
			game.PlayerData.coins = 100;

			// The win against the AI pays 10 coins as the game ends; a second later the ad offer opens: 60 for a win.
			WinTheMatch();
			Assert.Equal(110, game.PlayerData.coins);
			Assert.True(StandInHost.StepUntil(() => Open<BasicMatchEndDialog>() != null, 300));
			BasicMatchEndDialog offer = Open<BasicMatchEndDialog>();
			Assert.Equal("+60", offer.transform.Find("Amount").GetComponent<Text>().text);
			Assert.Null(Open<MegaMatchEndDialog>()); // offline: no mega reward

			// Yes plays the ad; watched, it pays the 60 coins and saves. The end menu follows with retry and back. A
			// second tap while the bobblehead scales out pays nothing more.
			AnimatedElement bobblehead = offer.transform.Find("bobblehead").GetComponent<AnimatedElement>();
			Wire(bobblehead, "_outAnimation", typeof(AnimatedElement).GetField("_inAnimation", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(bobblehead));
			SpecialRulesTests.Press(offer, "Yes");
			Frames(1);
			SpecialRulesTests.Press(offer, "Yes");
			Frames(5);
			Assert.Equal(170, game.PlayerData.coins);
			Assert.Null(Open<BasicMatchEndDialog>());
			Assert.True(ui.panelGameOverMenu.activeSelf);
			Assert.True(ui.retryButton.activeSelf);
			Assert.True(ui.backButton.activeSelf);
			// The end menu stays open: no sudden-death balls come after the game is over.
			Frames(60 * 30);
			Assert.Empty(Object.FindObjectOfType<ScoreCounter>().spawnedSuddenDeathBalls);
			Assert.Empty(StandInHost.Faults);

			Frames(60); // the game writes a requested save within half a second
			Restart();
			Assert.Equal(170, GameManager.Instance.PlayerData.coins);
		}
	}
}
