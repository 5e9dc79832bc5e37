// Stand-in for UnityEngine.Application (Unity engine), not the real thing: the data folder (GAME_DATA_DIR, else
// one under the system temp folder), the platform and reachability that StandInHost chooses, and URLs opened
// only recorded, as is a request to quit.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>Every URL the game asked to open, in order; nothing is opened.</summary>
		public static readonly List<string> OpenedURLs = new List<string>();

		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "game-data");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		public static RuntimePlatform platform { get { return StandInHost.Platform; } }
		public static NetworkReachability internetReachability { get { return StandInHost.Reachability; } }
		public static int targetFrameRate { get; set; } = -1;

		public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

		/// <summary>The stand-in device has no advertising id: the callback answers an empty id, tracking off.</summary>
		public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
		{
			delegateMethod("", false, "no advertising identifier on this device");
			return true;
		}

		public static void OpenURL(string url) { OpenedURLs.Add(url); }
		/// <summary>How many times the game asked to quit; nothing quits.</summary>
		public static int QuitRequests { get; private set; }

		public static void Quit() { QuitRequests++; }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, IPhonePlayer, Android, LinuxPlayer, tvOS = 31 }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
}
