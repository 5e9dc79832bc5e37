// Stand-in for UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager (Unity Standard Assets), not the
// real thing: a registry of virtual axes that code registers by name and sets (on-screen controls, a test);
// GetAxis/GetAxisRaw read them back. Nothing is registered by default, a name that is not registered reads as 0,
// and no virtual button can be registered here, so GetButtonDown/GetButtonUp read as not pressed.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		static readonly Dictionary<string, VirtualAxis> axes = new Dictionary<string, VirtualAxis>();
		static readonly Dictionary<string, VirtualButton> buttons = new Dictionary<string, VirtualButton>();

		public static void RegisterVirtualAxis(VirtualAxis axis)
		{
			if (axes.ContainsKey(axis.name))
			{
				Debug.LogError("There is already a virtual axis named " + axis.name + " registered.");
				return;
			}
			axes.Add(axis.name, axis);
		}

		public static float GetAxis(string name) { return FindAxis(name)?.value ?? 0f; }

		/// <summary>A virtual axis is not smoothed, so its raw value is the value it was set to.</summary>
		public static float GetAxisRaw(string name) { return FindAxis(name)?.value ?? 0f; }

		/// <summary>True during the frame after the one in which the button was pressed (a press between frames counts in the next one).</summary>
		public static bool GetButtonDown(string name)
		{
			VirtualButton button = FindButton(name);
			return button != null && button.pressedFrame >= 0 && Time.frameCount == button.pressedFrame + 1;
		}

		/// <summary>True during the frame after the one in which the button was released.</summary>
		public static bool GetButtonUp(string name)
		{
			VirtualButton button = FindButton(name);
			return button != null && button.releasedFrame >= 0 && Time.frameCount == button.releasedFrame + 1;
		}

		static VirtualAxis FindAxis(string name)
		{
			return name != null && axes.TryGetValue(name, out VirtualAxis axis) ? axis : null;
		}

		static VirtualButton FindButton(string name)
		{
			return name != null && buttons.TryGetValue(name, out VirtualButton button) ? button : null;
		}

		/// <summary>An axis that code sets, usually from -1 to 1.</summary>
		public class VirtualAxis
		{
			internal float value;

			internal readonly string name;

			public VirtualAxis(string name) { this.name = name; }

			public void Update(float value) { this.value = value; }

			/// <summary>Unregisters the axis, which frees its name.</summary>
			public void Remove()
			{
				if (axes.TryGetValue(name, out VirtualAxis registered) && registered == this) axes.Remove(name);
			}
		}

		/// <summary>A virtual button (none can be registered here).</summary>
		public class VirtualButton
		{
			internal int pressedFrame = -1, releasedFrame = -1;
		}
	}
}
