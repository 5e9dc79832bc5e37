/*
 * The type field of an arena. The game sets and reads no value of it, so it has no members.
 */

namespace Utils
{
	public enum LevelType
	{
	}
}
