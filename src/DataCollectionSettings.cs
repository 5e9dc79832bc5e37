/*
 * The player's privacy choices, kept in PlayerPrefs so they hold before any save game is loaded:
 * whether consent to data collection for targeted ads was given (off until the player agrees),
 * and whether erasure of the player's data was requested. Analytics may collect data unless
 * erasure was requested; targeted ads need consent and no erasure request.
 */
using UnityEngine;

public static class DataCollectionSettings
{
	private const string ConsentKey = "DataCollectionConsentGiven";
	private const string RemovalRequestedKey = "DataRemovalRequested";

	public static bool IsConsentGivenForDataCollection
	{
		get { return PlayerPrefs.GetInt(ConsentKey, 0) == 1; }
		set
		{
			PlayerPrefs.SetInt(ConsentKey, value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	public static bool IsDataRemovalRequested
	{
		get { return PlayerPrefs.GetInt(RemovalRequestedKey, 0) == 1; }
		set
		{
			PlayerPrefs.SetInt(RemovalRequestedKey, value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	public static bool IsAllowedToCollectData
	{
		get { return !IsDataRemovalRequested; }
	}

	public static bool IsAllowedToShowTargetedAds
	{
		get { return IsConsentGivenForDataCollection && !IsDataRemovalRequested; }
	}
}
