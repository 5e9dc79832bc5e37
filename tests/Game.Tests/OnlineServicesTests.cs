using System;
using System.Collections.Generic;
using System.Reflection;
using PlayFab;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

namespace Game.Tests
{
	/// <summary>A game test whose SDK stand-ins' shared state is cleared before and after.</summary>
	public abstract class OfflineGameTest : GameTest, IDisposable
	{
		protected OfflineGameTest()
		{
			ClearServices();
		}

		void IDisposable.Dispose()
		{
			ClearServices();
			Dispose();
		}

		protected static void SetRemoteSetting(string key, object value)
		{
			RemoteSettings.SetStandInValue(key, value);
		}

		protected static void SetCloudScriptFunction(string name, Func<object, object> function)
		{
			PlayFabStandInServer.SetCloudScriptFunction(name, function);
		}

		static void ClearServices()
		{
			RemoteSettings.ResetStandIn();
			PlayFabStandInServer.Reset();
			Firebase.Analytics.FirebaseAnalytics.ResetAnalyticsData();
			// Collection is switched back on, so every test starts with it enabled.
			Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
			Analytics.CustomEvents.Clear();
		}
	}

	public class PlayFabTests : OfflineGameTest
	{
		[Fact]
		public void SignInStoresThePlayersIdAndTheActiveCampaigns()
		{
			// Each entry is a name, a country and, optionally, a platform, separated by dashes.
			SetCloudScriptFunction("activeCampaigns",
				parameter => new Dictionary<string, object> { { "campaigns", "summer-US-Android, summer-DE, promo-US-iOS, DriveAhead-ALL" } });

			Boot();
			Frames(2);

			GameManager game = GameManager.Instance;
			Assert.False(string.IsNullOrEmpty(game.PlayerData.playfabID));
			Assert.Equal(game.PlayfabManager.playfabId, game.PlayerData.playfabID);
			// From this list, summer collects US and DE, DriveAhead gets ALL, and the iOS-only
			// promo entry is left out.
			Assert.Equal(new[] { "US", "DE" }, game.activeCampaigns["summer"]);
			Assert.Equal(new[] { "ALL" }, game.activeCampaigns["DriveAhead"]);
			Assert.False(game.activeCampaigns.ContainsKey("promo")); // iOS only
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void ACampaignShowsToAPlayerInACountryItIsListedFor()
		{
			SetCloudScriptFunction("activeCampaigns", parameter => new Dictionary<string, object> { { "campaigns", "summer-FI, autumn-US" } });

			Boot(); // the player's country, FI, is stored from an earlier run
			Frames(2);

			// summer lists FI, the player's country; autumn lists only US.
			Assert.True(GameManager.Instance.ShouldShowCampaign("summer"));
			Assert.False(GameManager.Instance.ShouldShowCampaign("autumn"));
		}
	}

	public class AnalyticsTests : OfflineGameTest
	{
		[Fact]
		public void TheAdsConsentToggleLogsItsGdprEventToFirebaseAndUnityAnalytics()
		{
			Debug.isDebugBuild = false; // release builds send to Firebase as well
			try
			{
				Boot();
				var toggle = new GameObject("AdsAgreement");
				toggle.SetActive(false);
				toggle.AddComponent<UnityEngine.UI.Button>();
				AdsAgreementToggle agreement = toggle.AddComponent<AdsAgreementToggle>();
				foreach (string check in new[] { "_toggledCheck", "_unToggledCheck" })
					typeof(AdsAgreementToggle).GetField(check, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(agreement, new GameObject(check));
				toggle.SetActive(true);

				toggle.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

				var unity = Assert.Single(Analytics.CustomEvents, e => e.Key == "GDPR").Value;
				Assert.Equal("ads", unity["Event"]);
				Assert.Equal("on", unity["Result"]);
				var firebase = Assert.Single(Firebase.Analytics.FirebaseAnalytics.LoggedEvents, e => e.Key == "GDPR").Value;
				// Firebase parameters are compared in their string form, name then value.
				Assert.Equal(new[] { "Event: ads", "Result: on" }, Array.ConvertAll(firebase, p => p.ToString()));
				Assert.Empty(StandInHost.Faults);
			}
			finally
			{
				// Restored in finally, so a failing assertion still leaves debug-build mode on for
				// later tests.
				Debug.isDebugBuild = true;
			}
		}
	}

	public class ABTestTests : OfflineGameTest
	{
		[Fact]
		public void RemoteGroupAOnTheFirstRunSetsTheFlagsAndStaysAfterTheRemoteValueChanges()
		{
			// Set before Boot, so the first run reads group "a".
			SetRemoteSetting("ABTestGroup", "a");
			Boot();

			GameManager game = GameManager.Instance;
			Assert.Equal(TestGroup.A, game.TestGroup);
			Assert.True(game.GetFlag("show_new_ftue"));
			Assert.True(game.GetFlag("interstitials_after_FTUE"));
			Assert.True(game.GetFlag(DatabaseVariables.VariableFlag.SuperSoccerOnly));
			Assert.Equal("a", game.GetString("ABTestGroup"));
			Assert.Equal("Practice", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			Assert.Equal("201903_InterstitalAfterFTUEAndSSFTUE_a", Firebase.Analytics.FirebaseAnalytics.UserProperties["ab_test_group"]);
			// Saving now stores the assigned group, which the next run reads instead of the
			// changed remote value.
			game.SaveGameNow();

			SetRemoteSetting("ABTestGroup", "b");
			Restart();

			Assert.Equal(TestGroup.A, GameManager.Instance.TestGroup);
			// On the second run the game opens on the main menu instead of the practice scene.
			Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		}
	}
}
