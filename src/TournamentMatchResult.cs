/*
 * Result of the player's last tournament match, stored as an int in
 * PlayerData.pendingTournamentMatchResult: None when nothing waits to be settled, P1Won when the
 * player won and P2Won when the opponent did (the value stored before every match).
 */
public enum TournamentMatchResult
{
	None = 0,
	P1Won = 1,
	P2Won = 2
}
