// Stand-in for SimpleJSON (JSON.Parse and JSONNode), not the real thing: hands the parsing on to Newtonsoft.Json
// and wraps its JToken.
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
	public static class JSON
	{
		/// <summary>The parsed node; null for null, empty or malformed text.</summary>
		public static JSONNode Parse(string aJSON)
		{
			if (string.IsNullOrWhiteSpace(aJSON)) return null;
			try
			{
				// Dates are left as the text they are, as in the JSON.
				using (var reader = new JsonTextReader(new StringReader(aJSON)) { DateParseHandling = DateParseHandling.None })
				{
					JToken token = JToken.ReadFrom(reader);
					while (reader.Read())
						if (reader.TokenType != JsonToken.Comment) throw new JsonReaderException("text after the JSON value");
					return new JSONNode(token);
				}
			}
			catch (JsonReaderException)
			{
				return null;
			}
		}
	}

	public class JSONNode
	{
		readonly JToken token;

		internal JSONNode(JToken token) { this.token = token; }

		/// <summary>The member of an object by name; null when there is no such member or this is not an object.</summary>
		public JSONNode this[string aKey]
		{
			get
			{
				var obj = token as JObject;
				JToken member;
				if (obj == null || !obj.TryGetValue(aKey, out member)) return null;
				return new JSONNode(member);
			}
		}

		/// <summary>A string's text, a number's or bool's invariant text, an object's or array's JSON; null for JSON null.</summary>
		public string Value
		{
			get
			{
				switch (token.Type)
				{
					case JTokenType.Null:
					case JTokenType.Undefined:
						return null;
					case JTokenType.Object:
					case JTokenType.Array:
						return token.ToString(Formatting.None);
					default:
						return System.Convert.ToString(((JValue)token).Value, CultureInfo.InvariantCulture);
				}
			}
		}

		public static implicit operator string(JSONNode d)
		{
			return d == null ? null : d.Value;
		}

		public override string ToString() { return token.ToString(Formatting.None); }
	}
}
