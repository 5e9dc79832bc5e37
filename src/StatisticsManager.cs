/*
 * Counts tournament rounds started, won and lost per difficulty key, plus tournaments won, in the
 * player's saved statistics, and reports each change to analytics. Init saves the game and
 * registers this observer for four tournament events. EventHappened sends each round event through
 * UpdateValue, which increments both the current-season and all-time dictionaries for the event's
 * key and logs the new counts. The season getters sum the current-season dictionaries across every
 * difficulty from Easy to Legendary.
 */
using Pribevik.Sports;

public class StatisticsManager : SingletonBase<StatisticsManager>, IDDEventObserver
{
    /// <summary>
    /// Round events must carry a boxed int in EventObject, which is used as the difficulty key; any
    /// other payload makes the cast throw. Event names not matched here are ignored.
    /// </summary>
    public void EventHappened(DDEvent se)
    {
        if (se.EventName == DDSportsTournamentEvents.RoundWon.ToString())
        {
            UpdateValue(AnalyticsManager.TournamentAnalytics.WinRound,
               ref SingletonBase<GameManager>.Instance.PlayerData.SportsStatistics.CurrentTournamentRoundsWon,
               ref SingletonBase<GameManager>.Instance.PlayerData.SportsStatistics.TotalTournamentRoundsWon,
               (int)se.EventObject,
               1);
        }
        else if (se.EventName == DDSportsTournamentEvents.RoundLost.ToString())
        {
            UpdateValue(AnalyticsManager.TournamentAnalytics.LostRound,
               ref SingletonBase<GameManager>.Instance.PlayerData.SportsStatistics.CurrentTournamentRoundsLost,
               ref SingletonBase<GameManager>.Instance.PlayerData.SportsStatistics.TotalTournamentRoundsLost,
               (int)se.EventObject,
               1);
        }
        else if (se.EventName == DDSportsTournamentEvents.RoundStarted.ToString())
        {
            UpdateValue(AnalyticsManager.TournamentAnalytics.StartedRound,
               ref SingletonBase<GameManager>.Instance.PlayerData.SportsStatistics.CurrentTournamentRoundsStarted,
               ref SingletonBase<GameManager>.Instance.PlayerData.SportsStatistics.TotalTournamentRoundsStarted,
               (int)se.EventObject,
               1);
        }
        else if (se.EventName == DDSportsTournamentEvents.TournamentWon.ToString())
        {
            // Tournament wins are plain counters with no difficulty key, so they bypass
            // UpdateValue and pass -1 as the key to analytics.
            SingletonBase<GameManager>.Instance.PlayerData.SportsStatistics.TotalTournamentsWon++;
            SingletonBase<GameManager>.Instance.PlayerData.SportsStatistics.CurrentTournamentsWon++;

            // The first-time event fires on the first win counted in the current tournaments; its
            // flag is true only when this is also the player's first win ever.
            if (SingletonBase<GameManager>.Instance.PlayerData.SportsStatistics.CurrentTournamentsWon == 1)
            {
                SingletonBase<AnalyticsManager>.Instance.LogEventTournamentFirstTime(
                    AnalyticsManager.TournamentAnalytics.TournamentWon, -1, SingletonBase<GameManager>.Instance.PlayerData.SportsStatistics.TotalTournamentsWon == 1);
            }

            SingletonBase<AnalyticsManager>.Instance.LogEventTournament(AnalyticsManager.TournamentAnalytics.TournamentWon,
                TournamentSeasonManager.CurrentSeasonName,
                SingletonBase<GameManager>.Instance.PlayerData.SportsStatistics.CurrentTournamentsWon,
                SingletonBase<GameManager>.Instance.PlayerData.SportsStatistics.TotalTournamentsWon,
               -1);
        }
    }

    /// <summary>
    /// Adds data to the entry for key in both dictionaries, creating the entry with data as its
    /// starting value when it is absent. For example, a second round won at key 2 moves both the
    /// current and the total count from 1 to 2, and both counts are then logged.
    /// </summary>
    void UpdateValue(AnalyticsManager.TournamentAnalytics eventType, ref Utils.SerializableDictionary<int, int> CurrentSeasonDictionary, ref Utils.SerializableDictionary<int, int> TotalDictionary, int key, int data)
    {
        bool isNewKey = false;
        if (!CurrentSeasonDictionary.ContainsKey(key))
        {
            CurrentSeasonDictionary.Add(key, data);
            isNewKey = true;
        }
        else
        {
            CurrentSeasonDictionary[key] += data;
        }

        if (!TotalDictionary.ContainsKey(key))
        {
            TotalDictionary.Add(key, data);
        }
        else
        {
            TotalDictionary[key] += data;
        }

        SingletonBase<AnalyticsManager>.Instance.LogEventTournament(eventType,
                TournamentSeasonManager.CurrentSeasonName,
                CurrentSeasonDictionary[key],
                TotalDictionary[key],
               key);

        // First-time logging depends only on the current-season dictionary, so a key already
        // present in the totals still counts as first time when it is new there.
        if (isNewKey)
        {
            SingletonBase<AnalyticsManager>.Instance.LogEventTournamentFirstTime(
                eventType, key, TournamentSeasonManager.IsNewPlayer());
        }
    }

    public string ObserverId()
    {
        return "StatisticsManager";
    }

    public System.Collections.IEnumerator Init()
    {
        SingletonBase<GameManager>.Instance.SaveGame();

        DDSportsEventManager.AddObserver(this, DDSportsTournamentEvents.RoundWon);
        DDSportsEventManager.AddObserver(this, DDSportsTournamentEvents.RoundLost);
        DDSportsEventManager.AddObserver(this, DDSportsTournamentEvents.RoundStarted);
        DDSportsEventManager.AddObserver(this, DDSportsTournamentEvents.TournamentWon);

        yield return null;
    }

    public int GetCurrentSeasonRoundsStarted()
    {
        int total = 0;

        // Only keys in the Easy..Legendary range are summed; entries under any other key are left
        // out.
        for (int i = (int)Pribevik.Sports.TournamentLevel.Easy; i <= (int)Pribevik.Sports.TournamentLevel.Legendary; i++)
        {
            if (SingletonBase<GameManager>.Instance.PlayerData.SportsStatistics.CurrentTournamentRoundsStarted.ContainsKey(i))
            {
                total += SingletonBase<GameManager>.Instance.PlayerData.SportsStatistics.CurrentTournamentRoundsStarted[i];
            }
        }

        return total;
    }

    public int GetCurrentSeasonRoundsWon()
    {
        int total = 0;

        for (int i = (int)Pribevik.Sports.TournamentLevel.Easy; i <= (int)Pribevik.Sports.TournamentLevel.Legendary; i++)
        {
            if (SingletonBase<GameManager>.Instance.PlayerData.SportsStatistics.CurrentTournamentRoundsWon.ContainsKey(i))
            {
                total += SingletonBase<GameManager>.Instance.PlayerData.SportsStatistics.CurrentTournamentRoundsWon[i];
            }
        }

        return total;
    }
}
