// Stand-in for Firebase.Analytics.FirebaseAnalytics (Firebase SDK), not the real thing: logs each event to the
// console and keeps it in LoggedEvents while collection is enabled; nothing is sent anywhere.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
		/// <summary>Every event kept, in order: its name and its parameters. For a test to read.</summary>
		public static readonly List<KeyValuePair<string, Parameter[]>> LoggedEvents = new List<KeyValuePair<string, Parameter[]>>();
		/// <summary>The user properties set, by name. For a test to read.</summary>
		public static readonly Dictionary<string, string> UserProperties = new Dictionary<string, string>();

		static bool collectionEnabled = true;
		static string instanceId;

		public static void SetAnalyticsCollectionEnabled(bool enabled)
		{
			collectionEnabled = enabled;
		}

		/// <summary>Keeps the event unless collection is disabled; empty slots of the array are left out.</summary>
		public static void LogEvent(string name, params Parameter[] parameters)
		{
			Parameter[] kept = parameters == null ? new Parameter[0] : parameters.Where(p => p != null).ToArray();
			if (!collectionEnabled)
			{
				Debug.Log("Firebase stand-in: collection disabled, dropped event " + name);
				return;
			}
			LoggedEvents.Add(new KeyValuePair<string, Parameter[]>(name, kept));
			Debug.Log("Firebase stand-in: event " + name + (kept.Length > 0 ? " {" + string.Join(", ", kept.Select(p => p.ToString())) + "}" : ""));
		}

		public static void SetUserProperty(string name, string property)
		{
			if (property == null) UserProperties.Remove(name);
			else UserProperties[name] = property;
		}

		/// <summary>Clears the events and user properties kept on the device and starts a new instance id.</summary>
		public static void ResetAnalyticsData()
		{
			LoggedEvents.Clear();
			UserProperties.Clear();
			instanceId = null;
		}

		/// <summary>This app instance's id, made on first use; an already finished task.</summary>
		public static Task<string> GetAnalyticsInstanceIdAsync()
		{
			if (instanceId == null) instanceId = Guid.NewGuid().ToString("N");
			return Task.FromResult(instanceId);
		}
	}
}
