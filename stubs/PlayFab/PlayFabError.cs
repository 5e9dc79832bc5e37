// Stand-in for PlayFab.PlayFabError and PlayFabErrorCode (PlayFab SDK), not the real thing: what the stand-in
// server answers through an error callback. The codes are only those the stand-in answers or the game tests.
using System.Collections.Generic;

namespace PlayFab
{
	public enum PlayFabErrorCode
	{
		Unknown,
		InvalidParams,
		NotAuthenticated,
		AccountNotFound,
		InvalidReceipt,
		ReceiptAlreadyUsed,
		CloudScriptNotFound
	}

	public class PlayFabError
	{
		public int HttpCode;
		public string HttpStatus;
		public PlayFabErrorCode Error;
		public string ErrorMessage;
		public Dictionary<string, List<string>> ErrorDetails;

		internal PlayFabError(PlayFabErrorCode error, int httpCode, string httpStatus, string message)
		{
			Error = error;
			HttpCode = httpCode;
			HttpStatus = httpStatus;
			ErrorMessage = message;
		}

		public override string ToString() { return Error + ": " + ErrorMessage; }
	}
}
