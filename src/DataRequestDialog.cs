/*
 * Collects a privacy request: the player chooses retrieval or erasure, enters an e-mail address
 * and submits. SendRequest checks the address and the chosen request type, then asks the platform
 * for the advertising id; the callback starts Upload. Upload posts a form of request, contact and
 * device identifiers to the web service. On success it updates
 * DataCollectionSettings.IsDataRemovalRequested, shows a confirmation and closes the dialog. On
 * failure it shows an error and leaves the dialog open. Both outcomes are logged as a GDPR
 * analytics event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class DataRequestDialog : Dialog<DataRequestDialog> {
	[SerializeField]
	private GameObject checkmarkDataRetrieve;

	[SerializeField]
	private GameObject checkmarkDataErasure;

	[SerializeField]
	private InputField emailText;

	[SerializeField]
	private Text errorMessage;

	[SerializeField]
	private Text erasureText;

	[SerializeField]
	private Text erasureTextInfo;

	private string adId = "empty";

	private string gameName = "dasports";

	/// <summary>
	/// Empty means nothing is chosen yet, and SendRequest refuses to upload until a click handler
	/// sets "retrieve", "erasure" or "cancelErasure".
	/// </summary>
	private string requestType = string.Empty;

	public DataRequestDialog()
	{
	}

	public bool IsEmail()
	{
		return Regex.IsMatch(this.emailText.text, "^([a-zA-Z0-9_\\-\\.]+)@((\\[[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\.)|(([a-zA-Z0-9\\-]+\\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\\]?)$");
	}

	public void OnClickDataErasure()
	{
		this.checkmarkDataRetrieve.SetActive(false);
		this.checkmarkDataErasure.SetActive(true);
		// The erasure option changes meaning with the stored flag: if an erasure is already
		// recorded, choosing it sends a cancellation instead.
		if (!DataCollectionSettings.IsDataRemovalRequested)
		{
			this.requestType = "erasure";
		}
		else
		{
			this.requestType = "cancelErasure";
		}
	}

	public void OnClickDataRetrieve()
	{
		this.checkmarkDataRetrieve.SetActive(true);
		this.checkmarkDataErasure.SetActive(false);
		this.requestType = "retrieve";
	}

	public void SendRequest()
	{
		if (!this.IsEmail())
		{
			this.errorMessage.color = new UnityEngine.Color(1f, 0f, 0f, 1f);
			this.errorMessage.text = SingletonBase<LocalizationManager>.Instance.GetString("invalid_email");
			return;
		}
		// Alpha 0 hides an earlier error while leaving its text in place.
		this.errorMessage.color = new UnityEngine.Color(1f, 0f, 0f, 0f);
		if (this.requestType.Equals(string.Empty))
		{
			this.errorMessage.color = new UnityEngine.Color(1f, 0f, 0f, 1f);
			this.errorMessage.text = SingletonBase<LocalizationManager>.Instance.GetString("select_request_type");
		}
		else
		{
			// Upload starts only inside this callback, so adId holds the platform's value before
			// the form is built; if the platform never calls back, nothing is sent.
			UnityEngine.Application.RequestAdvertisingIdentifierAsync((string advertisingId, bool trackingEnabled, string error) => {
				this.adId = advertisingId;
				Debug.Log(string.Concat(new object[] { "advertisingId ", advertisingId, " ", trackingEnabled, " ", error }));
				base.StartCoroutine(this.Upload());
			});
		}
	}

	public void Show()
	{
		this.emailText.text = SingletonBase<LocalizationManager>.Instance.GetString("enter_email");
		SingletonBase<DialogManager>.Instance.QueueDialog(this);
	}

	private IEnumerator Upload()
	{
		WWWForm form = new WWWForm();
		NetworkIdentity networkIdentity = SingletonBase<GameManager>.Instance.GetComponentInChildren<NetworkIdentity>(true);
		string ipAddress = networkIdentity.connectionToClient != null ? networkIdentity.connectionToClient.address : string.Empty;
		form.AddField("request_type", this.requestType);
		form.AddField("email", this.emailText.text);
		form.AddField("advertisingId", this.adId);
		form.AddField("ip_address", ipAddress);
		form.AddField("gamename", this.gameName);
		form.AddField("playfab_id", SingletonBase<GameManager>.Instance.PlayerData.playfabID);
		form.AddField("platform", UnityEngine.Application.platform.ToString());
		form.AddField("deviceUniqueId", SystemInfo.deviceUniqueIdentifier);
		using (UnityWebRequest request = UnityWebRequest.Post("https://gdpr.example/php/gdpr_mail_sender_sports.php", form))
		{
			// Resumes once the request finishes, and the using block disposes the request after
			// either branch.
			yield return request.SendWebRequest();
			if (request.isNetworkError || request.isHttpError)
			{
				// On failure the dialog stays open so the player can retry, and the error appears
				// both inline and in an OkDialog.
				this.errorMessage.color = new UnityEngine.Color(1f, 0f, 0f, 1f);
				this.errorMessage.text = SingletonBase<LocalizationManager>.Instance.GetString("connection_err");
				Debug.Log("GDPR form upload error: " + request.error);
				OkDialog okDialog = SingletonBase<DialogManager>.Instance.GetDialog<OkDialog>();
				okDialog.Show(SingletonBase<LocalizationManager>.Instance.GetString("connection_err"));
				Dictionary<string, object> failParameters = new Dictionary<string, object>();
				failParameters.Add("Event", this.requestType);
				failParameters.Add("Result", "fail");
				SingletonBase<AnalyticsManager>.Instance.LogEvent("GDPR", failParameters);
			}
			else
			{
				Debug.Log("GDPR form upload complete!");
				// The stored flag changes only after the server has accepted the request, so a
				// failed upload leaves the erasure state unchanged.
				if (this.requestType.Equals("erasure"))
				{
					DataCollectionSettings.IsDataRemovalRequested = true;
				}
				else if (this.requestType.Equals("cancelErasure"))
				{
					DataCollectionSettings.IsDataRemovalRequested = false;
				}
				OkWithDescDialog descDialog = SingletonBase<DialogManager>.Instance.GetDialog<OkWithDescDialog>();
				if (this.requestType.Equals("erasure"))
				{
					DataCollectionSettings.IsDataRemovalRequested = true;
					descDialog.Show(SingletonBase<LocalizationManager>.Instance.GetString("request_received"), SingletonBase<LocalizationManager>.Instance.GetFormattedString("data_erasure_in_x_days", new string[] { "30" }), null, false);
				}
				else if (this.requestType.Equals("cancelErasure"))
				{
					DataCollectionSettings.IsDataRemovalRequested = false;
					descDialog.Show(SingletonBase<LocalizationManager>.Instance.GetString("request_received"), SingletonBase<LocalizationManager>.Instance.GetString("stop_erasure"), null, false);
				}
				else if (this.requestType.Equals("retrieve"))
				{
					descDialog.Show(SingletonBase<LocalizationManager>.Instance.GetString("request_received"), SingletonBase<LocalizationManager>.Instance.GetFormattedString("data_sent_in_x_days", new string[] { "30" }), null, false);
				}
				// Closes the current dialog after the confirmation dialog has been requested.
				SingletonBase<DialogManager>.Instance.CloseDialog();
				Dictionary<string, object> successParameters = new Dictionary<string, object>();
				successParameters.Add("Event", this.requestType);
				successParameters.Add("Result", "success");
				SingletonBase<AnalyticsManager>.Instance.LogEvent("GDPR", successParameters);
			}
		}
	}
}
