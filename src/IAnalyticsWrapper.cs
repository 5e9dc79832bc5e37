/*
 * One analytics service as AnalyticsManager sees it (BaseWrapper and its Firebase and Unity
 * subclasses). AnalyticsManager passes the data-collection consent and every typed event to each
 * registered service through these calls.
 */
using System.Collections.Generic;
using Serializer;

public interface IAnalyticsWrapper
{
	void CollectData(bool canCollect);

	void LogEvent(string name);
	/// <summary>
	/// Parameter values are passed as object, so numbers in the dictionary arrive boxed.
	/// </summary>
	void LogEvent(string name, Dictionary<string, object> parameters);
	/// <summary>
	/// Overload resolution picks among the four one-number overloads by the argument's static type:
	/// an int argument calls the int overload, and a long calls the long one.
	/// </summary>
	void LogEvent(string name, string paramName, double param);
	void LogEvent(string name, string paramName, float param);
	void LogEvent(string name, string paramName, long param);
	void LogEvent(string name, string paramName, int param);

	void LogEventMenuEntered(string menuEnter, string menuExit);
	void LogEventSeasonEnd(string rank);
	/// <summary>
	/// Callers that go through this interface get this null default, so leaving out the dictionary
	/// passes null; an implementation's own default applies only when it is called through its
	/// class type.
	/// </summary>
	void LogEventCustom(AnalyticsManager.SportsCustomEventType type, Dictionary<string, string> analyticsParameters = null);
	void LogEventCoinsSpent(string eventName, string param, int value);
	void LogEventTicketsSpent(string eventName, string param, int value);
	/// <summary>
	/// A value left out arrives as float.NaN, and NaN never equals itself, so implementations must
	/// test for it with float.IsNaN.
	/// </summary>
	void LogEventFacebook(AnalyticsManager.SportsFacebookEvents type, Dictionary<string, string> analyticsParameters = null, float value = float.NaN);
	void LogEventOutgoing(string target, string url);
	/// <summary>
	/// The new state comes before the old one.
	/// </summary>
	void LogEventNodeStateChanged(TreeNodeDataObject.NodeStateEnum newNodeState, TreeNodeDataObject.NodeStateEnum oldNodeState, TreeNodeDataObject node, string category, string tree);
	void LogMissionEvent(AnalyticsManager.MissionEvent missionEvent, int missionId, string category, string tree);
	void LogFirstTimeFlow(int phase);
	void LogEventSkin(AnalyticsManager.SkinAnalytics type, SkinGroups skinGroup, string skinId);
	void LogEventPrizeMachine(AnalyticsManager.PrizeMachineAnalytics type, string data);
	void LogEventProduct(string location, AnalyticsManager.ProductStateEnum productState, string productSKU);
	void LogEventAdAnalytics(AnalyticsManager.AdAnalytics eventType, string location);
	void LogEventTournament(AnalyticsManager.TournamentAnalytics eventType, string currentSeason, int currentValue, int lifetimeValue, int roundNumber);
	void LogEventTournamentPrize(AnalyticsManager.TournamentPrizeAnalytics eventType, string season, string tier, bool isNewPlayer);
	void LogEventTournamentFirstTime(AnalyticsManager.TournamentAnalytics eventType, int round, bool newPlayer);
	void LogEventResourceUsage(string resource, int amount, string location, int resourceLeft);
}
