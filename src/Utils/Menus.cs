/*
 * The menu screens MenuHandler moves between. Null, the default, means no screen: MenuHandler
 * holds it while no transition is under way and refuses it as a destination.
 */

namespace Utils
{
	public enum Menus
	{
		Null,
		Main,
		CarSelection,
		Casino,
		ModeSelection,
		Statistics,
		IAPShop,
		MissionMenu,
		MissionSelection,
		Settings,
		ModeSelection2P,
		SuperstarStadium,
		VoteForNewSport,
		CharacterUpgrade,
		NewProgressionMenu,
		SuperSoccerMenu,
		GameModesMenu,
		SuperSoccer1PTournament
	}
}
