/*
 * Sends each game event to every registered analytics wrapper, so a caller makes one call and
 * every service receives the same arguments. Init builds the wrapper list: Firebase is added only
 * in non-debug builds, and the Unity wrapper is always added. Init then applies the player's
 * consent setting to all of them. Every Log method loops over that list in registration order and
 * adds little logic of its own: menu names are split, Facebook login and logout are sent once per
 * player, and node and mission events get a category and the active tree. Init must run before any
 * other call, because the list exists only after it.
 */
using Serializer;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class AnalyticsManager : SingletonBase<AnalyticsManager>
{
	private FirebaseWrapper _firebaseWrapper;
	private GAWrapper _gaWrapper;
	private UnityWrapper _unityWrapper;

	/// <summary>
	/// Created in Init and read by every dispatch method, so calling any Log method or CollectData
	/// before Init dereferences null.
	/// </summary>
	private IList<IAnalyticsWrapper> _analytics;

	public AnalyticsManager()
	{
	}

	public IEnumerator Init()
	{
		_analytics = new List<IAnalyticsWrapper>();

		// Firebase is registered only outside debug builds, so development runs send events only
		// to the Unity wrapper.
		if (!Debug.isDebugBuild)
		{
			_firebaseWrapper = new FirebaseWrapper();
			_analytics.Add(_firebaseWrapper);
			_firebaseWrapper.Initialize();
		}

		_unityWrapper = new UnityWrapper();
		_analytics.Add(_unityWrapper);
		_unityWrapper.Initialize();

		// Runs after both wrappers are in the list so that the consent flag reaches each one. A
		// later change of consent goes through CollectData again.
		CollectData(DataCollectionSettings.IsAllowedToCollectData);

		// Yields once so that Init can run as a Unity coroutine.
		yield return null;
	}

	/// <summary>
	/// Passes the consent choice to every registered wrapper. It can be called again at runtime.
	/// </summary>
	public void CollectData(bool canCollect)
	{
		foreach (IAnalyticsWrapper wrapper in _analytics)
			wrapper.CollectData(canCollect);
	}

	protected override void OnAwake()
	{
	}

	#region Products
	public enum ProductStateEnum
	{
		PurchaseStarted,
		PurchaseSuccess,
		PurchaseCanceled,
		PurchaseFail,
		PurchaseOpened
	}

	public void LogEventProduct(string location , ProductStateEnum productState, string productSKU)
	{
		for (int i = 0; i < _analytics.Count; i++)
		{
			_analytics[i].LogEventProduct(location, productState, productSKU);
		}
	}
	#endregion

	#region Generic
	// General event - no params.
	public void LogEvent(string name)
	{
		for (int i = 0; i < _analytics.Count; i++)
		{
			_analytics[i].LogEvent(name);
		}
	}

	// convenience class for analytics parameters
	public class AnalyticsParameter
	{
		public string paramName;
		public string paramValue;

		/// <summary>
		/// The overloads accept string, int or float and always store the value as text; for
		/// example, new AnalyticsParameter("Score", 12) keeps paramValue "12".
		/// </summary>
		public AnalyticsParameter(string name, string value)
		{
			paramName = name;
			paramValue = value;
		}

		public AnalyticsParameter(string name, int value)
		{
			paramName = name;
			paramValue = value.ToString();
		}

		public AnalyticsParameter(string name, float value)
		{
			paramName = name;
			paramValue = value.ToString();
		}
	}

	// General event with a list of supported parameters.
	public void LogEvent(string name, Dictionary<string, object> parameters)
	{
		for (int i = 0; i < _analytics.Count; i++)
		{
			_analytics[i].LogEvent(name, parameters);
		}
	}

	// Event with double param.
	public void LogEvent(string name, string paramName, double param)
	{
		for (int i = 0; i < _analytics.Count; i++)
		{
			_analytics[i].LogEvent(name, paramName, param);
		}
	}

	// Event with float param.
	public void LogEvent(string name, string paramName, float param)
	{
		for (int i = 0; i < _analytics.Count; i++)
		{
			_analytics[i].LogEvent(name, paramName, param);
		}
	}

	// Event with long param.
	public void LogEvent(string name, string paramName, long param)
	{
		for (int i = 0; i < _analytics.Count; i++)
		{
			_analytics[i].LogEvent(name, paramName, param);
		}
	}

	// Event with integer param.
	public void LogEvent(string name, string paramName, int param)
	{
		for (int i = 0; i < _analytics.Count; i++)
		{
			_analytics[i].LogEvent(name, paramName, param);
		}
	}

	/// <summary>
	/// The menu string must contain at least one ':'. The part before it is sent as the entered
	/// menu and the part after it as the exited one, so "Main:Store" gives ("Main", "Store").
	/// Without a colon, identifiers[1] throws IndexOutOfRangeException, and anything after a second
	/// colon is dropped.
	/// </summary>
	public void LogEventMenuEntered(string menu)
	{
		string[] identifiers = menu.Split(':');
		for (int i = 0; i < _analytics.Count; i++)
		{
			_analytics[i].LogEventMenuEntered(identifiers[0], identifiers[1]);
		}
	}

	public void LogEventMenuExited(string menu)
	{

	}

	public void LogEventSeasonEnd(string rank)
	{
		for (int i = 0; i < _analytics.Count; i++)
		{
			_analytics[i].LogEventSeasonEnd(rank);
		}
	}
	#endregion

	#region Custom
	public enum SportsCustomEventType
	{
		StartMission,
		StartNormalMatchAI,
		StartNormalMatch2P,
		MissionModeRewardUpgraded,
		MissionModeNormalReward,
		MatchModeRewardUpgraded,
		MatchModeNormalReward,
		TwoVsTwoClicked,
		TwoVsTwoDismissed,
		IAPClicked,
		MissionSkipped,
		MissionResult,
		FirstMission,
		StartKoth,
		FirstTimeFlow,
		GameResult,
		KothResult,
		FirstTimeInStore,
		StartSuperSoccer1P,
		StartSuperSoccer2P,
		StartSuperSoccerTournament1P,
		Test,
		Test2
	}

	/// <summary>
	/// analyticsParameters defaults to null; event types whose wrapper code reads it need a
	/// dictionary holding the expected keys.
	/// </summary>
	public void LogEventCustom(SportsCustomEventType type, Dictionary<string, string> analyticsParameters = null)
	{
		for (int i = 0; i < _analytics.Count; i++)
		{
			_analytics[i].LogEventCustom(type, analyticsParameters);
		}
	}
	#endregion

	#region Resource Tracking
	public void LogEventCoinsSpent(string eventName, string param, int value)
	{
		for (int i = 0; i < _analytics.Count; i++)
		{
			_analytics[i].LogEventCoinsSpent(eventName, param, value);
		}

	}

	public void LogEventTicketsSpent(string eventName, string param, int value)
	{
		for (int i = 0; i < _analytics.Count; i++)
		{
			_analytics[i].LogEventTicketsSpent(eventName, param, value);
		}
	}
	#endregion

	#region Facebook
	public enum SportsFacebookEvents
	{
		Login,
		Logout,
		RewardsGained,
		TicketsGained
	}

	/// <summary>
	/// Login and Logout are each reported at most once per player. The matching PlayerData flag is
	/// checked and then set before dispatch, so later calls of that type return early. All other
	/// types always go through. value defaults to NaN to mean that no number is attached.
	/// </summary>
	public void LogEventFacebook(SportsFacebookEvents type, Dictionary<string, string> analyticsParameters = null, float value = float.NaN)
	{
		if (type == SportsFacebookEvents.Login)
		{
			if (SingletonBase<GameManager>.instance.PlayerData.hasLoggedInToFacebook)
				return;

			SingletonBase<GameManager>.instance.PlayerData.hasLoggedInToFacebook = true;
		}

		if (type == SportsFacebookEvents.Logout)
		{
			if (SingletonBase<GameManager>.instance.PlayerData.hasLoggedOutOfFacebook)
				return;

			SingletonBase<GameManager>.instance.PlayerData.hasLoggedOutOfFacebook = true;
		}

		for (int i = 0; i < _analytics.Count; i++)
		{
			_analytics[i].LogEventFacebook(type, analyticsParameters, value);
		}
	}
	#endregion

	#region Log Events
	public void LogEventOutgoing(string target, string url)
	{
		for (int i = 0; i < _analytics.Count; i++)
		{
			_analytics[i].LogEventOutgoing(target, url);
		}
	}

	/// <summary>
	/// Adds the fixed category "MissionProgression" and the GameManager's active tree, so callers
	/// pass only the states and the node.
	/// </summary>
	public void LogEventNodeStateChanged(TreeNodeDataObject.NodeStateEnum newNodeState, TreeNodeDataObject.NodeStateEnum oldNodeState, TreeNodeDataObject node)
	{
		for (int i = 0; i < _analytics.Count; i++)
		{
			_analytics[i].LogEventNodeStateChanged(newNodeState, oldNodeState, node, "MissionProgression", SingletonBase<GameManager>.instance.activeTree);
		}
	}

	public enum MissionEvent
	{
		Started,
		Won,
		Lost,
		Restarted,
		Quit
	}

	/// <summary>
	/// Same pattern as node changes, with the category "MissionEvents" and the current active tree
	/// added for the wrappers.
	/// </summary>
	public void LogMissionEvent(MissionEvent missionEvent, int missionId)
	{
		for (int i = 0; i < _analytics.Count; i++)
		{
			_analytics[i].LogMissionEvent(missionEvent, missionId, "MissionEvents", SingletonBase<GameManager>.instance.activeTree);
		}
	}

	public void LogFirstTimeFlow(int phase)
	{
		for (int i = 0; i < _analytics.Count; i++)
		{
			_analytics[i].LogFirstTimeFlow(phase);
		}
	}

	public enum SkinAnalytics
	{
		OnClickUnlockSkinIAP,
		OnClickUnlockSkinPrizeMachine,
		OnClickUnlockSkinUpgrade
	}
	public void LogEventSkinAnalytics(SkinAnalytics eventType, SkinGroups skinGroup, string skinId)
	{
		for (int i = 0; i < _analytics.Count; i++)
		{
			_analytics[i].LogEventSkin(eventType, skinGroup, skinId);
		}
	}

	public enum PrizeMachineAnalytics
	{
		OnClickPrizeMachine,
		OnPrizeWon
	}
	public void LogEventPrizeMachineAnalytics(PrizeMachineAnalytics eventType, string data)
	{
		for (int i = 0; i < _analytics.Count; i++)
		{
			_analytics[i].LogEventPrizeMachine(eventType, data);
		}
	}

	public enum AdAnalytics
	{
		AdStarted,
		AdWatched,
		AdSkipped,
		AdUnavailable,
		AdOffered,
		AdDismissed
	}
	public void LogEventAdAnalytics(AdAnalytics eventType, string location)
	{
		for (int i = 0; i < _analytics.Count; i++)
		{
			_analytics[i].LogEventAdAnalytics(eventType, location);
		}
	}

	public enum EveryplayAnalytics
	{
		OpenedEveryplay,
		StartedUploading,
		UploadCanceled,
		UploadComplete
	}

	public enum TournamentAnalytics
	{
		WinRound,
		LostRound,
		StartedRound,
		TournamentWon
	}

	/// <summary>
	/// The round number reaches the wrappers as a separate argument, and each wrapper decides how
	/// to combine it with the event type.
	/// </summary>
	public void LogEventTournament(TournamentAnalytics eventType, string currentSeason, int currentValue, int lifetimeValue, int roundNumber)
	{
		for (int i = 0; i < _analytics.Count; i++)
		{
			_analytics[i].LogEventTournament(eventType, currentSeason, currentValue, lifetimeValue, roundNumber);
		}
	}

	public enum TournamentPrizeAnalytics
	{
		PrizeClaimed
	}

	public void LogEventTournamentPrize(TournamentPrizeAnalytics eventType, string season, string tier, bool isNewPlayer)
	{
		for (int i = 0; i < _analytics.Count; i++)
		{
			_analytics[i].LogEventTournamentPrize(eventType, season, tier, isNewPlayer);
		}
	}

	public void LogEventTournamentFirstTime(TournamentAnalytics eventType, int round, bool newPlayer)
	{
		for (int i = 0; i < _analytics.Count; i++)
		{
			_analytics[i].LogEventTournamentFirstTime(eventType, round, newPlayer);
		}

	}

	public void LogEventResourceUsage(string resource, int amount, string location, int resourceLeft)
	{
		for (int i = 0; i < _analytics.Count; i++)
		{
			_analytics[i].LogEventResourceUsage(resource, amount, location, resourceLeft);
		}
	}
	#endregion
}
