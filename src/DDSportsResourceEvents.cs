/*
 * Coin and energy events posted through DDSportsEventManager.
 */

public enum DDSportsResourceEvents
{
	CoinsUsed,
	NotEnoughCoins,
	EnergyUpdated,
	UsedEnergy,
	NotEnoughEnergy
}
