/*
 * Android-only queries. IsAndroidPackageInstalled asks the device's package manager, through the
 * Java bridge, whether an app (such as the Facebook app, "com.facebook.katana") is installed; on
 * any other platform there is no such app, and the answer is false.
 */
using System;
using UnityEngine;

namespace Utils
{
	public static class AndroidSpecific
	{
		public static bool IsAndroidPackageInstalled(string packageName)
		{
			if (Application.platform != RuntimePlatform.Android || string.IsNullOrEmpty(packageName))
			{
				return false;
			}

			try
			{
				var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				if (activity == null)
				{
					return false;
				}
				AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
				if (packageManager == null)
				{
					return false;
				}
				// getLaunchIntentForPackage answers null for a package that is not installed.
				AndroidJavaObject launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", packageName);
				return launchIntent != null;
			}
			catch (Exception e)
			{
				Debug.LogWarning("Could not look up package " + packageName + ": " + e.Message);
				return false;
			}
		}
	}
}
