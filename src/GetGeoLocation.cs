/*
 * Looks up the player's country from their IP address with a geo-IP web service, on a background
 * thread. GameManager.CheckGeoLocation starts one, polls JobDone each frame and, when Successful,
 * reads the two-letter country code with GetResult (GetError tells why it failed otherwise). Each
 * subclass names its service's address and reads the code out of that service's answer.
 */
using System;
using System.Net.Http;
using System.Text.RegularExpressions;

public abstract class GetGeoLocation : ThreadedJob
{
	private static readonly Regex CountryCodeFormat = new Regex("^[A-Z]{2}$");

	private string _result = string.Empty;
	private string _error = string.Empty;
	private bool _successful;

	public bool JobDone
	{
		get { return IsDone; }
	}

	public bool Successful
	{
		get { return IsDone && _successful; }
	}

	public string GetResult()
	{
		return _result;
	}

	public string GetError()
	{
		return _error;
	}

	/// <summary>
	/// The address of the service's lookup of the caller's own IP.
	/// </summary>
	protected abstract string ServiceUrl { get; }

	/// <summary>
	/// The country code in the service's answer, or null when the answer holds none.
	/// </summary>
	protected abstract string ReadCountryCode(string response);

	protected override void ThreadFunction()
	{
		string response;
		try
		{
			using (var client = new HttpClient())
			{
				client.Timeout = TimeSpan.FromSeconds(15);
				response = client.GetStringAsync(ServiceUrl).GetAwaiter().GetResult();
			}
		}
		catch (Exception e)
		{
			_error = "Geolocation request to " + ServiceUrl + " failed: " + e.Message;
			return;
		}

		string code = ReadCountryCode(response);
		if (code == null || !CountryCodeFormat.IsMatch(code.Trim().ToUpperInvariant()))
		{
			_error = "No country code in the answer of " + ServiceUrl;
			return;
		}

		_result = code.Trim().ToUpperInvariant();
		_successful = true;
	}

	/// <summary>
	/// The string value of the first JSON member with the given name, or null.
	/// </summary>
	protected static string ReadJsonString(string json, string memberName)
	{
		Match match = Regex.Match(json, "\"" + Regex.Escape(memberName) + "\"\\s*:\\s*\"([^\"]*)\"");
		return match.Success ? match.Groups[1].Value : null;
	}
}
