/*
 * Named steps of the first-time flow, as the ints saved in PlayerData.gamePhase (the flow also
 * steps through the unnamed numbers in between). The card wheel opens at 8 and hands out the first
 * tickets, which are spent at 9; the prize machine's first spin is 10; after the tutorial video
 * (15) the flow goes to the first player-versus-player match (18, "first time football result");
 * 20 introduces the shop with three free tickets; 30 ends the flow.
 */

public enum FTFPhase
{
	CardWheelUnlocked = 8,
	WatchVideoForTickets = 9,
	PrizeMachine = 10,
	WatchVideoTutorialDone = 15,
	SelectPVPMatch = 18,
	FirstShopIntro = 20,
	Completed = 30
}
