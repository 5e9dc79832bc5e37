using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class TournamentEndTests : OfflineGameTest, IDisposable
	{
		void IDisposable.Dispose()
		{
			MatchScene.Forget();
			Dispose();
		}

		/// <summary>A dialog prefab (an asset: scene loads leave it) with the texts and buttons named.</summary>
		static T DialogPrefab<T>(string[] texts, params string[] buttons) where T : Dialog
		{
			var prefab = new GameObject(typeof(T).Name);
			prefab.SetActive(false);
			Object.DontDestroyOnLoad(prefab);
			T dialog = prefab.AddComponent<T>();
			foreach (string text in texts) Wire(dialog, text, Child<Text>(prefab, text));
			foreach (string button in buttons) Child<Button>(prefab, button);
			return dialog;
		}

		/// <summary>The dialogs the tournament screens open: points gained and won (each closed with OK), forfeit (yes and no).</summary>
		static void WireDialogs()
		{
			TournamentPointsGainedDialog points = DialogPrefab<TournamentPointsGainedDialog>(new[] { "_title" }, "OK");
			var container = new GameObject("ItemContainer");
			container.transform.SetParent(points.transform);
			Wire(points, "ItemContainer", container);
			var row = new GameObject("PrizePointItem");
			row.transform.SetParent(points.transform);
			row.AddComponent<RectTransform>();
			row.AddComponent<HorizontalLayoutGroup>();
			PrizePointItem item = row.AddComponent<PrizePointItem>();
			Wire(item, "_label", Child<Text>(row, "Label"));
			Wire(item, "_points", Child<Text>(row, "Points"));
			Wire(points, "_itemTemplate", item);
			TournamentWonDialog won = DialogPrefab<TournamentWonDialog>(new[] { "_title", "_desc" }, "OK");
			foreach (Dialog dialog in new Dialog[] { points, won })
				dialog.transform.Find("OK").gameObject.AddComponent<CloseDialogButton>();
			TournamentForfeitDialog forfeit = DialogPrefab<TournamentForfeitDialog>(new string[0], "Yes", "No");
			Wire(forfeit.transform.Find("Yes").gameObject.AddComponent<BooleanDialogButton>(), "_buttonValue", true);
			Wire(forfeit.transform.Find("No").gameObject.AddComponent<BooleanDialogButton>(), "_buttonValue", false);
			Wire(DialogManager.Instance, "_dialogs", new Dialog[] { points, won, forfeit });
		}

		static T Open<T>() where T : Dialog
		{
			return DialogManager.Instance.GetComponentsInChildren<T>().FirstOrDefault();
		}

		static void Press(Dialog dialog, string button)
		{
			dialog.transform.Find(button).GetComponent<Button>().onClick.Invoke();
		}

		static string[] Rows(TournamentPointsGainedDialog dialog)
		{
			return dialog.GetComponentsInChildren<PrizePointItem>().Where(r => r.name != "PrizePointItem")
				.Select(r => r.transform.Find("Label").GetComponent<Text>().text + " " + r.transform.Find("Points").GetComponent<Text>().text).ToArray();
		}

		static string[] Slots(GameObject container)
		{
			return Enumerable.Range(0, container.transform.childCount).Select(i => container.transform.GetChild(i))
				.Select(t => t.name.Replace("(Clone)", "") + " " + t.localPosition.x).ToArray();
		}

		[Fact]
		public void WinningTheLeaguesFinalRoundAwardsTheTrophyShowsBothDialogsAndRefillsTheStreakFromRoundOne()
		{
			Boot();
			WireDialogs();
			GameManager game = GameManager.Instance;
			// The player won round 5 of 5: the match end recorded the win.
			game.PlayerData.tournamentRound = 5;
			game.PlayerData.pendingTournamentMatchResult = (int)TournamentMatchResult.P1Won;
			int prizePoints = TournamentPrizeManager.Instance.GetPrizePoints();
			int trophies = TournamentRankManager.Instance.GetLifetimeTrophies();

			(LeagueManager league, GameObject streak) = TournamentTests.BuildTournamentMenu();
			league.gameObject.SetActive(true);
			Frames(2);
			Assert.Empty(StandInHost.Faults);

			// The final win: a trophy, 200 rank points, 1000 prize points, and the league starts again.
			Assert.Equal(trophies + 1, TournamentRankManager.Instance.GetLifetimeTrophies());
			Assert.Equal(200, TournamentRankManager.Instance.GetSeasonRankPoints());
			Assert.Equal(prizePoints + 1000, TournamentPrizeManager.Instance.GetPrizePoints());
			Assert.Equal(1, game.PlayerData.tournamentRound);
			Assert.Equal((int)TournamentMatchResult.None, game.PlayerData.pendingTournamentMatchResult);
			// The streak still shows the five rounds played.
			Assert.Equal(new[] { "StreakTemplate 0", "StreakTemplate 20", "StreakTemplate 40", "StreakTemplate 60", "StreakFinalTemplate 80" }, Slots(streak));

			// The won dialog opens first; the points dialog waits behind it.
			TournamentWonDialog won = Open<TournamentWonDialog>();
			Assert.True(won.gameObject.activeSelf);
			Assert.Equal(LocalizationManager.Instance.GetString("tournament_won_1"), won.transform.Find("_title").GetComponent<Text>().text);
			TournamentPointsGainedDialog points = DialogManager.Instance.GetComponentsInChildren<TournamentPointsGainedDialog>(true).Single();
			Assert.False(points.gameObject.activeSelf);
			Press(won, "OK");
			Frames(2);
			Assert.Null(Open<TournamentWonDialog>());
			Assert.True(points.gameObject.activeSelf);
			// Base 10, round 50, victory 450 and the cleared bonus 490: 1000 in all, with the 200 rank points.
			Assert.Equal(new[] { "10", "50", "450", "490", "1000", "200" }, Rows(points).Select(r => r.Split(' ').Last().TrimStart('+')));

			// Closing it animates the streak back to round one: the first place won, the other four empty.
			Press(points, "OK");
			Frames(120);
			Assert.Null(Open<TournamentPointsGainedDialog>());
			Assert.Equal(new[] { "StreakTemplate 0", "StreakEmptyTemplate 20", "StreakEmptyTemplate 40", "StreakEmptyTemplate 60", "StreakFinalEmptyTemplate 80" }, Slots(streak));
			Assert.Empty(StandInHost.Faults);

			// Saved: the next run finds the trophy and the league back at round one.
			Frames(60);
			Restart();
			Assert.Equal(trophies + 1, TournamentRankManager.Instance.GetLifetimeTrophies());
			Assert.Equal(1, GameManager.Instance.PlayerData.tournamentRound);
			Assert.Equal((int)TournamentMatchResult.None, GameManager.Instance.PlayerData.pendingTournamentMatchResult);
		}

		/// <summary>
		/// What a tournament match loads: the Secret Soccer car (its prefab with body, helmet and two tyres, and
		/// its art prefab) and the super soccer ball, beside the football prefabs' balls.
		/// </summary>
		static void AddTournamentPrefabs()
		{
			MatchScene.AddSecretSoccerCarPrefabs();
			MatchScene.AddSuperSoccerBall<Football>();
		}

		[Fact]
		public void ForfeitingALaunchedBracketMatchGoesBackToTheTournamentAndTheNextVisitFindsTheBracketAsItWas()
		{
			MatchScene.AddFootballPrefabs();
			AddTournamentPrefabs();
			Boot();
			WireDialogs();
			GameManager game = GameManager.Instance;
			game.PlayerData.gamePhase = 8; // past the first-time flow
			(TournamentController controller, Button play) = TournamentTests.BuildBracketScreen();
			controller.ShowTournament();
			// The bracket's drawn line-up: each player's name.
			string[] players = game.PlayerData.tournamentPlayerData.Select(p => p.TournamentPlayerName).ToArray();
			int prizePoints = TournamentPrizeManager.Instance.GetPrizePoints();

			play.onClick.Invoke();
			Assert.True(StandInHost.StepUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Game", 600));
			// The drawn field is art this test does not hold: the match plays on the test's arena. LoadCar takes the
			// Secret Soccer Car5 whatever the car id, which only names the skins (MatchScene's default one).
			game.matchSettings.level = MatchScene.LevelId;
			game.matchSettings.p1Car = MatchScene.CarId;
			game.matchSettings.p2Car = MatchScene.CarId;
			GameUI ui = MatchScene.BuildFootballScene();
			Frames(3);
			ui.OnTutorialButtonClick();
			Frames(2);

			// Back from the pause menu asks first; no plays on.
			ui.OnClickPause();
			ui.OnClickBack();
			Frames(2);
			Press(Open<TournamentForfeitDialog>(), "No");
			Frames(5);
			Assert.Null(Open<TournamentForfeitDialog>());
			Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

			// Yes forfeits: back to the tournament menu. The launch recorded no result ahead (only the round's
			// start through the controller does) and the forfeit records none: the match counts for nothing.
			ui.OnClickBack();
			Frames(2);
			Press(Open<TournamentForfeitDialog>(), "Yes");
			Assert.True(StandInHost.StepUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Menu", 600));
			Assert.Equal(Utils.Menus.SuperSoccer1PTournament, game.initialMenuOrder.Last());
			Assert.Null(Open<TournamentForfeitDialog>());
			Assert.Equal((int)TournamentMatchResult.None, game.PlayerData.pendingTournamentMatchResult);
			Assert.Empty(StandInHost.Faults);

			// The next run's visit to the bracket finds the saved bracket as it was, still in round one, and awards nothing.
			Frames(60);
			Restart();
			WireDialogs();
			game = GameManager.Instance;
			Assert.Equal(1, game.PlayerData.superSoccerStreak);
			(TournamentController next, _) = TournamentTests.BuildBracketScreen();
			next.ShowTournament();
			Assert.Equal(players, game.PlayerData.tournamentPlayerData.Select(p => p.TournamentPlayerName));
			Assert.All(game.PlayerData.tournamentMatchData, m => Assert.Equal(-1, m.Winner));
			Assert.Equal(1, game.PlayerData.tournamentRound);
			Assert.Equal(prizePoints, TournamentPrizeManager.Instance.GetPrizePoints());
			Assert.Equal(0, TournamentRankManager.Instance.GetSeasonRankPoints());
			Assert.Null(Open<TournamentPointsGainedDialog>());
			Assert.Empty(StandInHost.Faults);
		}
	}
}
