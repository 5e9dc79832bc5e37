/*
 * Match control events posted through DDEventManager.
 */

public enum DDGameEvents
{
	PauseGame
}
