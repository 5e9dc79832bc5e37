/*
 * Checks the game-modes hub at the end of the first-time flow. Entering it moves the phase from 31
 * to 32, raises the starter-pack offer once, requests a save and makes all three mode buttons
 * interactable. The hub is built inactive with its components, its buttons are wired by
 * reflection, and then it is activated. An observer on the sports event manager collects each
 * offer event's object so the test can count the offers. SaveRequested reads GameManager's private
 * saveGameCalled flag.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class MainMenuTests : OfflineGameTest
	{
		static bool SaveRequested()
		{
			return (bool)typeof(GameManager).GetField("saveGameCalled", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameManager.Instance);
		}

		/// <summary>
		/// A UI button with its own RectTransform, parented under the given transform.
		/// </summary>
		static Button NewButton(string name, Transform parent)
		{
			var go = new GameObject(name);
			go.AddComponent<RectTransform>();
			go.transform.SetParent(parent);
			return go.AddComponent<Button>();
		}

		[Fact]
		public void TheGameModesHubOpensEveryModeAtTheEndOfTheFirstTimeFlowAndOffersTheStarterPackOnce()
		{
			DialogManager dialogs = OfferTests.StarterPackDialogManager();
			Boot();
			GameManager game = GameManager.Instance;
			game.PlayerData.gamePhase = 31;
			game.PlayerData.FirstTimeFlowDone = true;
			game.PlayerData.starterPackSpecialOfferShown = false;
			var offers = new List<object>();
			// Each Show_Special_Offer_Dialog event adds its EventObject to offers, so both the SKU
			// and the number of offers can be asserted.
			DDEventManager<DDSportsEventManager>.AddObserver(() => "test", e => offers.Add(e.EventObject), DDSportsEvents.Show_Special_Offer_Dialog.ToString());

			// The hub as its menu canvas holds it: the three mode buttons, the bobblehead panel and the fade screen.
			var canvas = new GameObject("Canvas");
			var hubObject = new GameObject("GameModesMenu");
			hubObject.SetActive(false);
			hubObject.transform.SetParent(canvas.transform);
			hubObject.AddComponent<RectTransform>();
			hubObject.AddComponent<Animator>();
			hubObject.AddComponent<CanvasGroup>();
			GameModesMenu hub = hubObject.AddComponent<GameModesMenu>();
			Button missions = NewButton("Missions", hubObject.transform);
			Button vs = NewButton("VS", hubObject.transform);
			Button superSoccer = NewButton("SuperSoccer", hubObject.transform);
			Wire(hub, "MissionsButton", missions);
			Wire(hub, "VSButton", vs);
			Wire(hub, "SuperSoccer", superSoccer);
			var bobble = new GameObject("Bobblehead");
			bobble.SetActive(false);
			Wire(hub, "BobbleheadUI", bobble.AddComponent<NewBobbleheadUIScript>());
			Wire(hub, "FadeScreen", new GameObject("Fade"));
			Wire(hub, "ButtonShowUpAnimation", new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(1, 1, 0, 0)));
			hubObject.SetActive(true);
			// VS and Super Soccer start locked, so the later checks show that DidEnterMenu
			// unlocked them.
			vs.interactable = false;
			superSoccer.interactable = false;

			hub.DidEnterMenu();
			Frames(2);

			Assert.Equal(32, game.PlayerData.gamePhase);
			Assert.True(game.PlayerData.starterPackSpecialOfferShown);
			Assert.True(SaveRequested());
			Assert.Equal(new object[] { SKUEnum.sku_starter_pack3 }, offers);
			Assert.True(dialogs.GetComponentInChildren<StarterPackSpecialOfferDialog>().gameObject.activeSelf);
			Assert.True(vs.interactable);
			Assert.True(superSoccer.interactable);
			Assert.True(missions.interactable);

			// Entering again: the offer is not raised a second time.
			hub.DidEnterMenu();
			Frames(2);
			Assert.Single(offers);
			Assert.Equal(32, game.PlayerData.gamePhase);
			Assert.Empty(StandInHost.Faults);
		}
	}
}
