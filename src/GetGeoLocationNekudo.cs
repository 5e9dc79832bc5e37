/*
 * Geo-IP lookup through the nekudo.com service, which answers with JSON in which the country is an
 * object: "country": { "name": "Finland", "code": "FI" }.
 */
using System.Text.RegularExpressions;

public class GetGeoLocationNekudo : GetGeoLocation
{
	protected override string ServiceUrl
	{
		get { return "https://geoip.nekudo.com/api"; }
	}

	protected override string ReadCountryCode(string response)
	{
		Match country = Regex.Match(response, "\"country\"\\s*:\\s*\\{[^}]*\\}");
		return country.Success ? ReadJsonString(country.Value, "code") : null;
	}
}
