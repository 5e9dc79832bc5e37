// Stand-in for UnityEngine.Analytics.Analytics (Unity Analytics), not the real thing: logs each custom event to the
// console and keeps a copy of it in CustomEvents; nothing is sent anywhere.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		/// <summary>Every custom event, in order: its name and a copy of its data. For a test to read.</summary>
		public static readonly List<KeyValuePair<string, Dictionary<string, object>>> CustomEvents = new List<KeyValuePair<string, Dictionary<string, object>>>();

		/// <summary>Whether the device's identifiers are kept out of the events; events are accepted either way.</summary>
		public static bool limitUserTracking { get; set; }

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			var data = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
			CustomEvents.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, data));
			Debug.Log("Unity Analytics stand-in: event " + customEventName +
				(data.Count > 0 ? " {" + string.Join(", ", data.Select(p => p.Key + ": " + p.Value)) + "}" : ""));
		}
	}
}
