/*
 * The int values the game stores in PlayerPrefs for on/off settings: positive means on and
 * negative means off (settings read them with > 0 and < 0, and 0 means never set).
 */

namespace DDExtensionMethods
{
	public static class MiscBoolean
	{
		public const int True = 1;
		public const int False = -1;
	}
}
