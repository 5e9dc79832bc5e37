/*
 * Runs timed boosters that players unlock by watching a rewarded ad. Init fills in missing
 * per-booster entries in the saved player data and subscribes to activation requests.
 * EventHappened checks the cooldown and shows the ad, and ActivateBoosterNow writes the start time
 * and duration into player data. Update then polls every frame: FindActiveBooster derives the
 * running booster and its end time from those saved values, and events are raised when a booster
 * ends or a new one becomes available. The player data dictionaries are keyed by enum name, and
 * durations are stored in minutes.
 */
using System.Collections;
using System.Collections.Generic;
using Utils;
using DDSports;
using Networking;
using UnityEngine;

public class BoosterManager : SingletonBase<BoosterManager>, IDDEventObserver
{
    public IEnumerator Init()
    {
        // Every enum value, None included, gets entries, so later code can index the dictionaries
        // by name directly. Points starts at DateTime.MinValue and the others one year later,
        // which gives Points the earliest start time in GetBoosterPriority.
        System.Array tempValues = System.Enum.GetValues(typeof(Boosters));

        foreach (Boosters booster in tempValues)
        {
            if (!SingletonBase<GameManager>.Instance.PlayerData.BoosterTimes.ContainsKey(booster.ToString()))
            {
                if(booster == Boosters.Points)
                    SingletonBase<GameManager>.Instance.PlayerData.BoosterTimes.Add(booster.ToString(), System.DateTime.MinValue);
                else
                    SingletonBase<GameManager>.Instance.PlayerData.BoosterTimes.Add(booster.ToString(), System.DateTime.MinValue.AddYears(1));
            }
            
            if (!SingletonBase<GameManager>.Instance.PlayerData.SportsStatistics.BoostersGained.ContainsKey(booster.ToString()))
            {
                SingletonBase<GameManager>.Instance.PlayerData.SportsStatistics.BoostersGained.Add(booster.ToString(), 0);
            }
            
            if (!SingletonBase<GameManager>.Instance.PlayerData.ActiveBoosters.ContainsKey(booster.ToString()))
            {
                SingletonBase<GameManager>.Instance.PlayerData.ActiveBoosters.Add(booster.ToString(), 0);
            }
        }
        
        
        
        DDSportsEventManager.AddObserver(this, DDSportsAdEvents.BoosterTryToActivate);

        yield return null;
        // Update and GetActiveBooster do nothing until this flag is set.
        init = true;
    }


    /// <summary>
    /// Per-frame state machine. A running booster is remembered and clears the current offer. When
    /// it stops, BoosterEnded fires once. While none runs, BoosterAvailable fires only for the
    /// first possible booster, because LastPossibleBooster stays set until a booster starts or
    /// ends.
    /// </summary>
    void Update()
    {
        if (!init)
            return;
        
        var curBooster = FindActiveBooster();

        if (curBooster != Boosters.None)
        {
            lastActiveBooster = curBooster;
            LastPossibleBooster = Boosters.None;
        }
        
        if (lastActiveBooster != Boosters.None && curBooster == Boosters.None)
        {
            var endedBooster = lastActiveBooster;
            lastActiveBooster = Boosters.None;
            LastPossibleBooster = Boosters.None;
            DDSportsEventManager.AddSportsEvent(DDSportsAdEvents.BoosterEnded, endedBooster);
        }

        if (curBooster == Boosters.None)
        {
            curBooster = GetNextPossibleBooster();
            if (curBooster != Boosters.None && LastPossibleBooster == Boosters.None)
            {
                LastPossibleBooster = curBooster;
                DDSportsEventManager.AddSportsEvent(DDSportsAdEvents.BoosterAvailable, curBooster);
            }
        }
    }
    
    public void EventHappened(DDEvent se)
    {
        if (se.EventName == DDSportsAdEvents.BoosterTryToActivate.ToString())
        {
            // Activation runs only from the callback handed to the rewarded ad, not directly here.
            var booster = (Boosters) se.EventObject;
            
            if (CanActivateBooster(booster))
            {
                SingletonBase<AdsHelper>.Instance.ShowRewardedAd(booster.ToString(), AdRewardType.Booster, booster.ToString(), 0, ()=> ActivateBoosterNow(booster));
            }
            else
            {
                Debug.Log("Can't Activate: " + booster.ToString());
            }
            
        }
    }
    
    private void ActivateBoosterNow(Boosters booster)
    {
        // The start time is the current server time and the duration is stored in minutes. With a
        // BoosterDuration of 15, the booster ends 15 minutes later and the max time is 900
        // seconds.
        SingletonBase<GameManager>.Instance.PlayerData.BoosterTimes[booster.ToString()] = SingletonBase<GameManager>.Instance.GetServerTime();
        SingletonBase<GameManager>.Instance.PlayerData.ActiveBoosters[booster.ToString()] = SingletonBase<DDDatabase>.Instance.AdData.BoosterDuration;

        boosterEnds = SingletonBase<GameManager>.Instance.PlayerData.BoosterTimes[booster.ToString()];
        boosterEnds = boosterEnds.AddMinutes(SingletonBase<GameManager>.Instance.PlayerData.ActiveBoosters[booster.ToString()]);

        currentBoosterMaxTime = SingletonBase<GameManager>.Instance.PlayerData.ActiveBoosters[booster.ToString()] * 60;
        
        DDSportsEventManager.AddSportsEvent(DDSportsAdEvents.BoosterActivated, booster);

        ActivateBooster(booster);

        // This counter relies on the key that Init added for every booster.
        SingletonBase<GameManager>.Instance.PlayerData.SportsStatistics.BoostersGained[booster.ToString()]++;
        SingletonBase<GameManager>.Instance.SaveGame();
    }
    
    private void ActivateBooster(Boosters booster)
    {
        if (booster == Boosters.Energy)
        {
            // Energy moves the last energy grant forward by half the time elapsed since it. For
            // example, 600 seconds elapsed shifts it by 300; integer division drops an odd second.
            int secondPassedSinceLastEnergy = (int) (SingletonBase<GameManager>.instance.GetServerTime() - SingletonBase<GameManager>.instance.PlayerData.lastEnergyGiven).TotalSeconds;

            SingletonBase<GameManager>.instance.PlayerData.lastEnergyGiven = SingletonBase<GameManager>.instance.PlayerData.lastEnergyGiven.AddSeconds(secondPassedSinceLastEnergy / 2);
        }
    }

    private bool CanActivateBooster(Boosters booster)
    {
        if (!SingletonBase<TimeManager>.Instance.IsOnline)
        {
            return false;
        }
        
        // The cooldown is shared: only the latest start time across all boosters counts. With a
        // 30-minute cooldown, any booster started 20 minutes ago blocks every booster, while
        // boosters never used keep their early default times and block nothing.
        var lastBoosterTimeUsed = System.DateTime.MinValue;
        
        foreach (string k in SingletonBase<GameManager>.Instance.PlayerData.BoosterTimes.Keys)
        {
            if (SingletonBase<GameManager>.Instance.PlayerData.BoosterTimes[k] > lastBoosterTimeUsed)
            {
                lastBoosterTimeUsed = SingletonBase<GameManager>.Instance.PlayerData.BoosterTimes[k];
            }
        }
        
        if ((SingletonBase<TimeManager>.Instance.GetServerTime() - lastBoosterTimeUsed).TotalMinutes < SingletonBase<DDDatabase>.Instance.AdData.BoosterCooldown)
        {
            return false;
        }

        return true;
    }
    
    public string ObserverId()
    {
        return "AdManager";
    }

    private bool init;
    public int SecondsToActiveBoosterEnd()
    {
        var activebooster = GetActiveBooster();
        
        if (activebooster != Boosters.None)
        {
            return SecondsToBoosterEnd(activebooster);
        }

        return -1;
    }
    
    /// <summary>
    /// Uses the end time cached by the last FindActiveBooster or activation, and returns -1 when no
    /// booster has been tracked.
    /// </summary>
    private int SecondsToBoosterEnd(Boosters booster)
    {
        if (lastActiveBooster != Boosters.None)
        {
            System.DateTime now = SingletonBase<TimeManager>.Instance.GetServerTime();
            return (int) (boosterEnds-now).TotalSeconds;
        }

        return -1;
    }

    public bool IsBoosterActive(Boosters booster)
    {
        return GetActiveBooster() == booster;
    }
    
    private Boosters lastActiveBooster = Boosters.None;
    private Boosters currentBooster;
    /// <summary>
    /// Returns the value cached by FindActiveBooster during the last Update, not a fresh check.
    /// </summary>
    public Boosters GetActiveBooster()
    {
        if (!init)
            return Boosters.None;
        
        return currentBooster;
    }
    
    private Boosters FindActiveBooster()
    {
        if (SingletonBase<GameManager>.Instance.PlayerData.ActiveBoosters == null)
        {
            return Boosters.None;
        }
        
        
        // Keys are copied first because the loop writes expired durations back into the same
        // dictionary.
        var keyList   = new List<string>(SingletonBase<GameManager>.Instance.PlayerData.ActiveBoosters.Keys);
        


        foreach (string k in keyList)
        {
            if (SingletonBase<GameManager>.Instance.PlayerData.ActiveBoosters[k] > 0)
            {
                Boosters boosterType = (Boosters) System.Enum.Parse(typeof(Boosters), k);
                
                var now = SingletonBase<GameManager>.Instance.GetServerTime();
                var boosterStarted = SingletonBase<GameManager>.Instance.PlayerData.BoosterTimes[boosterType.ToString()];

                // A booster is still running while elapsed minutes are below its stored duration.
                // Started at 10:00 for 30 minutes, at 10:20 it is returned with an end time of
                // 10:30 and 1800 seconds max. The first running key wins.
                if ((now-boosterStarted).TotalMinutes < SingletonBase<GameManager>.Instance.PlayerData.ActiveBoosters[boosterType.ToString()])
                {
                    boosterEnds = SingletonBase<GameManager>.Instance.PlayerData.BoosterTimes[boosterType.ToString()];
                    boosterEnds = boosterEnds.AddMinutes(SingletonBase<GameManager>.Instance.PlayerData.ActiveBoosters[boosterType.ToString()]);

                    currentBoosterMaxTime = SingletonBase<GameManager>.Instance.PlayerData.ActiveBoosters[boosterType.ToString()] * 60;

                    currentBooster = boosterType;
                    return boosterType;
                }
                else
                {
                    // Expired boosters are zeroed so that later frames skip them.
                    SingletonBase<GameManager>.Instance.PlayerData.ActiveBoosters[boosterType.ToString()] = 0;
                }
            }
        }

        currentBooster = Boosters.None;
        return Boosters.None;
    }
    
    private Boosters LastPossibleBooster = Boosters.None;
    /// <summary>
    /// Offers a booster only when online and after at least one lifetime tournament win. Only the
    /// first entry dequeued from the start-time queue is considered, and if that booster is still
    /// in cooldown, none is offered.
    /// </summary>
    public Boosters GetNextPossibleBooster()
    {
        if (!SingletonBase<TimeManager>.Instance.IsOnline)
        {
            return Boosters.None;
        }
        
        if (SingletonBase<TournamentRankManager>.Instance.GetLifetimeWins() < 1) 
        {
            return Boosters.None;
        }
            
        var nextBooster = GetBoosterPriority().DequeueValue();

        if (CanActivateBooster(nextBooster))
        {
            return nextBooster;
        }

        return Boosters.None;
    }

     /// <summary>
     /// Builds a fresh queue on every call from the saved start times, skipping None. It relies on
     /// Init having added a BoosterTimes key for every booster.
     /// </summary>
     private DDUtils.PriorityQueue<System.DateTime, Boosters> GetBoosterPriority()
     {
         var nextBooster = new DDUtils.PriorityQueue<System.DateTime, Boosters>();
         foreach (Boosters booster in System.Enum.GetValues(typeof(Boosters)))
         {
             if (booster == Boosters.None)
                 continue;
             
             nextBooster.Add(new KeyValuePair<System.DateTime, Boosters>(SingletonBase<GameManager>.Instance.PlayerData.BoosterTimes[booster.ToString()], booster));
         }

         return nextBooster;
     }
     
    private System.DateTime boosterEnds = System.DateTime.MinValue;
    private int currentBoosterMaxTime;
    public int GetActiveBoosterMaxTimeInSeconds()
    {
        return currentBoosterMaxTime;
    }
    
    /// <summary>
    /// Master switch for booster popups, set through ShowBoosterPopups.
    /// </summary>
    private bool showBoosterPopup = true;
    public bool ShouldShowBoosterPopup(Boosters booster)
    {
        if (showBoosterPopup == false)
            return false;
        
        if (GetActiveBooster() != Boosters.None)
            return false;

        if (booster == Boosters.None)
            return false;
        
        return true;
    }

    /// <summary>
    /// Only Energy and Points have dialogs; any other value shows nothing.
    /// </summary>
    public void ShowBoosterPopup(Boosters booster)
    {
        switch (booster)
        {
            case Boosters.Energy:
                var e = SingletonBase<DialogManager>.Instance.GetDialog<BoosterEnergyDialog>();
                e.Show(SingletonBase<DDDatabase>.Instance.AdData.BoosterDuration);
                break;
            case Boosters.Points:
                var p = SingletonBase<DialogManager>.Instance.GetDialog<BoosterPointsDialog>();
                p.Show(SingletonBase<DDDatabase>.Instance.AdData.BoosterDuration);
                break;
        }
    }

    public void ShowBoosterPopups(bool yesNo)
    {
        showBoosterPopup = yesNo;
    }
}
