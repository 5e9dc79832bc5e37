// Stand-in for UnityEngine.RemoteSettings (Unity Remote Settings), not the real thing: the values come from the
// host or a test through SetStandInValue (not Unity's API) instead of a server; ForceUpdate raises Updated.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public static class RemoteSettings
	{
		public delegate void UpdatedEventHandler();

		/// <summary>Raised when the settings have been updated (here: on ForceUpdate).</summary>
		public static event UpdatedEventHandler Updated;

		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		/// <summary>Not Unity's API: sets a value as the remote server would hold it (null removes it).</summary>
		public static void SetStandInValue(string key, object value)
		{
			if (value == null) values.Remove(key);
			else values[key] = value;
		}

		/// <summary>Not Unity's API: forgets every value and every Updated handler.</summary>
		public static void ResetStandIn()
		{
			values.Clear();
			Updated = null;
		}

		/// <summary>Fetches the settings again: the values set are already current, so this raises Updated.</summary>
		public static void ForceUpdate()
		{
			UpdatedEventHandler handler = Updated;
			if (handler != null) handler();
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object value;
			return values.TryGetValue(key, out value) ? Convert.ToString(value, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static bool GetBool(string key, bool defaultValue = false)
		{
			object value;
			if (!values.TryGetValue(key, out value)) return defaultValue;
			if (value is bool b) return b;
			bool parsed;
			return bool.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), out parsed) ? parsed : defaultValue;
		}
	}
}
