// Stand-in for UnityEngine.Input and KeyCode (Unity engine), not the real thing: there is no keyboard, pad or touch screen, so nothing is ever pressed; the multi-touch setting is kept as a value.
namespace UnityEngine
{
	public enum KeyCode { Space = 32, L = 108 }

	public static class Input
	{
		public static bool multiTouchEnabled { get; set; } = true;

		public static bool GetButton(string buttonName) { return false; }
		public static bool GetButtonDown(string buttonName) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
	}
}
