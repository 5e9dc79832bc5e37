// Stand-in for UnityEngine.Rendering.CommandBuffer (Unity engine), not the real thing: a list of rendering
// commands that keeps what is issued to it; there is no render thread, so nothing ever runs them.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
	public class CommandBuffer
	{
		readonly List<KeyValuePair<IntPtr, int>> pluginEvents = new List<KeyValuePair<IntPtr, int>>();

		/// <summary>Queues a native plug-in's render callback with its event id.</summary>
		public void IssuePluginEvent(IntPtr callback, int eventID)
		{
			pluginEvents.Add(new KeyValuePair<IntPtr, int>(callback, eventID));
		}
	}
}
