using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class TournamentTests : OfflineGameTest
	{
		static GameObject Template<T>(string name) where T : Component
		{
			var go = new GameObject(name);
			go.AddComponent<RectTransform>();
			go.AddComponent<T>();
			return go;
		}

		/// <summary>The tournament menu as its scene holds it: the league manager with its streak bar (its slots returned) and two skin previews.</summary>
		internal static (LeagueManager, GameObject) BuildTournamentMenu()
		{
			var menu = new GameObject("TournamentMenu");
			menu.SetActive(false);
			menu.AddComponent<RectTransform>();
			WinStreakUIManager streak = Child<WinStreakUIManager>(menu, "WinStreak");
			streak.gameObject.AddComponent<RectTransform>();
			var slots = new GameObject("StreakContainer");
			slots.transform.SetParent(streak.transform);
			Wire(streak, "StreakContainer", slots);
			foreach (string slot in new[] { "StreakTemplate", "StreakEmptyTemplate", "StreakFinalTemplate", "StreakFinalEmptyTemplate" })
				Wire(streak, slot, new GameObject(slot));
			LeagueManager league = menu.AddComponent<LeagueManager>();
			Wire(league, "streakUiManager", streak);
			foreach (string window in new[] { "p1PreviewWindow", "p2PreviewWindow" })
			{
				SkinPreview preview = Child<SkinPreview>(menu, window);
				var camera = new GameObject("SkinPartSlotCamera");
				camera.AddComponent<Camera>();
				camera.AddComponent<SkinpartSlotCamera>();
				Wire(preview, "_skinPartSlotCameraPrefab", camera);
				Wire(preview, "_previewImage", Child<RawImage>(preview.gameObject, "Image"));
				Wire(league, window, preview);
			}
			// The formula car's thumbnail prefab (art): a blank object.
			var thumbnail = new GameObject("Car5");
			thumbnail.SetActive(false);
			thumbnail.AddComponent<CarSkinAnchors>();
			Resources.Add("CarThumbnailsGenerated/Car5", thumbnail);
			return (league, slots);
		}

		static TournamentPrizeUI PrizeMarker(string name)
		{
			GameObject marker = Template<TournamentPrizeUI>(name);
			marker.SetActive(false);
			TournamentPrizeUI ui = marker.GetComponent<TournamentPrizeUI>();
			Wire(ui, "Icon", Child<Image>(marker, "Icon"));
			Wire(ui, "Background", Child<Image>(marker, "Background"));
			foreach (string gained in new[] { "GainedSlice", "GainedSprite" })
			{
				var go = new GameObject(gained);
				go.transform.SetParent(marker.transform);
				go.SetActive(false);
				Wire(ui, gained, go);
			}
			return ui;
		}

		/// <summary>The points dialog prefab the tournament screens open, on the dialog manager.</summary>
		static void WirePointsDialog()
		{
			// A prefab is an asset: it outlives scene loads.
			var points = new GameObject("TournamentPointsGainedDialog");
			points.SetActive(false);
			Object.DontDestroyOnLoad(points);
			TournamentPointsGainedDialog dialog = points.AddComponent<TournamentPointsGainedDialog>();
			Wire(dialog, "_title", Child<Text>(points, "Title"));
			var container = new GameObject("ItemContainer");
			container.transform.SetParent(points.transform);
			Wire(dialog, "ItemContainer", container);
			GameObject row = Template<HorizontalLayoutGroup>("PrizePointItem");
			row.transform.SetParent(points.transform);
			PrizePointItem item = row.AddComponent<PrizePointItem>();
			Wire(item, "_label", Child<Text>(row, "Label"));
			Wire(item, "_points", Child<Text>(row, "Points"));
			Wire(dialog, "_itemTemplate", item);
			Wire(DialogManager.Instance, "_dialogs", new Dialog[] { dialog });
		}

		/// <summary>The bracket screen as its scene holds it: the controller with its art and camera, and the play button.</summary>
		internal static (TournamentController, Button) BuildBracketScreen()
		{
			var screen = new GameObject("Tournament");
			screen.SetActive(false);
			TournamentController controller = screen.AddComponent<TournamentController>();
			Wire(controller, "_playerIcons", new[] { Resources.Load<Sprite>("Tournament/PlayerIcon") });
			object entry = new PlayerIconEntry();
			typeof(PlayerIconEntry).GetField("_skinID", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(entry, "Blue");
			Wire(controller, "_playerIconEntries", new[] { (PlayerIconEntry)entry });
			Wire(controller, "_tournamentPlayerColorsSets", new[] { new TournamentPlayerColors(new Material((Shader)null), new Material((Shader)null)), new TournamentPlayerColors(new Material((Shader)null), new Material((Shader)null)) });
			var cameraObject = new GameObject("TournamentCamera");
			cameraObject.transform.SetParent(screen.transform);
			Camera camera = cameraObject.AddComponent<Camera>();
			TournamentCamera tournamentCamera = cameraObject.AddComponent<TournamentCamera>();
			Wire(tournamentCamera, "_camera", camera);
			Wire(controller, "_tournamentCamera", tournamentCamera);
			Wire(controller, "_bracketCamera", camera);
			Button play = Child<Button>(screen, "Play");
			Wire(play.gameObject.AddComponent<LaunchTournamentMatchButton>(), "_tournamentController", controller);
			screen.SetActive(true);
			Frames(1);
			return (controller, play);
		}

		[Fact]
		public void TheBracketIsBuiltAndSavedAMatchIsLaunchedAndTheNextVisitAwardsTheWin()
		{
			Boot();
			WirePointsDialog();
			GameManager game = GameManager.Instance;
			(TournamentController controller, Button play) = BuildBracketScreen();

			// The first visit builds a five-round bracket: 16 first-round matches down to the final, one human among 32.
			controller.ShowTournament();
			Assert.Equal(1, game.PlayerData.tournamentRound);
			Assert.Equal(31, game.PlayerData.tournamentMatchData.Length);
			Assert.Equal(32, game.PlayerData.tournamentPlayerData.Length);
			Assert.Single(game.PlayerData.tournamentPlayerData, p => p.TournamentPlayerType == (int)TournamentPlayerType.Human);

			play.onClick.Invoke();
			StandInHost.StepUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Game", 600);
			Assert.Equal(Utils.GameMode.Tournament, game.matchSettings.gameMode);
			Assert.Equal(1, game.PlayerData.superSoccerStreak);

			// The player won the match; the next visit to the bracket settles it from the saved bracket.
			game.PlayerData.pendingTournamentMatchResult = (int)TournamentMatchResult.P1Won;
			int prizePoints = TournamentPrizeManager.Instance.GetPrizePoints();
			(TournamentController next, _) = BuildBracketScreen();
			next.ShowTournament();
			Assert.Equal(2, game.PlayerData.tournamentRound);
			Assert.Equal(20, TournamentRankManager.Instance.GetSeasonRankPoints());
			Assert.Equal(1, TournamentRankManager.Instance.GetSeasonWins());
			Assert.Equal(prizePoints + 110, TournamentPrizeManager.Instance.GetPrizePoints());
			Assert.Equal((int)TournamentMatchResult.None, game.PlayerData.pendingTournamentMatchResult);
			Assert.NotNull(DialogManager.Instance.GetComponentInChildren<TournamentPointsGainedDialog>());
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void ThePrizeBarOpensTheTiersThePlayersPrizePointsReach()
		{
			Boot();
			GameManager game = GameManager.Instance;
			// The season's prize tiers (asset): 5 tickets at 100 points, 3 free spins at 500.
			var data = ScriptableObject.CreateInstance<TournamentData>();
			Wire(data, "_prizeTiers", new List<TournamentPrizeTier>
			{
				new TournamentPrizeTier(100, PrizeIcon.Tickets, new TournamentPrize(TournamentPrize.PrizeType.Tickets, 5)),
				new TournamentPrizeTier(500, PrizeIcon.Custom, new TournamentPrize(TournamentPrize.PrizeType.FreeSpins, 3), "BigPrize"),
			});
			Wire(DDDatabase.Instance, "_tournamentData", data);
			Wire(DDDatabase.Instance, "_tournamentDataDebug", data);
			TournamentPrizeManager.Instance.UpdatePoints(150);
			int tickets = game.PlayerData.tickets;
			int spins = game.PlayerData.freeSpins;

			// The tournament menu's prize bar: the fill, the points text and the tier markers' manager.
			var bar = new GameObject("PrizeBar");
			bar.SetActive(false);
			TournamentPrizeUIManager markers = Child<TournamentPrizeUIManager>(bar, "Prizes");
			Wire(markers, "TemplateSmall", PrizeMarker("Small"));
			Wire(markers, "TemplateBig", PrizeMarker("Big"));
			Wire(markers, "PrizePopCurve", AnimationCurve.EaseInOut(0, 0, 1, 1));
			TournamentPrizeBarUI prizeBar = bar.AddComponent<TournamentPrizeBarUI>();
			Wire(prizeBar, "prizeUIManager", markers);
			RectTransform fill = Child<RectTransform>(bar, "BarFill");
			fill.sizeDelta = new Vector2(500, 20);
			Wire(prizeBar, "BarFill", fill.transform);
			Text pointsText = Child<Text>(bar, "PrizePoints");
			Wire(prizeBar, "PrizePointsText", pointsText);
			Wire(prizeBar, "SimpleBounce", AnimationCurve.EaseInOut(0, 0, 1, 1));
			bar.SetActive(true);
			prizeBar.Initialize();
			Frames(60);

			TournamentPrizeUI[] shown = markers.GetComponentsInChildren<TournamentPrizeUI>();
			Assert.Equal(new[] { 100, 500 }, shown.Select(m => m.Points));
			Assert.Equal("150/500", pointsText.text);
			// 150 points reach the first tier: it opens, gives its prize and shows as gained.
			Assert.Equal(tickets + 5, game.PlayerData.tickets);
			Assert.True(shown[0].transform.Find("GainedSlice").gameObject.activeSelf);
			Assert.Equal(TournamentPrizeManager.TierState.Locked, TournamentPrizeManager.Instance.GetTierState(100));
			// Clicking the unreached tier opens nothing.
			shown[1].OnClick();
			Assert.Equal(spins, game.PlayerData.freeSpins);
			Assert.False(shown[1].transform.Find("GainedSlice").gameObject.activeSelf);

			// A won round brings the points to 550: the bar fills and opens the last tier.
			TournamentPrizeManager.Instance.UpdatePoints(400);
			Frames(60);
			Assert.Equal("550", pointsText.text);
			Assert.Equal(spins + 3, game.PlayerData.freeSpins);
			Assert.Equal(tickets + 5, game.PlayerData.tickets);
			Assert.True(shown[1].transform.Find("GainedSlice").gameObject.activeSelf);
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void TheLeagueSettlesALostRoundThenAPlayedRoundCostsEnergyAndLoadsTheGame()
		{
			Boot();
			GameManager game = GameManager.Instance;
			// The player left round 3 of the league without a win: StartRound had recorded the loss ahead.
			game.PlayerData.tournamentRound = 3;
			game.PlayerData.pendingTournamentMatchResult = (int)TournamentMatchResult.P2Won;
			game.PlayerData.energy = 20;
			int prizePoints = TournamentPrizeManager.Instance.GetPrizePoints();

			WirePointsDialog();
			(LeagueManager league, _) = BuildTournamentMenu();
			Button play = Child<Button>(league.gameObject, "Play");
			play.gameObject.AddComponent<StartRoundButton>();
			league.gameObject.SetActive(true);
			Frames(2);
			Assert.Empty(StandInHost.Faults);

			// A loss gives 10 + 3 * 10 prize points, no rank points, and restarts the league.
			Assert.Equal(prizePoints + 40, TournamentPrizeManager.Instance.GetPrizePoints());
			Assert.Equal(0, TournamentRankManager.Instance.GetSeasonRankPoints());
			Assert.Equal(1, game.PlayerData.tournamentRound);
			Assert.Equal((int)TournamentMatchResult.None, game.PlayerData.pendingTournamentMatchResult);
			TournamentPointsGainedDialog shown = DialogManager.Instance.GetComponentInChildren<TournamentPointsGainedDialog>();
			Assert.NotNull(shown);
			Assert.True(shown.gameObject.activeSelf);
			Assert.Contains(game.GetString(DatabaseVariables.VariableString.OpponentName), DDDatabase.Instance.AILeaderboardData.Opponents.Select(o => o.name));

			// Play: the round costs 15 energy, a loss is recorded ahead and the round's level loads.
			play.onClick.Invoke();
			StandInHost.StepUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Game", 600);
			Assert.Equal(5, game.PlayerData.energy);
			Assert.Equal((int)TournamentMatchResult.P2Won, game.PlayerData.pendingTournamentMatchResult);
			Assert.Equal(Utils.GameMode.Tournament, game.matchSettings.gameMode);
			Assert.Equal((int)LevelID.soccerfield, game.matchSettings.level);
			Assert.Empty(StandInHost.Faults);

			// The game saves within its save interval: the next run finds the reset league and the loss recorded ahead.
			Frames(300);
			Restart();
			Assert.Equal(1, GameManager.Instance.PlayerData.tournamentRound);
			Assert.Equal((int)TournamentMatchResult.P2Won, GameManager.Instance.PlayerData.pendingTournamentMatchResult);
			Assert.Equal(prizePoints + 40, TournamentPrizeManager.Instance.GetPrizePoints());
		}

		/// <summary>The tournament menu's leaderboard, opened: the UI with its row template and texts; returns the rows' container.</summary>
		static VerticalLayoutGroup SeasonBoard(out LeaderboardUI ui)
		{
			var board = new GameObject("Leaderboard");
			board.SetActive(false);
			ui = Child<LeaderboardUI>(board, "LeaderboardUI");
			var template = new GameObject("ItemTemplate");
			template.AddComponent<RectTransform>();
			LeaderboardUIItem item = template.AddComponent<LeaderboardUIItem>();
			item.PlacementText = Child<Text>(template, "Placement");
			item.NameText = Child<Text>(template, "Name");
			item.ScoreText = Child<Text>(template, "Score");
			item.BG = Child<Image>(template, "BG");
			Wire(ui, "ItemTemplate", item);
			VerticalLayoutGroup container = Child<VerticalLayoutGroup>(ui.gameObject, "Container");
			Wire(ui, "Container", container);
			foreach (string text in new[] { "LeaderboardName", "You", "YourScore", "YourPlacement" })
				Wire(ui, text, Child<Text>(ui.gameObject, text));
			Wire(board.AddComponent<LeaderboardController>(), "DummyLeaderboard", ui);
			board.SetActive(true);
			Frames(2);
			return container;
		}

		[Fact]
		public void TheSeasonBoardOpensOnTheBootScenesOpponents()
		{
			Boot();

			VerticalLayoutGroup container = SeasonBoard(out _);

			// The opponents and the player, less the last of the sorted list.
			int opponents = DDDatabase.Instance.AILeaderboardData.Opponents.Count;
			Assert.Equal(opponents, container.GetComponentsInChildren<LeaderboardUIItem>().Length);
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void TheSeasonLeaderboardListsTheAIOpponentsAndThePlayerSorted()
		{
			Boot();
			// The database's AI opponents (asset): flat score curves worth 150, 20 and 0 points a round.
			var ai = ScriptableObject.CreateInstance<TournamentLeaderboardAIOpponents>();
			ai.Opponents = new List<TournamentLeaderboardAIOpponents.LeaderboardAIOpponent>
			{
				new TournamentLeaderboardAIOpponents.LeaderboardAIOpponent("Low", new AnimationCurve(new Keyframe(0, 0.05f, 0, 0))),
				new TournamentLeaderboardAIOpponents.LeaderboardAIOpponent("Ace", new AnimationCurve(new Keyframe(0, 0.9f, 0, 0))),
				new TournamentLeaderboardAIOpponents.LeaderboardAIOpponent("Mid", new AnimationCurve(new Keyframe(0, 0.2f, 0, 0))),
			};
			Wire(DDDatabase.Instance, "_aiLeaderboardData", ai);
			Wire(DDDatabase.Instance, "_aiLeaderboardDataDebug", ai);
			// The player has as many season rank points as "Mid": a tie puts the player ahead.
			TournamentRankManager.Instance.UpdateRankPoints(20);

			VerticalLayoutGroup container = SeasonBoard(out LeaderboardUI ui);

			string[] Rows() => container.GetComponentsInChildren<LeaderboardUIItem>()
				.Select(r => r.PlacementText.text + r.NameText.text + " " + r.ScoreText.text + (r.BG.enabled ? " *" : "")).ToArray();
			// The last of the sorted list is left out.
			Assert.Equal(new[] { "1.Ace 150", "2.You 20 *", "3.Mid 20" }, Rows());
			Assert.Equal("2.", ((Text)typeof(LeaderboardUI).GetField("YourPlacement", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ui)).text);

			// A settled tournament round raises LeaderboardUpdated: the board is rebuilt with the new points.
			TournamentRankManager.Instance.UpdateRankPoints(200);
			DDEventManager<DDSportsEventManager>.AddGenericEvent(DDLeaderboardEvents.LeaderboardUpdated, null);
			Frames(2);
			Assert.Equal(new[] { "1.You 220 *", "2.Ace 150", "3.Mid 20" }, Rows());
			Assert.Empty(StandInHost.Faults);
		}
	}
}
