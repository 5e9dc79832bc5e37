/*
 * UI events posted through DDEventManager: the loaded theme has changed.
 */

public enum DDUIEvents
{
	ThemeChanged
}
