/*
 * How an arena is mirrored (Arena.mirroringType). The game sets and reads no value of it, so it has
 * no members.
 */

namespace Utils
{
	public enum LevelMirroringType
	{
	}
}
