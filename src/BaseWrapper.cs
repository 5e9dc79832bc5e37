/*
 * Turns each typed event from the manager into an event name, a parameter dictionary, an optional
 * string and an optional float, then hands them to SendAnalytic. SendAnalytic here only writes the
 * event name to the debug log; derived wrappers can override it to deliver the full data to a
 * service. Most methods build a fresh dictionary with fixed keys. LogEventCustom instead maps each
 * custom event type to a shared event name plus a type key, which it passes as the string value.
 */
using Serializer;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BaseWrapper : IAnalyticsWrapper
{

	public BaseWrapper()
	{

	}

	/// <summary>
	/// Virtual so that a derived wrapper can start its service; the base version logs the wrapper's
	/// name.
	/// </summary>
	public virtual void Initialize()
	{
		Debug.Log("Initialized: " + this.ToString());
	}

	/// <summary>
	/// Receives the consent flag from AnalyticsManager.CollectData; the base version only logs it.
	/// </summary>
	public virtual void CollectData(bool canCollect)
	{
		Debug.Log(ToString() + " Collects data: " + canCollect);
	}


	/// <summary>
	/// The single exit point for every event. finalEventString is the event name. value carries an
	/// extra string, such as the custom type key or an outgoing URL. val is NaN when the event has
	/// no number. Only the name is logged here, so parameters, value and val matter only to
	/// overrides.
	/// </summary>
	protected virtual void SendAnalytic(string finalEventString, Dictionary<string, object> parameters, string value, float val = float.NaN)
	{
		Debug.Log(finalEventString);
	}

	// General event - no parameters.
	public void LogEvent(string name)
	{
		SendAnalytic(name, null, string.Empty);
	}

	// General event with a list of supported parameters.
	public void LogEvent(string name, Dictionary<string, object> parameters)
	{
		SendAnalytic(name, parameters, string.Empty);
	}

	// Event with double param.
	public void LogEvent(string name, string paramName, double param)
	{
		// The numeric overloads drop paramName and pass the number as val; double and long are
		// converted to float on the way.
		SendAnalytic(name, null, string.Empty, (float)param);
	}

	// Event with float param.
	public void LogEvent(string name, string paramName, float param)
	{
		SendAnalytic(name, null, string.Empty, param);
	}

	// Event with long param.
	public void LogEvent(string name, string paramName, long param)
	{
		SendAnalytic(name, null, string.Empty, param);
	}

	// Event with integer param.
	public void LogEvent(string name, string paramName, int param)
	{
		SendAnalytic(name, null, string.Empty, param);
	}

	// General event with multiple named parameters
	public void LogEvent(string name, string[,] parameters)
	{
		Dictionary<string, object> eventParams = new Dictionary<string, object>();

		// Make dictionary of params with comma-separated values
		for (int i = 0; i < parameters.GetLength(0); i++)
		{
			string param = parameters[i, 0];
			string val = string.Empty;
			for (int j = 1; j < parameters.GetLength(1); j++)
			{
				val += parameters[i, j];
				if (j + 1 < parameters.GetLength(1))
				{
					val += ",";
				}
			}
			eventParams.Add(param, val);
		}

		SendAnalytic(name, eventParams, string.Empty);
	}


	/// <summary>
	/// Sends one MenuTransition event with the two menus under "Enter" and "Exit". The manager
	/// fills these from the two halves of a colon-separated menu string.
	/// </summary>
	public void LogEventMenuEntered(string menuEnter, string menuExit)
	{
		Dictionary<string, object> eventParams = new Dictionary<string, object>();
		eventParams.Add("Enter", menuEnter);
		eventParams.Add("Exit", menuExit);

		SendAnalytic("MenuTransition", eventParams, string.Empty);
	}

	public void LogEventMenuExited(string menu)
	{

	}

	/// <summary>
	/// Maps each custom type to an event name and a type key. For example, StartNormalMatchAI
	/// becomes SendAnalytic("GameType", {}, "1PMatch"), so the start events share one name and are
	/// told apart by the key. Only some cases read the dictionary, and those need it non-null:
	/// IAPClicked reads "SKU", FirstMission reads "Level" and "Type", StartKoth reads "kothID", and
	/// MissionResult, GameResult, FirstTimeFlow, Test and Test2 copy every entry. A missing key
	/// throws KeyNotFoundException.
	/// </summary>
	public void LogEventCustom(AnalyticsManager.SportsCustomEventType type, Dictionary<string, string> analyticsParameters = null)
	{
		string eventString = string.Empty;
		string parameterTypeKey = string.Empty;
		bool useParametersInStartEvent = false;
		Dictionary<string, object> eventParams = new Dictionary<string, object>();

		switch (type)
		{
			case AnalyticsManager.SportsCustomEventType.StartMission:
				eventString = "GameType";
				parameterTypeKey = "Challenge";
				break;
			case AnalyticsManager.SportsCustomEventType.StartNormalMatchAI:
				eventString = "GameType";
				parameterTypeKey = "1PMatch";
				break;
			case AnalyticsManager.SportsCustomEventType.StartNormalMatch2P:
				eventString = "GameType";
				parameterTypeKey = "2PMatch";
				break;
			case AnalyticsManager.SportsCustomEventType.StartSuperSoccer1P:
				eventString = "GameType";
				parameterTypeKey = "1PSuperSoccer";
				break;
			case AnalyticsManager.SportsCustomEventType.StartSuperSoccer2P:
				eventString = "GameType";
				parameterTypeKey = "2PSuperSoccer";
				break;
			case AnalyticsManager.SportsCustomEventType.StartSuperSoccerTournament1P:
				eventString = "GameType";
				parameterTypeKey = "1PSuperSoccerTournament";
				break;

			case AnalyticsManager.SportsCustomEventType.MissionModeRewardUpgraded:
				eventString = "GameReward";
				parameterTypeKey = "ChallengeRewardAd";
				break;
			case AnalyticsManager.SportsCustomEventType.MissionModeNormalReward:
				eventString = "GameReward";
				parameterTypeKey = "ChallengeReward";
				break;
			case AnalyticsManager.SportsCustomEventType.MatchModeRewardUpgraded:
				eventString = "GameReward";
				parameterTypeKey = "MatchRewardAd";
				break;
			case AnalyticsManager.SportsCustomEventType.MatchModeNormalReward:
				eventString = "GameReward";
				parameterTypeKey = "MatchReward";
				break;

			case AnalyticsManager.SportsCustomEventType.TwoVsTwoClicked:
				eventString = "TwoVsTwo";
				parameterTypeKey = "Started";
				break;
			case AnalyticsManager.SportsCustomEventType.TwoVsTwoDismissed:
				eventString = "TwoVsTwo";
				parameterTypeKey = "Dismissed";
				break;
			case AnalyticsManager.SportsCustomEventType.IAPClicked:
				eventString = "IAPBought";
				eventParams.Add("SKU", analyticsParameters["SKU"]);
				break;
			case AnalyticsManager.SportsCustomEventType.MissionSkipped:
				eventString = "ChallengeSkipped";
				break;
			case AnalyticsManager.SportsCustomEventType.MissionResult:
				eventString = "MatchResults";
				parameterTypeKey = "ChallengeResult";
				foreach (string key in analyticsParameters.Keys)
				{
					eventParams.Add(key, analyticsParameters[key]);
				}
				break;
			case AnalyticsManager.SportsCustomEventType.GameResult:
				eventString = "MatchResults";
				parameterTypeKey = "GameResult";
				foreach (string key in analyticsParameters.Keys)
				{
					eventParams.Add(key, analyticsParameters[key]);
				}
				break;
			case AnalyticsManager.SportsCustomEventType.KothResult:
				eventString = "MatchResults";
				parameterTypeKey = "KothResult";
				break;
			case AnalyticsManager.SportsCustomEventType.FirstMission:
				useParametersInStartEvent = true;
				eventString = "FirstMission";
				eventParams.Add("Level", analyticsParameters["Level"]);
				eventParams.Add("Type", analyticsParameters["Type"]);
				break;
			case AnalyticsManager.SportsCustomEventType.StartKoth:
				useParametersInStartEvent = true;
				eventString = "GameType";
				parameterTypeKey = "Koth";
				// The key read from the caller is lowercase "kothID", and it is sent on as
				// "KothID".
				eventParams.Add("KothID", analyticsParameters["kothID"]);
				break;
			case AnalyticsManager.SportsCustomEventType.FirstTimeFlow:
				eventString = "FirstTimeFlow";
				foreach (string key in analyticsParameters.Keys)
				{
					eventParams.Add(key, analyticsParameters[key]);
				};
				break;
			case AnalyticsManager.SportsCustomEventType.FirstTimeInStore:
				eventString = "General";
				parameterTypeKey = "FirstTimeInStore";
				break;
			case AnalyticsManager.SportsCustomEventType.Test:
				{
					eventString = "Test";
					foreach (string key in analyticsParameters.Keys)
					{
						eventParams.Add(key, analyticsParameters[key]);
					}
					break;
				}
			case AnalyticsManager.SportsCustomEventType.Test2:
				{
					eventString = "Test2";
					foreach (string key in analyticsParameters.Keys)
					{
						eventParams.Add(key, analyticsParameters[key]);
					}
					break;
				}
			// Every enum member has a case, so this is reached only by a value outside the enum,
			// such as a cast int, or by a member added without a case.
			default:
				throw new ArgumentOutOfRangeException();
		}

		SendAnalytic(eventString, eventParams, parameterTypeKey);
	}

	public void LogEventSeasonEnd(string rank)
	{
	}

	public void LogEventCoinsSpent(string eventName, string param, int value)
	{
		// Coins and tickets use the same three keys and differ only in the event name; Amount
		// stays an int in the dictionary.
		Dictionary<string, object> eventParams = new Dictionary<string, object>();
		eventParams.Add("Type", eventName);
		eventParams.Add("Data", param);
		eventParams.Add("Amount", value);
		SendAnalytic("Coins Used", eventParams, string.Empty);
	}

	public void LogEventTicketsSpent(string eventName, string param, int value)
	{
		Dictionary<string, object> eventParams = new Dictionary<string, object>();
		eventParams.Add("Type", eventName);
		eventParams.Add("Data", param);
		eventParams.Add("Amount", value);
		SendAnalytic("Tickets Used", eventParams, string.Empty);
	}

	public void LogEventFacebook(AnalyticsManager.SportsFacebookEvents type, Dictionary<string, string> analyticsParameters = null, float value = float.NaN)
	{
	}

	public void LogEventOutgoing(string target, string url)
	{
		// The target string becomes the event name itself, and the URL travels in the value string
		// with no parameters.
		SendAnalytic(target, null, url);
	}

	/// <summary>
	/// The event carries only the new state, the node's Id and the tree, under the category the
	/// manager supplies. node must be non-null because its Id is read.
	/// </summary>
	public void LogEventNodeStateChanged(TreeNodeDataObject.NodeStateEnum newNodeState, TreeNodeDataObject.NodeStateEnum oldNodeState, TreeNodeDataObject node, string category, string tree)
	{
		Dictionary<string, object> eventParams = new Dictionary<string, object>();
		eventParams.Add("Tree", tree);
		eventParams.Add("Node", node.Id);
		eventParams.Add("State", newNodeState.ToString());
		SendAnalytic(category, eventParams, string.Empty);
	}

	/// <summary>
	/// The mission id stays an int and the state is the enum name, so Won sends State "Won" under
	/// the category "MissionEvents".
	/// </summary>
	public void LogMissionEvent(AnalyticsManager.MissionEvent missionEvent, int missionId, string category, string tree)
	{
		Dictionary<string, object> eventParams = new Dictionary<string, object>();
		eventParams.Add("Tree", tree);
		eventParams.Add("Mission", missionId);
		eventParams.Add("State", missionEvent.ToString());
		SendAnalytic(category, eventParams, string.Empty);
	}

	public void LogFirstTimeFlow(int phase)
	{
		Dictionary<string, object> eventParams = new Dictionary<string, object>();
		eventParams.Add("Phase", phase);
		SendAnalytic("FirstTimeFlow", eventParams, string.Empty);
	}

	public void LogEventSkin(AnalyticsManager.SkinAnalytics type, SkinGroups skinGroup, string skinId)
	{
		Dictionary<string, object> eventParams = new Dictionary<string, object>();
		eventParams.Add("Type", type.ToString());
		eventParams.Add("SkinID", skinId);
		eventParams.Add("SkinGroup", skinGroup.ToString());
		SendAnalytic("SkinAnalytics", eventParams, string.Empty);

	}

	public void LogEventPrizeMachine(AnalyticsManager.PrizeMachineAnalytics type, string data)
	{
		Dictionary<string, object> eventParams = new Dictionary<string, object>();
		eventParams.Add("Type", type.ToString());
		eventParams.Add("Price", data);
		SendAnalytic("PrizeMachineAnalytics", eventParams, string.Empty);

	}

	public void LogEventProduct(string location, AnalyticsManager.ProductStateEnum productState, string productSKU)
	{
		Dictionary<string, object> eventParams = new Dictionary<string, object>();
		eventParams.Add("Product", productSKU);
		eventParams.Add("State", productState.ToString());
		eventParams.Add("Location", location);
		SendAnalytic("ProductPurchased", eventParams, string.Empty);
	}

	/// <summary>
	/// The event type becomes the key and the location its value, so AdWatched at "Shop" gives
	/// {"AdWatched": "Shop"}; each event carries exactly one pair.
	/// </summary>
	public void LogEventAdAnalytics(AnalyticsManager.AdAnalytics eventType, string location)
	{
		Dictionary<string, object> eventParams = new Dictionary<string, object>();

		eventParams.Add(eventType.ToString(), location);

		SendAnalytic("AdAnalytics", eventParams, string.Empty);
	}

	/// <summary>
	/// The key is the type name with the round number appended, except TournamentWon, which uses
	/// the plain name. For example, WinRound in round 3 gives {"WinRound3": season, "CurrentTotal":
	/// currentValue, "LifetimeTotal": lifetimeValue}.
	/// </summary>
	public void LogEventTournament(AnalyticsManager.TournamentAnalytics eventType, string currentSeason, int currentValue, int lifetimeValue, int roundNumber)
	{
		Dictionary<string, object> eventParams = new Dictionary<string, object>();

		if (eventType == AnalyticsManager.TournamentAnalytics.TournamentWon)
		{
			eventParams.Add(eventType.ToString(), currentSeason);
		}
		else
		{
			eventParams.Add(eventType.ToString() + roundNumber.ToString(), currentSeason);
		}

		eventParams.Add("CurrentTotal", currentValue);
		eventParams.Add("LifetimeTotal", lifetimeValue);

		SendAnalytic("TournamentAnalytics", eventParams, string.Empty);
	}

	public void LogEventTournamentPrize(AnalyticsManager.TournamentPrizeAnalytics eventType, string season, string tier, bool isNewPlayer)
	{
		Dictionary<string, object> eventParams = new Dictionary<string, object>();

		// The tier is stored under the event type's name, that is "PrizeClaimed", and IsNewPlayer
		// stays a bool.
		eventParams.Add(eventType.ToString(), tier);
		eventParams.Add("Season", season);
		eventParams.Add("IsNewPlayer", isNewPlayer);

		SendAnalytic("TournamentPrizeAnalytics", eventParams, string.Empty);
	}

    /// <summary>
    /// Keys are built as in LogEventTournament, but the season comes from
    /// TournamentSeasonManager.CurrentSeasonName at call time rather than from the caller.
    /// </summary>
    public void LogEventTournamentFirstTime(AnalyticsManager.TournamentAnalytics eventType, int round, bool newPlayer)
    {
        Dictionary<string, object> eventParams = new Dictionary<string, object>();

        if(eventType == AnalyticsManager.TournamentAnalytics.TournamentWon)
        {
            eventParams.Add(eventType.ToString(), TournamentSeasonManager.CurrentSeasonName);
        }
        else
        {
            eventParams.Add(eventType.ToString() + round.ToString(), TournamentSeasonManager.CurrentSeasonName);
        }

        eventParams.Add("IsNewPlayer", newPlayer);

        SendAnalytic("TournamentFirstTime", eventParams, string.Empty);
    }

	/// <summary>
	/// Sends one ResourceUsage event with the resource name, amount, location and resourceLeft;
	/// both numbers stay ints.
	/// </summary>
	public void LogEventResourceUsage(string resource, int amount, string location, int resourceLeft)
	{
		Dictionary<string, object> eventParams = new Dictionary<string, object>();

		eventParams.Add("Resource", resource);
		eventParams.Add("Amount", amount);
		eventParams.Add("Location", location);
		eventParams.Add("ResourceLeft", resourceLeft);

		SendAnalytic("ResourceUsage", eventParams, string.Empty);
	}
}
