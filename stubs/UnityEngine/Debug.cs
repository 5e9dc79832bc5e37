// Stand-in for UnityEngine.Debug (Unity engine), not the real thing: writes the game's log to the console.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>Set by the host; the stand-in runs as a development build.</summary>
		public static bool isDebugBuild { get; set; } = true;

		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
		public static void Break() { }
	}
}
