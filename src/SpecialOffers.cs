/*
 * The offers SpecialOfferManager can be asked to show through the Special_Offer event: the Fox
 * character for a player who has just met it, and coin packs for a player low on coins
 * (CoinsChallenger) or on a winning streak (CoinsRecruit).
 */
public enum SpecialOffers
{
	Fox,
	CoinsChallenger,
	CoinsRecruit
}
