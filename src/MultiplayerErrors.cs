/*
 * Why a multiplayer session ended, as kept in MyNetworkManager.disconnectionInfo: the opponent
 * left in the lobby, the opponent left during the match, or anything else (the network failed).
 */
public enum MultiplayerErrors
{
	NetworkProblem,
	OpponentLeft,
	OpponentLeftMidGame
}
