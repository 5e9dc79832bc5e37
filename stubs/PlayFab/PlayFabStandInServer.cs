// Stand-in for the PlayFab title's server (PlayFab SDK's far side), not the real thing and not part of PlayFab's
// API: what the server holds in memory. It keeps the accounts made by custom-id logins, the player signed in,
// the receipts already validated and the cloud script functions that the host or a test defines. Everything
// goes through JSON on the way in and out, as over the wire.
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;
using PlayFab.Json;

namespace PlayFab
{
	public static class PlayFabStandInServer
	{
		static readonly Dictionary<string, string> playFabIdByCustomId = new Dictionary<string, string>();
		static readonly HashSet<string> usedReceipts = new HashSet<string>();
		static readonly Dictionary<string, Func<object, object>> functions = new Dictionary<string, Func<object, object>>();

		/// <summary>The PlayFab id signed in on this client, null before a login succeeds.</summary>
		internal static string LoggedInPlayFabId;

		/// <summary>
		/// Defines (or replaces) a cloud script function: it gets the call's FunctionParameter and returns the
		/// function's result, which reaches the game as JSON (an object arrives as a PlayFab.Json.JsonObject).
		/// </summary>
		public static void SetCloudScriptFunction(string functionName, Func<object, object> function)
		{
			functions[functionName] = function;
		}

		/// <summary>Forgets accounts, receipts, functions and the signed-in player.</summary>
		public static void Reset()
		{
			playFabIdByCustomId.Clear();
			usedReceipts.Clear();
			functions.Clear();
			LoggedInPlayFabId = null;
		}

		/// <summary>The account of a custom id; creates one when asked to. False when there is none.</summary>
		internal static bool FindOrCreateAccount(string customId, bool create, out string playFabId, out bool created)
		{
			created = false;
			if (playFabIdByCustomId.TryGetValue(customId, out playFabId)) return true;
			if (!create) return false;
			playFabId = (playFabIdByCustomId.Count + 1).ToString("X16", CultureInfo.InvariantCulture);
			playFabIdByCustomId[customId] = playFabId;
			created = true;
			return true;
		}

		/// <summary>Marks a receipt used; false when it had been used already.</summary>
		internal static bool UseReceipt(string receiptJson)
		{
			return usedReceipts.Add(receiptJson);
		}

		internal static bool TryRunFunction(string functionName, object parameter, out object result)
		{
			Func<object, object> function;
			result = null;
			if (functionName == null || !functions.TryGetValue(functionName, out function)) return false;
			result = OverTheWire(function(OverTheWire(parameter)));
			return true;
		}

		/// <summary>A value as the other side reads it after it went through JSON.</summary>
		static object OverTheWire(object value)
		{
			return value == null ? null : FromToken(JToken.FromObject(value));
		}

		static object FromToken(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					var obj = new JsonObject();
					foreach (JProperty property in ((JObject)token).Properties()) obj[property.Name] = FromToken(property.Value);
					return obj;
				case JTokenType.Array:
					var list = new List<object>();
					foreach (JToken item in (JArray)token) list.Add(FromToken(item));
					return list;
				case JTokenType.Integer:
					return token.Value<long>();
				case JTokenType.Float:
					return token.Value<double>();
				case JTokenType.Boolean:
					return token.Value<bool>();
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				default:
					return token.ToString();
			}
		}
	}
}
