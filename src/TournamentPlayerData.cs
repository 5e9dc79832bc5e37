/*
 * Saved form of a bracket player (PlayerData.tournamentPlayerData): id, name, the player type as an
 * int, and the ids of the icon and colour set. TournamentController turns it back into a
 * TournamentPlayer, looking the sprites up again from the ids.
 */
using System;

[Serializable]
public class TournamentPlayerData
{
	public int TournamentPlayerID;
	public string TournamentPlayerName;
	public int TournamentPlayerType;
	public int PlayerIconID;
	public int PlayerColorID;

	public TournamentPlayerData(int tournamentPlayerID, string tournamentPlayerName, int tournamentPlayerType, int playerIconID, int playerColorID)
	{
		TournamentPlayerID = tournamentPlayerID;
		TournamentPlayerName = tournamentPlayerName;
		TournamentPlayerType = tournamentPlayerType;
		PlayerIconID = playerIconID;
		PlayerColorID = playerColorID;
	}
}
