/*
 * Who plays a bracket slot: the human player or a computer opponent. Saved as an int in
 * TournamentPlayerData, so the order of the values is part of the save format.
 */
public enum TournamentPlayerType
{
	Human,
	CPU
}
