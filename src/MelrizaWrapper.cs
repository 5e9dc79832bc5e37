/*
 * Turns game analytics calls into Firebase events. Every public send method reads the player's
 * current balances and session count through GetGenericEventData, fills one MelrizaEvents class
 * from its arguments, appends that class's pairs, and passes the list to SendEvent with the
 * class's id and release flag. SendEvent prints the event in debug builds and converts each value
 * to a Firebase parameter by its runtime type. It logs the event only in debug builds or when the
 * flag allows release. GameManager.Instance and its PlayerData must exist before any send method
 * is called.
 */
using System;
using System.Collections.Generic;
using Serializer;
using UnityEngine;

public class MelrizaWrapper : BaseWrapperV2
{
    bool canCollectData;

    /// <summary>
    /// Stores the choice and forwards it to Firebase's collection switch.
    /// </summary>
    public override void CanCollectData(bool canCollect)
    {
        canCollectData = canCollect;

        Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(canCollect);
    }

    /// <summary>
    /// Copies the player's current coins, tickets, energy, their limits and the session number into
    /// a new Generic object and returns its pairs, which every event starts with; this needs
    /// GameManager.Instance to be set.
    /// </summary>
    List<KeyValuePair<string, object>> GetGenericEventData()
    {
        MelrizaEvents.Generic melrizaEvent = new MelrizaEvents.Generic();

        PlayerDataObject playerData = GameManager.Instance.PlayerData;

        melrizaEvent.coins_balance = playerData.coins;

        melrizaEvent.tickets_balance = playerData.tickets;

        melrizaEvent.energy_balance = playerData.energy;

        melrizaEvent.debug_activate = Debug.isDebugBuild;

        melrizaEvent.tickets_limit = playerData.MaxTickets;

        melrizaEvent.energy_limit = playerData.maxEnergy;

        melrizaEvent.session_number = playerData.sessionNumber;

        return melrizaEvent.ToArgs();
    }

    /// <summary>
    /// No field of the GameStarted object is set here, so the event carries the player data plus
    /// each game field's default.
    /// </summary>
    public override void SendGameStarted()
    {
        MelrizaEvents.GameStarted data = new MelrizaEvents.GameStarted();

        List<KeyValuePair<string, object>> listOfEvents = GetGenericEventData();

        listOfEvents.AddRange(data.ToArgs());

        SendEvent(listOfEvents: listOfEvents, id: data.id, isAllowedInRelease: MelrizaEvents.GameStarted.isAllowedInRelease);
    }

    /// <summary>
    /// The generic pairs are gathered before the event's own, so the player data always comes first
    /// in the sent parameters.
    /// </summary>
    public override void AdStarted(AnalyticsManagerV2.AdType type, string location)
    {
        MelrizaEvents.AdStarted data = new MelrizaEvents.AdStarted();

        List<KeyValuePair<string, object>> listOfEvents = GetGenericEventData();

        data.source = location;

        data.type = type;

        listOfEvents.AddRange(data.ToArgs());

        SendEvent(listOfEvents: listOfEvents, id: data.id, isAllowedInRelease: MelrizaEvents.AdStarted.isAllowedInRelease);
    }

    public override void AdViewed(AnalyticsManagerV2.AdType type, string location, string reward)
    {
        MelrizaEvents.AdViewed data = new MelrizaEvents.AdViewed();

        List<KeyValuePair<string, object>> listOfEvents = GetGenericEventData();

        data.source = location;

        data.type = type;

        data.reward = reward;

        listOfEvents.AddRange(data.ToArgs());

        SendEvent(listOfEvents: listOfEvents, id: data.id, isAllowedInRelease: MelrizaEvents.AdViewed.isAllowedInRelease);
    }

    /// <summary>
    /// valueInCurrent and currentCurrency go out as gross_amount and currency; because its release
    /// flag is false, this event is logged only in debug builds.
    /// </summary>
    public override void Payment(AnalyticsManagerV2.PaymentType type, string productId, float valueInUsd, float valueInCurrent, string currentCurrency) {
        MelrizaEvents.Payment data = new MelrizaEvents.Payment();

        List<KeyValuePair<string, object>> listOfEvents = GetGenericEventData();

        data.productId = productId;

        data.type = type;

        data.value_in_usd = valueInUsd;

        data.gross_amount = valueInCurrent;

        data.currency_used = currentCurrency;

        listOfEvents.AddRange(data.ToArgs());

        SendEvent(listOfEvents: listOfEvents, id: data.id, isAllowedInRelease: MelrizaEvents.Payment.isAllowedInRelease);
    }

    public override void Reward(AnalyticsManagerV2.RewardType type, string name, int amount, string rewardSource, string rewardSourceProductId, bool wasDuplicate) {
        MelrizaEvents.Reward data = new MelrizaEvents.Reward();

        List<KeyValuePair<string, object>> listOfEvents = GetGenericEventData();

        data.type = type;

        data.name = name;

        data.amount = amount;

        data.reward_source = rewardSource;

        data.reward_source_product_id = rewardSourceProductId;

        data.was_duplicate = wasDuplicate;

        listOfEvents.AddRange(data.ToArgs());

        SendEvent(listOfEvents: listOfEvents, id: data.id, isAllowedInRelease: MelrizaEvents.Reward.isAllowedInRelease);
    }

    public override void TutorialStep(string stepName, int stepNumber, int groupNumber) {
        MelrizaEvents.TutorialStep data = new MelrizaEvents.TutorialStep();

        List<KeyValuePair<string, object>> listOfEvents = GetGenericEventData();

        data.name = stepName;

        data.step = stepNumber;

        data.group = groupNumber;

        listOfEvents.AddRange(data.ToArgs());

        SendEvent(listOfEvents: listOfEvents, id: data.id, isAllowedInRelease: MelrizaEvents.TutorialStep.isAllowedInRelease);
    }

    /// <summary>
    /// Overwrites the single "ab_test_group" user property with the experiment and variant joined
    /// by an underscore; for example, "X" and "B" give "X_B". After several experiments only the
    /// last call's pair remains there, while the event itself records every call.
    /// </summary>
    public override void SetABTestGroup(string experimentName, string variant, bool wasOnline)
    {
        Firebase.Analytics.FirebaseAnalytics.SetUserProperty("ab_test_group", experimentName + "_" + variant);

        MelrizaEvents.ABTestExperiment data = new MelrizaEvents.ABTestExperiment();

        List<KeyValuePair<string, object>> listOfEvents = GetGenericEventData();

        data.experimentName = experimentName;

        data.wasOnline = wasOnline;

        data.variant = variant;

        listOfEvents.AddRange(data.ToArgs());

        SendEvent(listOfEvents: listOfEvents, id: data.id, isAllowedInRelease: MelrizaEvents.ABTestExperiment.isAllowedInRelease);
    }

    /// <summary>
    /// Builds one multi-line log message with the event name, its release flag and each key : value
    /// pair, so an event shows as a single console entry.
    /// </summary>
    void DebugData(string eventName, List<KeyValuePair<string, object>> data, bool allowedInRelease)
    {
        string dataString = $"--- ANALYTICS V2 DEBUG START";
        dataString += $"\n- EVENT: {eventName} -";
        dataString += $"\n- Is Allowed In Release: {allowedInRelease} -";

        foreach(KeyValuePair<string, object> pair in data)
        {
            dataString += $"\n{pair.Key} : {pair.Value}";
        }

        dataString += $"\n--- ANALYTICS V2 DEBUG END";

        Debug.Log(dataString);
    }

    void SendEvent(List<KeyValuePair<string, object>> listOfEvents, string id, bool isAllowedInRelease)
    {
        if (Debug.isDebugBuild)
        {
            DebugData(id, listOfEvents, isAllowedInRelease);
        }

        // One slot per pair, filled in list order; parameterCount advances even for an unsupported
        // value, so the remaining pairs keep their positions.
        Firebase.Analytics.Parameter[] parameterList = new Firebase.Analytics.Parameter[listOfEvents.Count];

        // Convert events to correct data type
        int parameterCount = 0;
        foreach(KeyValuePair<string, object> parameter in listOfEvents)
            {
                // Matches on the exact runtime type, so each value must be non-null and exactly a
                // string, int, float or bool; enums were already turned into strings by ToArgs.
                if(parameter.Value.GetType() == typeof(string))
                {
                    parameterList[parameterCount] = new Firebase.Analytics.Parameter(parameter.Key, (string)parameter.Value);
                }
                else if(parameter.Value.GetType() == typeof(int))
                {
                    parameterList[parameterCount] = new Firebase.Analytics.Parameter(parameter.Key, (int)parameter.Value);
                }
                else if(parameter.Value.GetType() == typeof(float))
                {
                    parameterList[parameterCount] = new Firebase.Analytics.Parameter(parameter.Key, (float)parameter.Value);
                }
                else if(parameter.Value.GetType() == typeof(bool))
                {
                    // Firebase gets bools as the integers 1 and 0.
                    parameterList[parameterCount] = new Firebase.Analytics.Parameter(parameter.Key, (bool)parameter.Value ? 1 : 0);
                }
                else
                {
                    // An unsupported type is reported only in debug builds, and its slot stays
                    // null.
                    if (Debug.isDebugBuild) Debug.LogError("Unkown data parameter");
                }

                parameterCount++;
            }

		// Events flagged for release are logged in every build; the others only in debug builds,
		// although they are still converted above.
		if(Debug.isDebugBuild || isAllowedInRelease) {
            Firebase.Analytics.FirebaseAnalytics.LogEvent(id, parameterList);
        }
    }
}
