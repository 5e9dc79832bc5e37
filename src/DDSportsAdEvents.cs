/*
 * Booster events posted through DDSportsEventManager: a booster becomes available, the player tries
 * to activate it (the rewarded ad), it is active, and it ends.
 */

public enum DDSportsAdEvents
{
	BoosterAvailable,
	BoosterTryToActivate,
	BoosterActivated,
	BoosterEnded
}
