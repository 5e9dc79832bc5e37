/*
 * Which mission pool a saved mission or pool record belongs to (Mission.poolId, MissionPool.id).
 * No pool is named anywhere in the game's code, so the type holds no names; a saved value is kept
 * as its number.
 */

namespace Serializer
{
	public enum MissionPoolType
	{
	}
}
