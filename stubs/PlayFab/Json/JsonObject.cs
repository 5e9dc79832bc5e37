// Stand-in for PlayFab.Json.JsonObject (PlayFab SDK), not the real thing: a JSON object as it arrives from the
// server, its values being strings, longs, doubles, bools, null, nested JsonObjects or lists of values.
using System.Collections.Generic;

namespace PlayFab.Json
{
	public class JsonObject : Dictionary<string, object>
	{
	}
}
