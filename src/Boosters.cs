/*
 * The ad boosters a player can run, saved by name in the player data (ActiveBoosters,
 * BoosterTimes, BoostersGained): Energy halves the energy timer, Points multiplies match points.
 * None means no booster is running or on offer.
 */

public enum Boosters
{
	Energy,
	Points,
	None
}
