/*
 * The game's access to the remote settings (Unity Remote Settings): values by key with a default
 * for keys the server does not hold. Init subscribes to the settings' updates and asks for a
 * fresh copy; every update is passed on as the RemoteSettingsUpdated event, on which ThemeManager
 * reloads its theme.
 */
using System.Collections;
using UnityEngine;

public class PribevikRemoteSettingsManager : SingletonBase<PribevikRemoteSettingsManager>
{
	private bool _subscribed;

	public IEnumerator Init()
	{
		if (!_subscribed)
		{
			RemoteSettings.Updated += OnRemoteSettingsUpdated;
			_subscribed = true;
		}

		RemoteSettings.ForceUpdate();
		yield return null;
	}

	private void OnDestroy()
	{
		if (_subscribed)
		{
			RemoteSettings.Updated -= OnRemoteSettingsUpdated;
			_subscribed = false;
		}
	}

	public string GetString(string key, string defaultValue)
	{
		return RemoteSettings.GetString(key, defaultValue);
	}

	public bool GetBool(string key, bool defaultValue)
	{
		return RemoteSettings.GetBool(key, defaultValue);
	}

	private void OnRemoteSettingsUpdated()
	{
		DDEventManager<DDSportsEventManager>.AddGenericEvent(DDUnityEvents.RemoteSettingsUpdated);
	}
}
