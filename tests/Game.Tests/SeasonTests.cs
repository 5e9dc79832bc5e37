using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class SeasonTests : OfflineGameTest
	{
		/// <summary>The season notice prefab the dialog manager opens.</summary>
		static void WireSeasonDialog()
		{
			// A prefab is an asset: it outlives scene loads.
			var prefab = new GameObject("SeasonChangedDialog");
			prefab.SetActive(false);
			Object.DontDestroyOnLoad(prefab);
			SeasonChangedDialog dialog = prefab.AddComponent<SeasonChangedDialog>();
			Wire(dialog, "_title", Child<Text>(prefab, "Title"));
			Wire(dialog, "_desc", Child<Text>(prefab, "Desc"));
			Wire(DialogManager.Instance, "_dialogs", new Dialog[] { dialog });
		}

		[Fact]
		public void ANewSeasonStartsTheSeasonsCountersFromZeroKeepsTheLastSeasonAndShowsItsNotice()
		{
			Boot();
			GameManager game = GameManager.Instance;
			// The last session was in last week's season: a won tournament, rounds won and rank points there.
			string lastSeason = TournamentSeasonManager.GetSeasonName(DateTime.Now.AddDays(-game.SeasonLength));
			Assert.NotEqual(TournamentSeasonManager.CurrentSeasonName, lastSeason);
			game.SetString("TournamentSeason", lastSeason);
			game.PlayerData.SportsStatistics.CurrentTournamentsWon = 1;
			game.PlayerData.SportsStatistics.CurrentTournamentRoundsWon[1] = 3;
			game.PlayerData.SportsStatistics.seasonRank[lastSeason] = 120;
			game.SetInt("oldPrizeAmount", 300);
			game.PlayerData.pendingNotices.Add("new_season_started_winter");
			game.SaveGameNow();

			Restart();
			game = GameManager.Instance;
			Assert.Equal(0, game.PlayerData.SportsStatistics.CurrentTournamentsWon);
			Assert.Empty(game.PlayerData.SportsStatistics.CurrentTournamentRoundsWon);
			Assert.Equal(0, game.GetInt("oldPrizeAmount"));
			Assert.Equal(TournamentSeasonManager.CurrentSeasonName, game.GetString("TournamentSeason"));
			Assert.Equal(0, TournamentRankManager.Instance.GetSeasonRankPoints());
			Assert.Equal(120, game.PlayerData.SportsStatistics.seasonRank[lastSeason]);

			// The game modes hub checks the notices: the season notice opens and the queue is emptied.
			WireSeasonDialog();
			MessageManager.Instance.CheckNotices();
			Frames(2);
			SeasonChangedDialog shown = DialogManager.Instance.GetComponentInChildren<SeasonChangedDialog>();
			Assert.NotNull(shown);
			Assert.True(shown.gameObject.activeSelf);
			Assert.Equal("Notice", shown.transform.Find("Title").GetComponent<Text>().text);
			Assert.Equal("The winter season has started!", shown.transform.Find("Desc").GetComponent<Text>().text);
			Assert.Empty(game.PlayerData.pendingNotices);
			Assert.Empty(StandInHost.Faults);
		}
	}
}
