/*
 * Vote screen with two buttons. Each logs a "Voted" analytics event naming the chosen sport,
 * records the vote guide item and returns to the main menu.
 */
using System.Collections.Generic;
using UnityEngine;

public class VoteForNewSportMenu : MenuScreenBase
{
	
	public void OnClickOption1()
	{
		
		string eventName = "Voted";

		Dictionary<string, string> eventParams = new Dictionary<string, string>();
		eventParams.Add("New Sport 1", "Boxing");
		
		AnalyticsController.Event(eventName, parameters: eventParams);
		
		// Both options add the same key, so it marks that a vote happened, not which sport won it.
		_gman.PlayerData.seenGuideItems.Add("BoxingBasketballVote");
		MenuHandlerScript.TransitionToNextScreen(Utils.Menus.Main);
	}
	
	public void OnClickOption2()
	{
		string eventName = "Voted";

		Dictionary<string, string> eventParams = new Dictionary<string, string>();
		eventParams.Add("New Sport 1", "Basketball");
		
		AnalyticsController.Event(eventName, parameters: eventParams);
		
		_gman.PlayerData.seenGuideItems.Add("BoxingBasketballVote");
		MenuHandlerScript.TransitionToNextScreen(Utils.Menus.Main);
	}

}
