/*
 * Names of the sports game's general events, posted with DDSportsEventManager.AddSportsEvent and
 * observed by name: content gained, cars seen or spawned, purchases, menu navigation, offers and
 * counter holds.
 */

public enum DDSportsEvents
{
	Car_Gained,
	Car_Skin_Gained,
	Car_Outfit_Gained,
	Car_Unlocked,
	Car_Unlocked_Directly,
	Car_Spawned,
	Level_Gained,
	Level_Unlocked_Directly,
	MaxTickets_Gained,
	Upgrade_Points_Gained,
	Saw_AI_Car,
	Saw_Car_For_First_Time,
	Game_Won_Against_AI,
	Game_Lost_Against_AI,
	Feel_Good,
	FreeSpinsUpdated,
	BuyItem,
	ItemBought,
	Store_Answered,
	IAPTimeEnded,
	Special_Offer,
	Show_Special_Offer_Dialog,
	FTUE,
	Navigate,
	HoldCounters,
	ResumeCounters
}
