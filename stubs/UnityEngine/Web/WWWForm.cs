// Stand-in for UnityEngine.WWWForm (Unity engine), not the real thing: keeps the fields added to it, in order,
// and hands them to UnityWebRequest.Post as an application/x-www-form-urlencoded body.
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
		}

		/// <summary>The form as a request body; a new body each time, since a sent body is spent.</summary>
		internal HttpContent ToContent() { return new FormUrlEncodedContent(fields); }
	}
}
