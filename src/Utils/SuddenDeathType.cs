/*
 * The sudden-death hazards an arena can set off when a round runs too long.
 */

namespace Utils
{
	public enum SuddenDeathType
	{
		Water,
		Asteroids,
		Spikes,
		StaticWater,
		Volcano,
		Cows
	}
}
