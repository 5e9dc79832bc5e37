/*
 * Fills the leaderboard with computer opponents whose scores come from the current season's
 * progress. CreateDummyLeaderboard works out a round count, SetOpponentData turns each opponent's
 * score curve into points, and the sorted list goes to LeaderboardUI. This runs on Start and again
 * whenever a LeaderboardUpdated event arrives while the object is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeaderboardController : MonoBehaviour, IDDEventObserver
{
    [SerializeField]
    LeaderboardUI DummyLeaderboard;

    List<LeaderboardItemData> OpponentData;

    void Start()
    {
        CreateDummyLeaderboard();
    }

    void CreateDummyLeaderboard()
    {
        int rounds = SingletonBase<StatisticsManager>.Instance.GetCurrentSeasonRoundsStarted();

        // The round count is the larger of rounds started divided by the AI update interval and
        // rounds won, halved with integer division and at least 1; e.g. 12 started, interval 3 and
        // 5 won give max(4, 5) / 2 = 2.
        int wallScoreRounds = Mathf.Max(rounds / SingletonBase<DDDatabase>.Instance.AILeaderboardData.AIUpdatesEveryThisRound, SingletonBase<StatisticsManager>.Instance.GetCurrentSeasonRoundsWon()) / 2;
        if (wallScoreRounds < 1)
        {
            wallScoreRounds = 1;
        }

        OpponentData = new List<LeaderboardItemData>();
        foreach (TournamentLeaderboardAIOpponents.LeaderboardAIOpponent opponent in SingletonBase<DDDatabase>.Instance.AILeaderboardData.Opponents)
        {
            OpponentData.Add(SetOpponentData(opponent, wallScoreRounds));
        }
        OpponentData.Sort();

        DummyLeaderboard.CreateList(OpponentData);
    }

    private void OnEnable()
    {
        // Observers are added on enable and removed on disable, so refreshes happen only while the
        // leaderboard is active.
        DDSportsEventManager.AddObserver(this, DDSportsTournamentEvents.RankPointsUpdated);
        DDEventManager<DDSportsEventManager>.AddObserver(this, DDLeaderboardEvents.LeaderboardUpdated);
    }

    private void OnDisable()
    {
        DDSportsEventManager.RemoveObserver(this, DDSportsTournamentEvents.RankPointsUpdated);
        DDEventManager<DDSportsEventManager>.RemoveObserver(this, DDLeaderboardEvents.LeaderboardUpdated);
    }

    LeaderboardItemData SetOpponentData(TournamentLeaderboardAIOpponents.LeaderboardAIOpponent opponent, int rounds)
    {
        // So, start growing their point total given we've played at least this many tournaments.
        int points = 0;
        // Points come in blocks of MaxRounds, and each block adds one tier value per round it
        // covers, all evaluated at the same curve point rounds / MaxRounds. With MaxRounds 10 and
        // rounds 13, the first block adds 10 values at curve(1.3) and the second adds 3 values at
        // curve(0.3).
        while (rounds > 0)
        {
            for (int i=0; i < SingletonBase<DDDatabase>.Instance.AILeaderboardData.MaxRounds; i++)
            {
                if(i>=rounds)
                {
                    break;
                }
                float lifetimePoints = opponent.scoreOverLifetime.Evaluate((float)rounds / (float)SingletonBase<DDDatabase>.Instance.AILeaderboardData.MaxRounds);
                int pointsToAdd = 0;
                if (lifetimePoints < 0.1f)
                {
                    pointsToAdd = 0;
                }
                else if (lifetimePoints < 0.3f)
                {
                    pointsToAdd = 20;
                }
                else if (lifetimePoints < 0.5f)
                {
                    pointsToAdd = 40;
                }
                else if (lifetimePoints < 0.65f)
                {
                    pointsToAdd = 80;
                }
                else if (lifetimePoints < 0.85f)
                {
                    pointsToAdd = 100;
                }
                else
                {
                    pointsToAdd = 150;
                }

                points += pointsToAdd;
            }

            rounds -= SingletonBase<DDDatabase>.Instance.AILeaderboardData.MaxRounds;
        }
        return new LeaderboardItemData(opponent.name, points, false);
    }

    public void EventHappened(DDEvent se)
    {
        if (se.EventName == DDSportsTournamentEvents.RankPointsUpdated.ToString())
        {
        }
        else if(se.EventName == DDLeaderboardEvents.LeaderboardUpdated.ToString())
        {
            CreateDummyLeaderboard();
        }
    }

    public string ObserverId()
    {
        return "LeaderboardManager";
    }
}
