/*
 * The stages of a match that BaseScene announces through its GameStateChanged event, in the order
 * a match goes through them.
 */

public enum GameStateEvent
{
	GameStarted,
	RoundStarted,
	RoundEnded,
	GameEnded
}
