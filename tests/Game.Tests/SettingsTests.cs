/*
 * Exercises the settings screen, a language button and the data request dialog against a booted
 * game. SettingsScreen builds the screen's object tree and wires its fields, and Row reaches a
 * row's button by its index in the scroll content. The tests check the PlayerPrefs toggles and the
 * effects mixer, a language switch that lasts through a Restart, and an erasure request that is
 * sent to a local HttpListener. WireDataRequestDialogs has to run before OpenDataRequests, which
 * looks for the opened dialog under the dialog manager.
 */
using System;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class SettingsTests : OfflineGameTest
	{
		/// <summary>
		/// The settings screen as the menu scene holds it: its row prefab, lists, labels and buttons. With
		/// <paramref name="firstFrame"/> it runs its first frame with the row prefab active (its rows shown), the prefab
		/// put away after; without, the prefab stays inactive and no frame runs.
		/// </summary>
		internal static SettingsMenu SettingsScreen(bool firstFrame = true)
		{
			var screen = new GameObject("SettingsMenu");
			// Kept inactive so that the SettingsMenu's Awake and OnEnable run only when the screen
			// is activated below, after every field is set.
			screen.SetActive(false);
			SettingsMenu menu = screen.AddComponent<SettingsMenu>();
			var row = new GameObject("SettingItem");
			row.SetActive(false);
			Button rowButton = Child<Button>(row, "Button");
			Child<Image>(rowButton.gameObject, "Image");
			Child<Text>(row, "Text");
			// Instantiated copies take the prefab's active state, so rows built in the first frame
			// show only if the prefab is active here.
			if (firstFrame) row.SetActive(true);
			menu.settingItemPrefab = row;
			menu.scrollView = Blank(screen, "ScrollView");
			menu.scrollView.AddComponent<ScrollRect>();
			menu.scrollViewContent = Blank(menu.scrollView, "Content").GetComponent<RectTransform>();
			menu.languageMenu = Blank(screen, "LanguageMenu");
			menu.dataRequests = Blank(screen, "DataRequests");
			menu.backButton = Blank(screen, "Back");
			menu.flagButton = Blank(screen, "Flag");
			menu.LogoutSocial = Blank(screen, "LogoutSocial");
			menu.versionText = Child<Text>(screen, "Version").gameObject;
			menu.playfabIDText = Child<Text>(screen, "PlayfabID").gameObject;
			menu.titleText = Child<Text>(screen, "Title");
			GameObject language = Blank(screen, "Language");
			language.AddComponent<Text>();
			menu.languageText = language.AddComponent<LocalizedLabel>();
			menu.downArrow = Blank(screen, "DownArrow");
			screen.SetActive(true);
			if (firstFrame)
			{
				Frames(1);
				row.SetActive(false); // the prefab is not part of the screen
			}
			return menu;
		}

		static Button Row(SettingsMenu menu, int id)
		{
			// The index is the row's place in the content's children; the first test expects five,
			// with the sounds row at index 1.
			return menu.scrollViewContent.GetChild(id).Find("Button").GetComponent<Button>();
		}

		[Fact]
		public void TheSettingsTogglesFlipTheirPrefsMuteEffectsAndThePrivacyLinkIsOpened()
		{
			Boot();
			SettingsMenu menu = SettingsScreen();
			Assert.Equal(5, menu.scrollViewContent.childCount);
			Assert.Equal(LocalizationManager.Instance.GetString("sounds"), menu.scrollViewContent.GetChild(1).Find("Text").GetComponent<Text>().text);
			// Read before the clicks because each toggle negates the stored value, so a stored 1
			// becomes -1 and back to 1.
			int continuous = PlayerPrefs.GetInt("ContinousMatchesEnabled");

			// Row 1 toggles sound effects and row 2 toggles continuous matches, as the asserts
			// below show.
			Row(menu, 1).onClick.Invoke();
			Row(menu, 2).onClick.Invoke();

			Assert.Equal(-1, PlayerPrefs.GetInt("SoundFXEnabled"));
			Assert.Equal(-continuous, PlayerPrefs.GetInt("ContinousMatchesEnabled"));
			// Muting sets the mixer's fxVol to -80 and unmuting sets it back to 0.
			Assert.True(AudioManager.Instance.audioMixer.GetFloat("fxVol", out float fx));
			Assert.Equal(-80f, fx);

			Row(menu, 1).onClick.Invoke();
			Assert.Equal(1, PlayerPrefs.GetInt("SoundFXEnabled"));
			Assert.True(AudioManager.Instance.audioMixer.GetFloat("fxVol", out fx));
			Assert.Equal(0f, fx);

			menu.OnClickPrivacy();
			Assert.Contains("http://www.publisher.example/pdf/privacy_policy.pdf", Application.OpenedURLs);
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void ALanguageButtonSavesTheLanguageSwitchesTheLabelsAndReloadsTheScene()
		{
			Boot();
			// Both fonts are wired into the localization manager so the label can move from the
			// normal font to the fallback font when Hindi is chosen.
			Font normal = Resources.Load<Font>("Fonts/Normal");
			Font fallback = Resources.Load<Font>("Fonts/Fallback");
			Wire(LocalizationManager.Instance, "_normalFont", normal);
			Wire(LocalizationManager.Instance, "_fallbackFont", fallback);
			var labelObject = new GameObject("Title");
			Text text = labelObject.AddComponent<Text>();
			LocalizedLabel label = labelObject.AddComponent<LocalizedLabel>();
			label.localizationKey = "settings";
			var buttonObject = new GameObject("HindiButton");
			// Kept inactive while _language is wired so that the LanguageButton's startup sees
			// Hindi.
			buttonObject.SetActive(false);
			Button button = buttonObject.AddComponent<Button>();
			Wire(buttonObject.AddComponent<LanguageButton>(), "_language", LocalizationManager.Languages.Hindi);
			buttonObject.SetActive(true);
			Frames(20); // the menu's own transition-in ends
			Assert.Same(normal, text.font);
			string scene = SceneManager.GetActiveScene().name;
			// The handler is added before the click so the reload that the language change starts
			// is counted.
			int loads = 0;
			SceneManager.sceneLoaded += (s, m) => loads++;

			button.onClick.Invoke();

			Assert.Equal(LocalizationManager.Languages.Hindi, LocalizationManager.Instance.GetCurrentLanguage());
			Assert.Same(fallback, text.font); // the label followed LanguageChanged
			Assert.Equal(LocalizationManager.Instance.GetString("settings"), text.text);
			// StepUntil returns false if 600 steps pass with no load, which makes this assert
			// fail.
			Assert.True(StandInHost.StepUntil(() => loads > 0, 600));
			Assert.Equal(scene, SceneManager.GetActiveScene().name);
			Frames(200); // the save runs within half a second of real time

			// The language comes back after the restart only if the delayed save ran before it.
			Restart();
			Assert.Equal((int)LocalizationManager.Languages.Hindi, GameManager.Instance.PlayerData.currentLanguage);
			Assert.Equal(LocalizationManager.Languages.Hindi, LocalizationManager.Instance.GetCurrentLanguage());
			Assert.Empty(StandInHost.Faults);
		}

		/// <summary>The data request dialog as its prefab holds it, wired on the dialog manager with the OK dialogs it opens.</summary>
		internal static void WireDataRequestDialogs()
		{
			var prefab = new GameObject("DataRequestDialog");
			prefab.SetActive(false);
			DataRequestDialog dialog = prefab.AddComponent<DataRequestDialog>();
			Wire(dialog, "checkmarkDataRetrieve", Blank(prefab, "RetrieveCheck"));
			Wire(dialog, "checkmarkDataErasure", Blank(prefab, "ErasureCheck"));
			Wire(dialog, "emailText", Child<InputField>(prefab, "Email"));
			Wire(dialog, "errorMessage", Child<Text>(prefab, "Error"));
			Wire(dialog, "erasureText", Child<Text>(prefab, "ErasureText"));
			Wire(dialog, "erasureTextInfo", Child<Text>(prefab, "ErasureInfo"));

			// The request dialog opens OK and description dialogs, so their prefabs go in the same
			// list for the dialog manager to find.
			Wire(DialogManager.Instance, "_dialogs", new Dialog[] { dialog, OkDialogPrefab(), DescDialogPrefab() });
		}

		static DataRequestDialog OpenDataRequests(SettingsMenu menu)
		{
			menu.OnClickDataRequests();
			// One frame lets the dialog manager create the dialog under itself.
			Frames(1);
			DataRequestDialog dialog = DialogManager.Instance.GetComponentInChildren<DataRequestDialog>();
			Assert.True(dialog != null && dialog.gameObject.activeSelf);
			return dialog;
		}

		[Fact]
		public void AnErasureRequestIsRefusedWithABadAddressAndPostedWithAGoodOne()
		{
			Boot();
			WireDataRequestDialogs();
			SettingsMenu menu = SettingsScreen();

			using (var listener = new HttpListener())
			{
				int port = FreePort();
				listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				listener.Start();
				// Requests that the game sends to gdpr.example go to this listener on a free local
				// port.
				UnityWebRequest.StandInHostRedirects["gdpr.example"] = "http://127.0.0.1:" + port;
				string posted = null;
				Task serving = Task.Run(() =>
				{
					// Serves exactly one request and then lets the task end; serving.Wait below
					// checks that it did.
					for (int i = 0; i < 1; i++)
					{
						HttpListenerContext context = listener.GetContext();
						using (var reader = new System.IO.StreamReader(context.Request.InputStream))
							posted = context.Request.Url.AbsolutePath + "?" + reader.ReadToEnd();
						context.Response.StatusCode = 200;
						context.Response.Close();
					}
				});
				try
				{
					DataRequestDialog dialog = OpenDataRequests(menu);
					Text error = dialog.transform.Find("Error").GetComponent<Text>();
					InputField email = dialog.transform.Find("Email").GetComponent<InputField>();
					Assert.Equal(LocalizationManager.Instance.GetString("enter_email"), email.text);

					// The placeholder text is no address: refused, nothing sent.
					dialog.OnClickDataErasure();
					// Erasure was picked just before, so the valid send below posts
					// request_type=erasure.
					dialog.SendRequest();
					Assert.Equal(LocalizationManager.Instance.GetString("invalid_email"), error.text);
					// Alpha 1 means the error text is fully visible.
					Assert.Equal(1f, error.color.a);
					Assert.Null(posted);

					email.text = "player@mail.example.com";
					// Sent: the removal flag is set and the request dialog closes.
					dialog.SendRequest();
					// The post finishes over later frames, so the test steps until the removal
					// flag is set.
					StepUntil(() => DataCollectionSettings.IsDataRemovalRequested);
					Assert.Contains("request_type=erasure", posted);
					// The form body encodes "@" as %40.
					Assert.Contains("email=player%40mail.example.com", posted);
					Assert.StartsWith("/php/gdpr_mail_sender_sports.php?", posted);
					Frames(5);
					// Unity's == reports a destroyed object as null, which Assert.Null would not
					// detect.
					Assert.True(dialog == null);
					// Up to five seconds for the listener task to finish its single request.
					Assert.True(serving.Wait(5000));
				}
				finally
				{
					// Runs even when an assert fails, so the redirect and the listener do not
					// carry over into later tests.
					UnityWebRequest.StandInHostRedirects.Remove("gdpr.example");
					listener.Stop();
				}
			}
			Assert.Empty(StandInHost.Faults);
		}
	}
}
