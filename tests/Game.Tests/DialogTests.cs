/*
 * Checks dialogs reached through game events and menu buttons. The dialog manager's list is
 * replaced with prefabs built here; an event or click then opens one, and the test reads the shown
 * copy's texts and images. One test has a local HTTP listener answer a data request with a server
 * error. Another runs a failing sign-in and a like reward that must be paid once and survive a
 * restart, and a third records a sport vote and moves the menu on.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Networking;
using UnityEngine.UI;
using Utils;
using Xunit;

namespace Game.Tests
{
	public class DialogTests : OfflineGameTest
	{
		/// <summary>
		/// Resources.Load returns null for a missing asset, in which case the name assignment
		/// throws.
		/// </summary>
		static Sprite Art(string name)
		{
			Sprite sprite = Resources.Load<Sprite>(name);
			sprite.name = name;
			return sprite;
		}

		[Fact]
		public void AGainedCarOpensItsCharacterDialogWithNameAndPortrait()
		{
			// The build's car prefab that the data load reads at boot.
			var carPrefab = new GameObject("car6");
			carPrefab.SetActive(false);
			CarBehavior car = carPrefab.AddComponent<CarBehavior>();
			car.id = 6;
			car.localizationKey = "car6";
			// The car prefab is registered only for the boot's data load; the finally clears the
			// entry even if Boot throws, so later tests do not load it.
			Resources.Add("Cars/car6", carPrefab);
			try { Boot(); }
			finally { Resources.Add("Cars/car6", null); }
			var prefab = new GameObject("CharacterPurchasedDialog");
			prefab.SetActive(false);
			CharacterPurchasedDialog character = prefab.AddComponent<CharacterPurchasedDialog>();
			Wire(character, "CharacterName", Child<Text>(prefab, "Name"));
			Wire(character, "_characterPortrait", Child<Image>(prefab, "Portrait"));
			Wire(character, "CarThumbnail", Child<Image>(prefab, "Thumbnail").gameObject);
			Wire(character, "_button", Child<Button>(prefab, "OK"));
			Sprite portrait = Art("Portrait6");
			// The two entries have different ids; the shown portrait must be the one whose
			// CharcterID equals the gained car's id 6, which the Same check below proves.
			Wire(character, "_potraits", new[]
			{
				new PotraitEntry { CharcterID = (CarID)5, Potrait = Art("Portrait5"), Thumb = Art("Thumb5") },
				new PotraitEntry { CharcterID = (CarID)6, Potrait = portrait, Thumb = Art("Thumb6") },
			});
			var notice = new GameObject("MaximumTicketsPurchasedDialog");
			notice.SetActive(false);
			MaximumTicketsPurchasedDialog tickets = notice.AddComponent<MaximumTicketsPurchasedDialog>();
			Button close = Child<Button>(notice, "Close");
			Wire(tickets, "_closeButton", close);
			ScaleAnimationScriptable popIn = ScriptableObject.CreateInstance<ScaleAnimationScriptable>();
			// Each axis curve runs from 1 to 1, so the close button's pop-in keeps full scale
			// throughout.
			foreach (string axis in new[] { "_xEasing", "_yEasing", "_zEasing" }) Wire(popIn, axis, AnimationCurve.EaseInOut(0, 1, 1, 1));
			Wire(close.gameObject.AddComponent<AnimatedElement>(), "_inAnimation", popIn);
			// The manager's dialog list is replaced, so only these two prefabs can be shown.
			Wire(DialogManager.Instance, "_dialogs", new Dialog[] { character, tickets });

			DDSportsEventManager.AddSportsEvent(DDSportsEvents.Car_Gained, 6);
			Frames(2);

			CharacterPurchasedDialog shown = DialogManager.Instance.GetComponentsInChildren<CharacterPurchasedDialog>().Single();
			Assert.Equal(LocalizationManager.Instance.GetString("car6"), shown.transform.Find("Name").GetComponent<Text>().text);
			Assert.Same(portrait, shown.transform.Find("Portrait").GetComponent<Image>().sprite);

			// A ticket cap gained with the car waits behind it; once the car dialog closes its notice can be closed.
			DDSportsEventManager.AddSportsEvent(DDSportsEvents.MaxTickets_Gained, 20);
			// Closing the car dialog lets the queued cap notice open; the 30 frames give its close
			// button's pop-in time to run before its interactable state is checked.
			DialogManager.Instance.CloseDialog();
			Frames(30);
			Assert.True(DialogManager.Instance.GetComponentInChildren<MaximumTicketsPurchasedDialog>().transform.Find("Close").GetComponent<Button>().interactable);
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void AFailedDataRequestKeepsTheDialogOpenShowsTheErrorAndLeavesTheFlag()
		{
			Boot();
			SettingsTests.WireDataRequestDialogs();
			// The privacy button of the settings screen, kept for a player in the EU.
			var buttonObject = new GameObject("PrivacyButton");
			Button button = buttonObject.AddComponent<Button>();
			buttonObject.AddComponent<PrivacyPolicySettingsButton>();
			Frames(1);

			using (var listener = new HttpListener())
			{
				// The listener serves exactly one request and answers 500; the redirect sends the
				// dialog's requests for that host to it.
				int port = FreePort();
				listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				listener.Start();
				UnityWebRequest.StandInHostRedirects["gdpr.example"] = "http://127.0.0.1:" + port;
				Task serving = Task.Run(() =>
				{
					HttpListenerContext context = listener.GetContext();
					context.Response.StatusCode = 500;
					context.Response.Close();
				});
				try
				{
					button.onClick.Invoke();
					Frames(1);
					DataRequestDialog dialog = DialogManager.Instance.GetComponentInChildren<DataRequestDialog>();
					Assert.True(dialog != null && dialog.gameObject.activeSelf);
					dialog.transform.Find("Email").GetComponent<InputField>().text = "player@mail.example.com";
					dialog.OnClickDataErasure();
					// Clearing the logged events leaves only the request's own event for the
					// Single check below.
					Analytics.CustomEvents.Clear();

					dialog.SendRequest();
					// The true argument includes inactive dialogs, since the error notice exists
					// but waits hidden behind the request dialog.
					StepUntil(() => DialogManager.Instance.GetComponentInChildren<OkDialog>(true) != null);
					// Waiting on the server task confirms that the request actually arrived within
					// five seconds.
					Assert.True(serving.Wait(5000));

					string error = LocalizationManager.Instance.GetString("connection_err");
					Assert.Equal(error, dialog.transform.Find("Error").GetComponent<Text>().text);
					OkDialog notice = DialogManager.Instance.GetComponentInChildren<OkDialog>(true);
					Assert.Equal(error, notice.transform.Find("Message").GetComponent<Text>().text);
					Assert.False(DataCollectionSettings.IsDataRemovalRequested);
					var logged = Analytics.CustomEvents.Single(e => e.Key.Contains("GDPR")).Value;
					Assert.Equal("fail", logged["Result"]);

					// The request dialog stays open; the notice waits behind it.
					Frames(5);
					Assert.True(dialog.gameObject.activeSelf);
					Assert.False(notice.gameObject.activeSelf);
				}
				finally
				{
					// Removing the redirect and stopping the listener here, even after a failed
					// assertion, keeps either from affecting other tests.
					UnityWebRequest.StandInHostRedirects.Remove("gdpr.example");
					listener.Stop();
				}
			}
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void AchievementsAskForSignInAndTheLikeRewardIsGivenOnceAndSaved()
		{
			Boot();
			// Only the description dialog prefab is registered, and the failed sign-in's notice is
			// looked up as that type.
			Wire(DialogManager.Instance, "_dialogs", new Dialog[] { DescDialogPrefab() });
			GameManager game = GameManager.Instance;
			Assert.False(game.loadingSocial); // the sign-in started at boot has answered
			var buttonObject = new GameObject("GameCenterServices");
			buttonObject.SetActive(false);
			Button button = buttonObject.AddComponent<Button>();
			GameCenterServicesButtonScript services = buttonObject.AddComponent<GameCenterServicesButtonScript>();
			Wire(services, "AndroidButton", Blank(buttonObject, "Android"));
			Wire(services, "IOSButton", Blank(buttonObject, "IOS"));
			Wire(services, "GameCenterServicesButton", button);
			Wire(services, "AndroidTargetGraphic", Child<Image>(buttonObject, "AndroidGraphic"));
			Wire(services, "IOSTargetGraphic", Child<Image>(buttonObject, "IOSGraphic"));
			buttonObject.SetActive(true);
			button.onClick.AddListener(services.OnClickGameCenterServices);
			Frames(1);

			// The player is never signed in: the sign-in fails, is remembered, and a notice says so.
			button.onClick.Invoke();
			Frames(2);
			Assert.False(game.loadingSocial);
			Assert.False(game.PlayerData.askLogin);
			OkWithDescDialog notice = DialogManager.Instance.GetComponentInChildren<OkWithDescDialog>();
			Assert.Equal(LocalizationManager.Instance.GetString("cannot_log_in"), notice.transform.Find("Desc").GetComponent<Text>().text);
			game.SAM.SetAchievementValue(SportsAchievementManager.AchievementType.UnlockCharacters, 4); // not reported, no fault

			// The like: the page opens each time, the coins come once.
			var menuObject = new GameObject("MainMenu");
			menuObject.SetActive(false);
			MainMenu menu = menuObject.AddComponent<MainMenu>();
			int coins = game.PlayerData.coins;
			// Two clicks: the counts below require the page to open both times but the coins to be
			// paid once.
			menu.FacebookLikeClicked();
			menu.FacebookLikeClicked();
			Assert.Equal(2, Application.OpenedURLs.Count(url => url == "https://www.facebook.com/251580915244851/"));
			Assert.Equal(coins + GlobalConstants.FBLikeRewardAmount, game.PlayerData.coins);
			Frames(200); // the save runs within half a second of real time

			// Restart reloads saved data, proving that both the reclaimed flag and the single
			// reward were written.
			Restart();
			Assert.True(GameManager.Instance.PlayerData.fbLikeRewardReclaimed);
			Assert.Equal(coins + GlobalConstants.FBLikeRewardAmount, GameManager.Instance.PlayerData.coins);
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void AVoteForANewSportIsRecordedAndTheMenuMovesToTheMainMenu()
		{
			Boot();
			GameManager game = GameManager.Instance;
			// The start order puts the game modes screen first and the vote screen after it.
			game.initialMenuOrder.Clear();
			game.initialMenuOrder.Add(Menus.GameModesMenu);
			game.initialMenuOrder.Add(Menus.VoteForNewSport);
			var canvas = new GameObject("Canvas");
			canvas.SetActive(false);
			canvas.AddComponent<CanvasScaler>();
			new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
			MenuHandler handler = canvas.AddComponent<MenuHandler>();
			handler.gameModesMenu = Screen<MenuScreenBase>("GameModesMenu", canvas.transform).gameObject;
			handler.mainMenuObj = Screen<MenuScreenBase>("MainMenu", canvas.transform).gameObject;
			VoteForNewSportMenu vote = Screen<VoteForNewSportMenu>("VoteForNewSport", canvas.transform);
			handler.voteForNewSport = vote.gameObject;
			handler.NavigationBar = Child<NavigationBarScript>(canvas, "NavigationBar").gameObject;
			handler.testingMenu = new GameObject("TestingMenu");
			handler.testingMenu.SetActive(false);
			canvas.SetActive(true);
			var init = handler.Init();
			while (init.MoveNext()) { }
			Frames(1);
			// The vote screen's Show animation ends.
			typeof(MenuScreenBase).GetMethod("InTransitionFinished", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(vote, null);

			// Option 2 is expected to record its vote as a seen guide item and switch the handler
			// to the main menu.
			vote.OnClickOption2();

			Assert.Contains("BoxingBasketballVote", game.PlayerData.seenGuideItems);
			Assert.True(handler.mainMenuObj.activeSelf);
			// Ending the out transition directly is what deactivates the vote screen.
			vote.OutTransitionFinished();
			Assert.False(vote.gameObject.activeSelf);
			Assert.Empty(StandInHost.Faults);
		}
	}
}
