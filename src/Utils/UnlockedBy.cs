/*
 * How a car or an arena is unlocked. None marks an item that is not unlocked in play at all (the
 * pickers leave it out, "open all" skips it, random picks skip it); NA is the same value under a
 * second name that CarSelectionScrollView uses.
 */

namespace Utils
{
	public enum UnlockedBy
	{
		None,
		NA = None,
		AlwaysUnlocked,
		SlotMachine,
		Achievement
	}
}
