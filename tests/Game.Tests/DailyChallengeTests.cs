using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class DailyChallengeTests : OfflineGameTest
	{
		static GameObject Star(GameObject parent, string name)
		{
			var star = new GameObject(name);
			star.transform.SetParent(parent.transform);
			star.SetActive(false);
			var shine = new GameObject("Shine");
			shine.transform.SetParent(star.transform);
			shine.AddComponent<SpriteRenderer>();
			shine.AddComponent<FlashWhite>();
			return star;
		}

		/// <summary>A reward slot as the popup's prefab orders it: 1 the amount, 2 the small icon, 3 the large icon.</summary>
		static GameObject RewardItem(GameObject parent, string name)
		{
			var item = new GameObject(name);
			item.transform.SetParent(parent.transform);
			new GameObject("Frame").transform.SetParent(item.transform);
			Child<Text>(item, "Amount");
			Child<Image>(item, "SmallIcon");
			Child<Image>(item, "Icon");
			return item;
		}

		static GameObject Layout(GameObject parent, string name, int slots)
		{
			var layout = new GameObject(name);
			layout.transform.SetParent(parent.transform);
			for (int i = 0; i < slots; i++) new GameObject("Slot" + i).transform.SetParent(layout.transform);
			return layout;
		}

		/// <summary>The game scene's end screen: the three stars and the reward popup with its OK button.</summary>
		static (KothStarsEnding, GameObject[] stars, Button ok) BuildEndScreen()
		{
			var ending = new GameObject("KothStars");
			KothStarsEnding stars = ending.AddComponent<KothStarsEnding>();
			stars.Star1 = Star(ending, "Star1");
			stars.Star2 = Star(ending, "Star2");
			stars.Star3 = Star(ending, "Star3");
			var popupObject = new GameObject("KothRewardPopup");
			popupObject.SetActive(false);
			KothRewardPopupScript popup = popupObject.AddComponent<KothRewardPopupScript>();
			popup.Layout1Item = Layout(popupObject, "Layout1", 1);
			popup.Layout2Items = Layout(popupObject, "Layout2", 2);
			popup.Layout3Items = Layout(popupObject, "Layout3", 3);
			popup.Item1 = RewardItem(popupObject, "Item1");
			popup.Item2 = RewardItem(popupObject, "Item2");
			popup.Item3 = RewardItem(popupObject, "Item3");
			popup.kothText = Child<Text>(new GameObject("KothTextPanel"), "KothText");
			popup.kothText.transform.parent.SetParent(popupObject.transform);
			popup.Trophy = Child<Image>(popupObject, "Trophy");
			Button ok = Child<Button>(popupObject, "OK");
			ok.onClick.AddListener(popup.OnClickOK);
			stars.RewardPopup = popupObject;
			return (stars, new[] { stars.Star1, stars.Star2, stars.Star3 }, ok);
		}

		/// <summary>The football scene of a daily challenge run, with the parts a goal's handling reaches.</summary>
		static FootballScene BuildChallengeScene()
		{
			var sceneObject = new GameObject(Loader.SCENE_MANAGER_NAME);
			sceneObject.SetActive(false);
			FootballScene scene = sceneObject.AddComponent<FootballScene>();
			Wire(scene, "_gman", GameManager.Instance);
			Wire(scene, "_scoreCounter", new GameObject("ScoreCounter").AddComponent<ScoreCounter>());
			var ui = new GameObject("GameUI");
			ui.SetActive(false);
			Wire(scene, "_gameUI", ui.AddComponent<GameUI>());
			scene.mapScript = new GameObject("Arena").AddComponent<Arena>();
			return scene;
		}

		[Fact]
		public void ADailyChallengeRunEarnsStarsAndTheRewardPopupCreditsTheRewardsSaved()
		{
			Boot();
			GameManager game = GameManager.Instance;
			// The menu moves on to the day's challenge.
			game.kothChallengeManager.UpdateDaily(false);
			Assert.Equal((int)(DateTime.Now.Date - new DateTime(2000, 1, 1)).TotalDays % 14, game.PlayerData.currentKoth);
			Assert.Equal(-1, game.PlayerData.currentKothScore);
			// Today's is challenge 1, collect items (stars at 5, 10 and 15); the upgrade points were earned already today.
			game.PlayerData.currentKoth = 1;
			game.PlayerData.kothUpgradePoints = true;
			int tickets = game.PlayerData.tickets;
			int coins = game.PlayerData.coins;

			// The play button sets up the run; a goal ends it with 12 items collected.
			game.kothChallengeManager.SetupKothParameters();
			Assert.Equal(Utils.GameMode.FootballKoth, game.matchSettings.gameMode);
			Assert.True(game.matchSettings.scoreIsCollectable);
			FootballScene scene = BuildChallengeScene();
			scene.itemsCollected = 12;
			Wire(scene, "_p1Goal", true);
			typeof(FootballScene).GetMethod("HandleHits", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(scene, null);

			Assert.Equal(12, game.PlayerData.currentKothScore);
			Assert.Equal(12, game.PlayerData.kothHighScores[1]);
			// Two new stars earn the two rewards not yet earned today.
			Assert.True(game.kothChallengeManager.AwardTickets);
			Assert.True(game.kothChallengeManager.AwardCoins);
			Assert.False(game.kothChallengeManager.AwardUpgradePoints);

			// The end screen shows two stars, both new, then the reward popup; OK credits the rewards.
			(KothStarsEnding ending, GameObject[] stars, Button ok) = BuildEndScreen();
			DailyKothChallenge challenge = game.kothChallengeManager.GetKothChallenge();
			int earned = challenge.getStars(game.PlayerData.currentKothScore);
			ending.ShowStars(earned, earned - challenge.getStars(game.oldKothScore));
			ending.ShowStar1();
			ending.ShowStar2();
			ending.ShowStar3();
			Assert.Equal(new[] { true, true, false }, Array.ConvertAll(stars, s => s.activeSelf));
			ending.ShowAwards();
			Assert.True(ending.RewardPopup.activeSelf);
			ok.onClick.Invoke();
			Assert.False(ending.RewardPopup.activeSelf);
			Assert.Equal(tickets + 2, game.PlayerData.tickets);
			Assert.Equal(coins + 75, game.PlayerData.coins);
			Assert.True(game.PlayerData.kothTickets);
			Assert.True(game.PlayerData.kothCoins);
			Assert.False(game.kothChallengeManager.AwardTickets || game.kothChallengeManager.AwardCoins);
			Assert.Empty(StandInHost.Faults);

			// The run ends in the menu, where the challenge button shows the day's two stars.
			StandInHost.StepUntil(() => SceneManager.GetActiveScene().name == "Menu", 600);
			var buttonObject = new GameObject("KothButton");
			buttonObject.SetActive(false);
			Animator animator = buttonObject.AddComponent<Animator>();
			KothButton button = buttonObject.AddComponent<KothButton>();
			button.Star1 = new GameObject("Star1");
			button.Star2 = new GameObject("Star2");
			button.Star3 = new GameObject("Star3");
			buttonObject.SetActive(true);
			Frames(2);
			Assert.Equal(0.9f, animator.speed);
			button.ShowStar1();
			button.ShowStar2();
			button.ShowStar3();
			Assert.Equal(new[] { true, true, false }, new[] { button.Star1.activeSelf, button.Star2.activeSelf, button.Star3.activeSelf });

			// Saved: the next run finds the rewards, the day's score and its best on the daily board.
			Frames(300);
			Restart();
			game = GameManager.Instance;
			Assert.Equal(tickets + 2, game.PlayerData.tickets);
			Assert.Equal(coins + 75, game.PlayerData.coins);
			Assert.Equal(12, game.PlayerData.currentKothScore);
			Assert.True(game.PlayerData.kothTickets && game.PlayerData.kothCoins);
			SportsLeaderboardManager board = GameManager.Instance.GetLeaderBoard;
			board.LoadScoresFromLeaderboard();
			Assert.Equal(12, board.GetHighScore());
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void ARunThatEarnsNoStarShowsNoneAndFlashesNone()
		{
			Boot();
			GameManager game = GameManager.Instance;
			// Challenge 4: collect the trophies within 30, 20 or 10 s; this run takes 40 s.
			game.PlayerData.currentKoth = 4;
			game.PlayerData.currentKothTime = DateTime.Now;
			game.kothChallengeManager.SetupKothParameters();
			FootballScene scene = BuildChallengeScene();
			Wire(scene, "_gameTimer", 40f);
			Wire(scene, "_p1Goal", true);
			typeof(FootballScene).GetMethod("HandleHits", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(scene, null);
			Assert.Equal(4000, game.PlayerData.currentKothScore);

			(KothStarsEnding ending, GameObject[] stars, Button ok) = BuildEndScreen();
			DailyKothChallenge challenge = game.kothChallengeManager.GetKothChallenge();
			int earned = challenge.getStars(game.PlayerData.currentKothScore);
			ending.ShowStars(earned, earned - challenge.getStars(game.oldKothScore));
			ending.ShowStar1();
			ending.ShowStar2();
			ending.ShowStar3();
			Assert.Equal(new[] { false, false, false }, Array.ConvertAll(stars, s => s.activeSelf));
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void TheDailyBoardKeepsTheBestScoreAsTheDaysChallengeJudgesIt()
		{
			Boot();
			GameManager game = GameManager.Instance;
			// Challenge 4: collect the trophies as fast as possible, a lower time is better.
			game.PlayerData.currentKoth = 4;
			game.PlayerData.currentKothTime = DateTime.Now;
			SportsLeaderboardManager board = game.GetLeaderBoard;
			board.ShowLeaderboard();
			Assert.Equal(-1, board.GetHighScore());
			Assert.Equal("-", board.GetHighScoreToString());

			// Runs report 25 s, then a slower 30 s, then 18 s: the board keeps the fastest.
			board.ReportScore(2500, "koth_4");
			board.ReportScore(3000, "koth_4");
			board.LoadScoresFromLeaderboard();
			Assert.Equal(2500, board.GetHighScore());
			board.ReportScore(1800, "koth_4");
			board.ShowLeaderboard();
			Assert.Equal(1800, board.GetHighScore());
			Assert.Equal("18.00 s", board.GetHighScoreToString());

			// The testing menu's skip moves on to challenge 5 (survive, a longer time is better): it has its own board.
			game.kothChallengeManager.UpdateDaily(true);
			Assert.Equal(5, game.PlayerData.currentKoth);
			board.LoadScoresFromLeaderboard();
			Assert.Equal(-1, board.GetHighScore());
			board.ReportScore(1200, "koth_5");
			board.ReportScore(900, "koth_5");
			board.LoadScoresFromLeaderboard();
			Assert.Equal(1200, board.GetHighScore());
			Assert.Empty(StandInHost.Faults);
		}
	}
}
