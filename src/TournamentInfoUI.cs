/*
 * Shows the season win and trophy counters on the tournament screen and animates them from their
 * last shown values to the TournamentRankManager totals. While enabled it listens for rank, trophy
 * and round-win updates, plus the hold and resume events that ShowTournament sends. A hold stops
 * updates until a resume arrives. It also opens the skin dialog for the formula car.
 */
#pragma warning disable 0414, 0067
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TournamentInfoUI : MonoBehaviour,IDDEventObserver {   
    [SerializeField] private Text PlayerRank;
    [SerializeField] private Text PlayerWins; 
    [SerializeField] private Text PlayerTrophies;
    [SerializeField] private AnimationCurve SimpleBounce;

    /// <summary>
    /// Last target values. Each animation starts from these, so the first update after creation
    /// counts up from 0.
    /// </summary>
    int oldRank = 0;
    int oldPlayerWins = 0;   
    int oldPlayerTrophies = 0;
    bool holdCounters = false;

    private void OnEnable()
    {
        DDSportsEventManager.AddObserver(this, DDSportsTournamentEvents.RankPointsUpdated);
        DDSportsEventManager.AddObserver(this, DDSportsTournamentEvents.TournamentTrophiesUpdated);
        DDSportsEventManager.AddObserver(this, DDSportsTournamentEvents.TournamentRoundWinsUpdated);
        DDSportsEventManager.AddObserver(this, DDSportsEvents.HoldCounters);
        DDSportsEventManager.AddObserver(this, DDSportsEvents.ResumeCounters);
        UpdateCounts(0.8f);
    }
    private void OnDisable()
    {
        DDSportsEventManager.RemoveObserver(this, DDSportsTournamentEvents.RankPointsUpdated);
        DDSportsEventManager.RemoveObserver(this, DDSportsTournamentEvents.TournamentTrophiesUpdated);
        DDSportsEventManager.RemoveObserver(this, DDSportsTournamentEvents.TournamentRoundWinsUpdated);
        DDSportsEventManager.RemoveObserver(this, DDSportsEvents.HoldCounters);
        DDSportsEventManager.RemoveObserver(this, DDSportsEvents.ResumeCounters);        
    }

    /// <summary>
    /// The hold and resume checks run first. A resume clears the flag and animates at once, while a
    /// hold blocks this event and later ones until a resume arrives.
    /// </summary>
    public void EventHappened(DDEvent se)
    {
        if (se.EventName == DDSportsEvents.HoldCounters.ToString()) holdCounters = true;
        if (se.EventName == DDSportsEvents.ResumeCounters.ToString()) holdCounters = false;
        if (!holdCounters) 
            UpdateCounts(0.8f);
    }

    public string ObserverId()
    {
        return "TournamentInfoUI";
    }

    /// <summary>
    /// Starts both animations before storing the new totals as the next starting points. A call
    /// made while an animation is running starts a second coroutine on the same Text.
    /// </summary>
    private void UpdateCounts(float time)
    {
        StartCoroutine(CounterAnimation(oldPlayerTrophies, SingletonBase<TournamentRankManager>.Instance.GetSeasonTrophies(), time, PlayerTrophies));
        oldPlayerTrophies = SingletonBase<TournamentRankManager>.Instance.GetSeasonTrophies();
        StartCoroutine(CounterAnimation(oldPlayerWins, SingletonBase<TournamentRankManager>.Instance.GetSeasonWins(), time, PlayerWins));
        oldPlayerWins = SingletonBase<TournamentRankManager>.Instance.GetSeasonWins();
    }


    /// <summary>
    /// Moves from start to end over timeToFull seconds using the curve at t / timeToFull,
    /// truncating to int each frame, then writes the exact end value. For 3 to 5 it shows 3 + 2 *
    /// the curve value, so a curve that overshoots 1 can pass 5 before settling.
    /// </summary>
    private IEnumerator CounterAnimation(float start, float end, float timeToFull, Text textToUpdate, string preText = "", string postText = "")
    {
        float delta = end - start;
        float t = 0.0f;
        float x;
        while (t < timeToFull)
        {
            t += Time.deltaTime;
            x = start + delta * SimpleBounce.Evaluate(t / timeToFull);
            textToUpdate.text = preText + ((int)x).ToString() + postText;
            yield return null;   
        }
        textToUpdate.text = preText + ((int)end).ToString() + postText;
    }

    /// <summary>
    /// Opens the skin dialog for the formula car, the car StartRound uses for both players.
    /// </summary>
    public void OnClickSkinSelection()
    {
        CustomizeSkinDialog customizeSkinDialog = SingletonBase<DialogManager>.Instance.GetDialog<CustomizeSkinDialog>();
        customizeSkinDialog.Show(CarID.formula, true);
    }


}
