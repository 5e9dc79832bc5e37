/*
 * The kinds of match: the classic helmet match, king of the hill, online multiplayer, and the
 * sports modes (a plain football match, its king-of-the-hill and mission variants, the secret
 * soccer match and the tournament).
 */

namespace Utils
{
	public enum GameMode
	{
		Classic,
		Koth,
		Multiplayer,
		Football,
		FootballKoth,
		FootballMission,
		SecretSoccer,
		Tournament
	}
}
