// Stand-in for UnityEngine.Input and KeyCode (Unity engine), not the real thing: there is no keyboard, pad or touch screen, so nothing is pressed unless the host holds a named button down (StandInButtonsDown); the multi-touch setting is kept as a value.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Space = 32, L = 108 }

	public static class Input
	{
		public static bool multiTouchEnabled { get; set; } = true;

		public static bool GetButton(string buttonName) { return false; }
		/// <summary>Not Unity's: the named buttons (such as "Cancel", the back key) the host holds pressed down; empty unless set.</summary>
		public static readonly HashSet<string> StandInButtonsDown = new HashSet<string>();

		public static bool GetButtonDown(string buttonName) { return StandInButtonsDown.Contains(buttonName); }
		public static bool GetKeyDown(KeyCode key) { return false; }
	}
}
