/*
 * The special event a theme or a carousel card belongs to: none, the seasonal events, or the
 * missions card (MenuHandler then names the menu after the sport instead of the event).
 */

namespace Utils
{
	public enum SpecialEventType
	{
		None,
		Halloween,
		Winter,
		ChineseNewYear,
		Missions
	}
}
