/*
 * Covers two checks. RegionTests checks whether the privacy-policy button survives for a country
 * code read from PlayerPrefs. UpdateCheckTests feeds store-listed versions through GetStoreVersion
 * without fetching anything. It subclasses the job, presets its private version field by
 * reflection and leaves the thread work empty, so Update on the main thread acts on the preset
 * version.
 */
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class RegionTests : GameTest
	{
		[Fact]
		public void EuOnlyButtonsStayForEuAndUnknownCountriesAndGoElsewhere()
		{
			GameObject PrivacyButtonFor(string countryCode)
			{
				// A null code writes nothing, so the first call must come before "DE" stores a
				// key.
				if (countryCode != null) PlayerPrefs.SetString("countryCode", countryCode);
				GameObject button = new GameObject("PrivacyPolicy");
				button.AddComponent<EnablePrivacyPolicyButton>(); // shown for the EU region
				// One frame lets the component decide; if it destroyed the button, Unity's == null
				// then reports true.
				Frames(1);
				return button;
			}

			Assert.True(PrivacyButtonFor(null) != null); // no country stored yet counts as EU
			Assert.True(PrivacyButtonFor("DE") != null);
			Assert.True(PrivacyButtonFor("US") == null);
		}
	}

	public class UpdateCheckTests : OfflineGameTest
	{
		/// <summary>The store page as GetStoreVersion reads it, not fetched: the version it lists is put where the scrape puts it.</summary>
		class StorePage : GameManager.GetStoreVersion
		{
			public StorePage(string listedVersion)
			{
				// The field is private to the base type, so the lookup has to use that type and
				// the exact field name.
				typeof(GameManager.GetStoreVersion).GetField("_storeVersion", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(this, listedVersion);
			}

			/// <summary>
			/// With nothing to fetch, the worker thread ends at once and keeps the preset version.
			/// </summary>
			protected override void ThreadFunction() { }
		}

		static void StoreLists(string version)
		{
			var job = new StorePage(version);
			job.Start();
			// SpinUntil polls IsDone for up to 5000 ms and returns false if the thread never
			// finishes.
			Assert.True(SpinWait.SpinUntil(() => job.IsDone, 5000));
			Assert.True(job.Update()); // on the main thread, as CheckStoreForUpdates' WaitFor does
		}

		[Fact]
		public void ANewerValidStoreVersionOpensTheUpdateDialog()
		{
			Boot();
			var prefab = new GameObject("UpdateAvailableDialog");
			prefab.SetActive(false);
			var dialog = prefab.AddComponent<UpdateAvailableDialog>();
			var description = new GameObject("Description").AddComponent<Text>();
			description.transform.SetParent(prefab.transform);
			Wire(dialog, "Description", description);
			// The manager's dialog list holds only this prefab, so the update dialog is made from
			// it.
			Wire(DialogManager.Instance, "_dialogs", new Dialog[] { dialog });
			GameManager game = GameManager.Instance;

			StoreLists("2.16.9");
			Assert.False(game.daStoreInfo.updateAvailable);
			// A listing that is not a version number opens nothing.
			StoreLists("Varies with device");
			Assert.False(game.daStoreInfo.updateAvailable);
			StoreLists("2.18.0");
			Frames(1);

			Assert.False(game.daStoreInfo.updateAvailable);
			UpdateAvailableDialog shown = DialogManager.Instance.GetComponentInChildren<UpdateAvailableDialog>();
			Assert.True(shown != null && shown.gameObject.activeSelf);
			// The description reads the current bundle version, an arrow, then the listed version.
			Assert.Equal(CurrentBundleVersion.version + " → 2.18.0", shown.GetComponentInChildren<Text>().text);
			Assert.Empty(StandInHost.Faults);
		}
	}
}
