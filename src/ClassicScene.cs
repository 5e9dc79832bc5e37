/*
 * Runs first-to-winLimit car football: HandleHits turns helmet hits flagged by the base scene into
 * points, then records statistics, saves and ends the round. Each point against a
 * computer-controlled player 2 moves the shared difficulty within 1 to 10, down when player 2
 * scores and up when player 1 scores. Scores live only in this object; Retry clears them and
 * UpdatePlayerStatistics reads them at the end of a match.
 */
using UnityEngine;

using UnityEngine.UI;

public class ClassicScene : BaseScene

{

    /// <summary>
    /// Points for each side, counted up in HandleHits and read when the match ends.
    /// </summary>
    private int p1Score;

    private int p2Score;

    /// <summary>
    /// A side wins on reaching this value exactly; each point adds one, so it cannot be skipped.
    /// </summary>
    public int winLimit = 5;

    public override void Retry()

    {

        base.Retry();

        // The base Retry runs first, so both scores are zero by the time it returns.
        p1Score = 0;

        p2Score = 0;

    }

    protected override void RestartRound()

    {

        base.RestartRound();

        int p1Car = _gman.matchSettings.p1Car;

        int p2Car = _gman.matchSettings.p2Car;

        bool p1ai = _gman.matchSettings.p1AIOn;

        bool p2ai = _gman.matchSettings.p2AIOn;

        // Both cars come from the match settings and spawn at the map's own points, with their AI
        // flags passed along.
        LoadCar(p1Car, -1, 1, p1ai, mapScript.SpawnPositionP1);

        LoadCar(p2Car, -1, 2, p2ai, mapScript.SpawnPositionP2);

    }

    /// <summary>
    /// Same reset as RestartRound but no cars are loaded, for callers that keep the cars already on
    /// the field.
    /// </summary>
    protected void RestartRoundWithoutSpawning()

    {

        base.RestartRound();

    }

    protected override void HandleHits()

    {

        // Most frames have no hit, so nothing is scored, counted or saved.
        if (!_helmet1Hit && !_helmet2Hit)

        {

            return;

        }

        bool gameOver = false;

        if (_helmet1Hit && _helmet2Hit)

        {

            // Tie => note: onplayerscored will be empty, because score wont have changed. Effectively, both players scored.

            OnPlayerScored(0, p2Score, gameOver);

        }

        else if (_helmet1Hit)

        {

            p2Score++;

            // With winLimit 5, this turns true on the hit that takes player 2 from 4 to 5.
            gameOver = p2Score == winLimit;

            // Difficulty moves only when player 2 is computer-controlled; it steps down by one and
            // stops at 1.
            if (_gman.matchSettings.p2AIOn && _gman.PlayerData.gameDifficulty > 1)

            {

                _gman.PlayerData.gameDifficulty--;

                Debug.Log("Game difficulty set to " + _gman.PlayerData.gameDifficulty);

            }

            OnPlayerScored(2, p2Score, gameOver);

        }

        else if (_helmet2Hit)

        {

            p1Score++;

            gameOver = p1Score == winLimit;

            // Same guard as above but upward, stopping at 10, so a human player 1 who scores gets
            // a harder opponent.
            if (_gman.matchSettings.p2AIOn && _gman.PlayerData.gameDifficulty < 10)

            {

                _gman.PlayerData.gameDifficulty++;

                Debug.Log("Game difficulty set to " + _gman.PlayerData.gameDifficulty);

            }

            OnPlayerScored(1, p1Score, gameOver);

        }

        // The car played counter goes up on every handled hit, tie included, not once per match.
        Serializer.Statistics statistics = _gman.PlayerData.statistics;

        statistics.IncreasePlayTimesToCar(cars[0].id);

        int p2CarId = cars[1].id;

        if (_helmet1Hit && _helmet2Hit)

        {

            statistics.HelmetSmashed += 2;

            Debug.Log("stats added: 2 helmets smashed");

            if (p2CarId == 25)

            {

                statistics.UnicornsKilled++;

                Debug.Log("stats added: unicorn killed");

            }

        }

        else if (_helmet1Hit)

        {

            statistics.HelmetSmashed++;

            Debug.Log("stats added: 1 helmet smashed");

            if (_gman.matchSettings.p2AIOn)

            {

                statistics.AddKillToNemesis(cars[1].id);

                Debug.Log("nemesis kill added: " + cars[1].id);

            }

        }

        else if (_helmet2Hit)

        {

            statistics.HelmetSmashed++;

            if (p2CarId == 25)

            {

                statistics.UnicornsKilled++;

                Debug.Log("stats added: unicorn killed");

            }

        }

        // The save comes before EndRound, so the new score and statistics are stored even if the
        // round ends the match.
        _gman.SaveGame();

        EndRound(gameOver);

        mapScript.StopSuddenDeath();

    }

    protected override void UpdatePlayerStatistics()

    {

        base.UpdatePlayerStatistics();

        if (_gman.PlayerData.statistics != null)

        {

            Serializer.Statistics statistics = _gman.PlayerData.statistics;

            // The one-player counters apply only to a human player 1 against a computer player 2;
            // a match with two computer players changes nothing here.
            if (!_gman.matchSettings.p1AIOn && _gman.matchSettings.p2AIOn)

            {

                statistics.GamesPlayed1PScore++;

                if (p1Score > p2Score)

                {

                    statistics.GamesWon1PScore++;

                    // The win must have been 5 to 0 or similar: player 1 ahead and player 2 with
                    // no points.
                    if (p2Score == 0)

                    {

                        Debug.Log("flawless victory");

                        statistics.FlawlessVictories++;

                    }

                }

            }

            else if (!_gman.matchSettings.p1AIOn && !_gman.matchSettings.p2AIOn)

            {

                statistics.GamesPlayed2PScore++;

            }

        }

        // It saves even when statistics is null, so the base class's changes are still written.
        _gman.SaveGame();

    }

    protected override void EndGame()

    {

        base.EndGame();

        _gman.SaveGame();

    }

}
