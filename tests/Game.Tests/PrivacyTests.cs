using System.Linq;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class PrivacyTests : OfflineGameTest
	{
		static T Prefab<T>(string name) where T : Component
		{
			var prefab = new GameObject(name);
			prefab.SetActive(false);
			return prefab.AddComponent<T>();
		}

		/// <summary>A text button of a prefab: the Button and its Text on one object.</summary>
		static GameObject TextButton(Component parent, string name)
		{
			GameObject item = Blank(parent.gameObject, name);
			item.AddComponent<Button>();
			item.AddComponent<Text>();
			return item;
		}

		/// <summary>The dialogs the privacy items open: the general settings with its "erase my data" item,
		/// the erasure confirmation with its yes and no buttons, and the OK notice.</summary>
		static void WireErasureDialogs()
		{
			GeneralSettingsDialog settings = Prefab<GeneralSettingsDialog>("GeneralSettingsDialog");
			TextButton(settings, "EraseData").AddComponent<DataErasureLabel>();
			ConfirmDataErasureDialog confirm = Prefab<ConfirmDataErasureDialog>("ConfirmDataErasureDialog");
			TextButton(confirm, "Yes").AddComponent<DataErasureButton>();
			TextButton(confirm, "No").AddComponent<CloseDialogButton>();
			Wire(DialogManager.Instance, "_dialogs", new Dialog[] { settings, confirm, OkDialogPrefab() });
		}

		static T Open<T>() where T : Dialog
		{
			T dialog = DialogManager.Instance.GetComponentInChildren<T>();
			Assert.True(dialog != null && dialog.gameObject.activeSelf, typeof(T).Name + " is not open");
			return dialog;
		}

		static void Click(Component dialog, string item)
		{
			dialog.transform.Find(item).GetComponent<Button>().onClick.Invoke();
			Frames(2);
		}

		static GameObject OpenSettingsAndClickEraseData(string label)
		{
			DialogManager.Instance.GetDialog<GeneralSettingsDialog>().Show();
			Frames(1);
			Transform item = Open<GeneralSettingsDialog>().transform.Find("EraseData");
			Assert.Equal(LocalizationManager.Instance.GetString(label), item.GetComponent<Text>().text);
			Click(item.parent, "EraseData");
			return item.gameObject;
		}

		[Fact]
		public void ErasingDataAsksFirstIsSavedAndCanBeTurnedBack()
		{
			Boot();
			WireErasureDialogs();
			string firebaseId = FirebaseAnalytics.GetAnalyticsInstanceIdAsync().Result;

			// "No" closes the confirmation and changes nothing.
			OpenSettingsAndClickEraseData("erase_data");
			Click(Open<ConfirmDataErasureDialog>(), "No");
			Assert.True(DialogManager.Instance.GetComponentInChildren<Dialog>(true) == null);
			Assert.False(DataCollectionSettings.IsDataRemovalRequested);

			// "Yes" sets the flag, resets the analytics data, logs the event and says so.
			OpenSettingsAndClickEraseData("erase_data");
			Click(Open<ConfirmDataErasureDialog>(), "Yes");
			Assert.True(DataCollectionSettings.IsDataRemovalRequested);
			Assert.NotEqual(firebaseId, FirebaseAnalytics.GetAnalyticsInstanceIdAsync().Result);
			Assert.Equal("erasure", Analytics.CustomEvents.Single(e => e.Key.Contains("GDPR")).Value["Event"]);
			Assert.Equal(LocalizationManager.Instance.GetString("data_erasure_done"), Open<OkDialog>().GetComponentInChildren<Text>().text);
			Assert.True(DialogManager.Instance.GetComponentInChildren<ConfirmDataErasureDialog>(true) == null);

			// The choice holds in the next run, where the same item turns analytics back on.
			Restart();
			WireErasureDialogs();
			Assert.True(DataCollectionSettings.IsDataRemovalRequested);
			OpenSettingsAndClickEraseData("turn_on_analytics");
			Assert.False(DataCollectionSettings.IsDataRemovalRequested);
			Assert.Equal(LocalizationManager.Instance.GetString("analytics_enabled"), Open<OkDialog>().GetComponentInChildren<Text>().text);
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void TheCopyButtonCopiesTheDeviceInfoOnceTheLabelIsFilled()
		{
			Boot();
			var panel = new GameObject("SupportInfo");
			panel.SetActive(false);
			Text text = Child<Text>(panel, "DeviceInfo");
			DeviceInfoLabel label = text.gameObject.AddComponent<DeviceInfoLabel>();
			GameObject copy = TextButton(panel.transform, "Copy");
			CopyToClipBoardButton copyButton = copy.AddComponent<CopyToClipBoardButton>();
			Wire(copyButton, "_infoLabel", label);
			Wire(copyButton, "_textToCopy", text);
			panel.SetActive(true);
			UniClipboard.SetText("before");

			// Before the label has its values, a click copies nothing.
			copy.GetComponent<Button>().onClick.Invoke();
			Assert.Equal("before", UniClipboard.GetText());

			Frames(2);
			Assert.True(label.HasDeviceAllInfo);
			Assert.Contains("firebase_id: " + FirebaseAnalytics.GetAnalyticsInstanceIdAsync().Result, text.text);
			Assert.Contains("playfab_id: " + GameManager.Instance.PlayerData.playfabID, text.text);
			copy.GetComponent<Button>().onClick.Invoke();
			Assert.Equal(text.text, UniClipboard.GetText());
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void TheSettingsButtonOpensAndClosesItsDialogAndSignOutIsSaved()
		{
			Boot();
			GeneralSettingsDialog settings = Prefab<GeneralSettingsDialog>("GeneralSettingsDialog");
			Wire(TextButton(settings, "Language").AddComponent<DialogButton>(), "_dialogType", DialogType.LanguageSettings);
			Wire(DialogManager.Instance, "_dialogs", new Dialog[] { settings });
			var buttonObject = new GameObject("SettingsButton");
			buttonObject.SetActive(false);
			Button button = buttonObject.AddComponent<Button>();
			Wire(buttonObject.AddComponent<DialogButton>(), "_dialogType", DialogType.GeneralSettings);
			buttonObject.SetActive(true);

			button.onClick.Invoke();
			Frames(1);
			Open<GeneralSettingsDialog>().OnClickClose();
			Frames(2);
			Assert.True(DialogManager.Instance.GetComponentInChildren<Dialog>(true) == null);
			Assert.Empty(StandInHost.Faults); // its language button let go of its click

			// Never signed in: the screen hides the sign-out button; signing out anyway is saved.
			SettingsMenu menu = SettingsTests.SettingsScreen(firstFrame: false);
			menu.LogoutSocial.SetActive(true);
			Frames(1);
			Assert.False(menu.LogoutSocial.activeSelf);
			GameManager.Instance.PlayerData.askLogin = true;
			menu.OnClickLogoutSocial();
			Assert.False(GameManager.Instance.PlayerData.askLogin);
			Frames(200); // the save runs within half a second of real time

			Restart();
			Assert.False(GameManager.Instance.PlayerData.askLogin);
			Assert.Empty(StandInHost.Faults);
		}
	}
}
