// Stand-in for PlayFab.PlayFabClientAPI (PlayFab SDK), not the real thing: answers each call on the next frame from what
// PlayFabStandInServer holds, through the result callback, or through the error callback when the server has
// nothing for it (no such account, not signed in, an unknown function, a receipt already used).
using System;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
	public static class PlayFabClientAPI
	{
		public static bool IsClientLoggedIn()
		{
			return PlayFabStandInServer.LoggedInPlayFabId != null;
		}

		/// <summary>Signs in the account of the custom id, making it first when CreateAccount is set.</summary>
		public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			string titleId = string.IsNullOrEmpty(request.TitleId) ? PlayFabSettings.TitleId : request.TitleId;
			if (string.IsNullOrEmpty(titleId))
			{
				Fail(errorCallback, PlayFabErrorCode.InvalidParams, "no title id: set PlayFabSettings.TitleId");
				return;
			}
			if (string.IsNullOrEmpty(request.CustomId))
			{
				Fail(errorCallback, PlayFabErrorCode.InvalidParams, "CustomId is empty");
				return;
			}
			string playFabId;
			bool created;
			if (!PlayFabStandInServer.FindOrCreateAccount(request.CustomId, request.CreateAccount == true, out playFabId, out created))
			{
				Fail(errorCallback, PlayFabErrorCode.AccountNotFound, "no account for custom id " + request.CustomId);
				return;
			}
			PlayFabStandInServer.LoggedInPlayFabId = playFabId;
			Answer(resultCallback, new LoginResult { PlayFabId = playFabId, NewlyCreated = created });
		}

		/// <summary>Runs the named function that the server holds, with FunctionParameter.</summary>
		public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			if (!IsClientLoggedIn())
			{
				Fail(errorCallback, PlayFabErrorCode.NotAuthenticated, "must be logged in to call ExecuteCloudScript");
				return;
			}
			object result;
			if (!PlayFabStandInServer.TryRunFunction(request.FunctionName, request.FunctionParameter, out result))
			{
				Fail(errorCallback, PlayFabErrorCode.CloudScriptNotFound, "no cloud script function " + request.FunctionName);
				return;
			}
			Answer(resultCallback, new ExecuteCloudScriptResult { FunctionName = request.FunctionName, FunctionResult = result });
		}

		/// <summary>Accepts each receipt once; a receipt seen before answers ReceiptAlreadyUsed.</summary>
		public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, Action<ValidateGooglePlayPurchaseResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			if (!IsClientLoggedIn())
			{
				Fail(errorCallback, PlayFabErrorCode.NotAuthenticated, "must be logged in to call ValidateGooglePlayPurchase");
				return;
			}
			if (string.IsNullOrEmpty(request.ReceiptJson) || string.IsNullOrEmpty(request.Signature))
			{
				Fail(errorCallback, PlayFabErrorCode.InvalidReceipt, "receipt or signature missing");
				return;
			}
			if (!PlayFabStandInServer.UseReceipt(request.ReceiptJson))
			{
				Fail(errorCallback, PlayFabErrorCode.ReceiptAlreadyUsed, "receipt already used");
				return;
			}
			Answer(resultCallback, new ValidateGooglePlayPurchaseResult());
		}

		static void Fail(Action<PlayFabError> errorCallback, PlayFabErrorCode code, string message)
		{
			int httpCode = code == PlayFabErrorCode.NotAuthenticated ? 401 : 400;
			var error = new PlayFabError(code, httpCode, httpCode == 401 ? "Unauthorized" : "BadRequest", message);
			Debug.Log("PlayFab stand-in: " + error);
			Answer(errorCallback, error);
		}

		// A server answers over the network: the callback runs on a later frame, not inside the call.
		static void Answer<T>(Action<T> callback, T answer)
		{
			if (callback != null) StandInHost.NextFrame(() => callback(answer));
		}
	}
}
