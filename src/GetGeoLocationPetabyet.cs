/*
 * Geo-IP lookup through the petabyet.com service, which answers with flat JSON holding
 * "country_code": "FI".
 */

public class GetGeoLocationPetabyet : GetGeoLocation
{
	protected override string ServiceUrl
	{
		get { return "https://api.petabyet.com/geoip"; }
	}

	protected override string ReadCountryCode(string response)
	{
		return ReadJsonString(response, "country_code");
	}
}
