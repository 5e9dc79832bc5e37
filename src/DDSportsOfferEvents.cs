/*
 * Offer events posted through DDSportsEventManager as an offer is shown, changed and answered.
 */

public enum DDSportsOfferEvents
{
	OfferOpened,
	OfferChanged,
	OfferAccepted,
	OfferDeclined,
	OfferClosed
}
