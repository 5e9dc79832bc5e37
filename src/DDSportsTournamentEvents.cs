/*
 * Tournament and league events posted through DDSportsEventManager: rounds started, won and lost,
 * points and trophies updated, and the league's popups closed.
 */

public enum DDSportsTournamentEvents
{
	TryToStartRound,
	RoundStarted,
	RoundWon,
	RoundLost,
	TournamentWon,
	TournamentRoundWinsUpdated,
	TournamentTrophiesUpdated,
	RankPointsUpdated,
	PrizePointsUpdated,
	TiersUnopened,
	PointPopupClosed,
	SkinCustomizationClosed
}
