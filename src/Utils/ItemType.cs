/*
 * The kinds of unlockable item the slot machine and the pickers deal in.
 */

namespace Utils
{
	public enum ItemType
	{
		Car,
		Helmet,
		Level
	}
}
