/*
 * Engine-side events posted through DDEventManager: Unity's remote settings have been updated.
 */

public enum DDUnityEvents
{
	RemoteSettingsUpdated
}
