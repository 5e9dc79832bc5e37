/*
 * Tournament difficulty, which is the round being played: round 1 is Easy and the last round
 * (round 5) is Legendary. The tournament statistics are keyed by this number, and the season totals
 * add up every key from Easy to Legendary.
 */
namespace Pribevik.Sports
{
	public enum TournamentLevel
	{
		Easy = 1,
		Legendary = 5
	}
}
