/*
 * Menu transition events posted through DDEventManager.
 */

public enum DDMenuTransitionEvents
{
	ScreenTransitionEnded
}
