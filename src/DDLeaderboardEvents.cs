/*
 * Leaderboard events posted through DDEventManager.
 */

public enum DDLeaderboardEvents
{
	LeaderboardUpdated
}
