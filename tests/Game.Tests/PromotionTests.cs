/*
 * Tests the bobblehead message panel and the promotion picker against the booted offline game.
 * Message builds a one-button message asset whose button parameter is a URL, and BobbleheadPanel
 * builds the panel's object tree in code. The tests then find the panel's parts by the paths
 * Title, TextOffset/Description and Buttons/OK. Every test calls Boot before it touches
 * GameManager.Instance, and it sets the player's phase before it asks for a message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Xunit;

namespace Game.Tests
{
	public class PromotionTests : OfflineGameTest
	{
		/// <summary>
		/// showNTimes stays 0 unless given; the third test passes 1 only for message 11.
		/// </summary>
		static BobbleheadMessage Message(int id, string url, int showNTimes = 0)
		{
			BobbleheadMessage message = ScriptableObject.CreateInstance<BobbleheadMessage>();
			Wire(message, "messageType", NewBobbleheadManager.BobbleheadMessageType.TitleDescriptionWith1Button);
			Wire(message, "id", id);
			Wire(message, "title", "notice");
			Wire(message, "description", "new_season_started");
			Wire(message, "parameterType", BobbleheadParameterType.url);
			Wire(message, "parameterData1", url);
			Wire(message, "showNTimes", showNTimes);
			return message;
		}

		/// <summary>The bobblehead panel as the menu holds it: one message template with its title, text and button.</summary>
		static NewBobbleheadUIScript BobbleheadPanel(out GameObject template)
		{
			var panel = new GameObject("Bobblehead");
			panel.SetActive(false);
			NewBobbleheadUIScript ui = panel.AddComponent<NewBobbleheadUIScript>();
			var container = new GameObject("MessageContainer");
			container.transform.SetParent(panel.transform);
			template = new GameObject("GenericMessage");
			// The template starts hidden; the tests read its activeInHierarchy to tell whether
			// ShowMessage displayed it.
			template.SetActive(false);
			template.transform.SetParent(container.transform);
			Child<Text>(template, "Title");
			var offset = new GameObject("TextOffset");
			offset.transform.SetParent(template.transform);
			Child<Text>(offset, "Description");
			var buttons = new GameObject("Buttons");
			buttons.transform.SetParent(template.transform);
			Child<Button>(buttons, "OK");
			// The template's type is the same type that Message gives every message.
			Wire(ui, "MessageTemplates", new List<BobbleheadMessageUI> { new BobbleheadMessageUI { MessageObject = template, MessageType = NewBobbleheadManager.BobbleheadMessageType.TitleDescriptionWith1Button } });
			Wire(ui, "MessageContainer", container);
			// Goes from 0 at time 0 to 1 at time 1 with flat tangents at both keys, and both the
			// show and the hide animations use it.
			var curve = new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(1, 1, 0, 0));
			Wire(ui, "ShowCurve", curve);
			Wire(ui, "HideCurve", curve);
			panel.SetActive(true);
			return ui;
		}

		[Fact]
		public void TheBobbleheadPanelShowsTheBootScenesMessage()
		{
			Boot();
			GameManager.Instance.PlayerData.gamePhase = 40;
			GameManager.Instance.PlayerData.FirstTimeFlowDone = true;
			NewBobbleheadUIScript ui = BobbleheadPanel(out GameObject template);

			Assert.True(ui.ShowMessage());
			Frames(80); // the panel slides out, then in
			Assert.True(template.activeInHierarchy);
			Assert.NotEqual(string.Empty, template.transform.Find("TextOffset/Description").GetComponent<Text>().text);
			template.transform.Find("Buttons/OK").GetComponent<Button>().onClick.Invoke();
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void ANewPlayerWhoseMessagesAreAllCrossPromotionsGetsNone()
		{
			Boot();
			BobbleheadMessage promotion = Message(21, "https://example.com/21");
			// This makes the only message in the list a cross-promotion, and this player's phase
			// is left as Boot sets it.
			Wire(promotion, "parameterType", BobbleheadParameterType.DACrosspromo);
			Wire(NewBobbleheadManager.Instance, "Messages", new List<BobbleheadMessage> { promotion });

			// The search runs on a worker task so that a search which never returned would fail
			// the Wait after 5000 ms instead of hanging the test thread.
			var search = System.Threading.Tasks.Task.Run(() => NewBobbleheadManager.Instance.GetBobbleMessage());
			Assert.True(search.Wait(5000)); // the search ends
			Assert.Null(search.Result);
		}

		[Fact]
		public void TheBobbleheadShowsTwoMessagesQuicklyThenOneInFiveMinutesAClickOpensItsLinkAndAPromotionSeenIsRecorded()
		{
			Boot();
			GameManager game = GameManager.Instance;
			ResourceTests.ServerClock(new DateTime(2026, 3, 1, 12, 0, 0));
			game.PlayerData.gamePhase = 40;
			game.PlayerData.FirstTimeFlowDone = true;
			// The manager's message assets; the first may show once only.
			Wire(NewBobbleheadManager.Instance, "Messages", new List<BobbleheadMessage> { Message(11, "https://example.com/11", showNTimes: 1), Message(12, "https://example.com/12"), Message(13, "https://example.com/13") });
			// Emptied, so that only the three Messages entries can be picked.
			Wire(NewBobbleheadManager.Instance, "FirstTimeFlowMessages", new List<BobbleheadMessage>());
			NewBobbleheadUIScript ui = BobbleheadPanel(out GameObject template);

			Assert.True(ui.ShowMessage());
			Frames(80); // the panel slides out, then in
			Assert.True(template.activeInHierarchy);
			Assert.Equal(LocalizationManager.Instance.GetString("notice"), template.transform.Find("Title").GetComponent<Text>().text);
			template.transform.Find("Buttons/OK").GetComponent<Button>().onClick.Invoke();
			// Message 11 is the first in the list, so the OK click opens its URL and counts one
			// showing.
			Assert.Contains("https://example.com/11", Application.OpenedURLs);
			Assert.Equal(1, game.PlayerData.ShownBobbleheadMessages[11]);
			Frames(80);

			Assert.True(ui.ShowMessage()); // a second one at once
			Frames(80);
			Assert.False(ui.ShowMessage()); // then none within five minutes
			// The first show was index 0 and the second was index 1 (message 12); the refused
			// third call leaves the index unchanged.
			Assert.Equal(1, game.PlayerData.CurrentBobbleheadIndex);

			// Six minutes is past the five-minute gap, so message 13 at index 2 shows.
			ResourceTests.ServerClock(game.GetServerTime().AddMinutes(6));
			Assert.True(ui.ShowMessage());
			Frames(80);
			Assert.Equal(2, game.PlayerData.CurrentBobbleheadIndex);

			// Wrapping round, the first message has had its one showing.
			ResourceTests.ServerClock(game.GetServerTime().AddMinutes(6));
			// Wrapping back to index 0 finds message 11 already shown its one time, so the search
			// moves on to 12.
			Assert.Equal(12, NewBobbleheadManager.Instance.GetBobbleMessage().Id);

			// The promotion due at phase 6 is picked and its showing recorded.
			game.PlayerData.gamePhase = 6;
			var promotions = new PromotionManager();

			// SetupNextPromotionItem must run before the availability check and the Get.
			promotions.SetupNextPromotionItem();
			Assert.True(promotions.IsNextPromotionItemAvailable());
			// Getting the item records the showing: a count of 1, times 1 and lastIndex 0 for item
			// 98.
			PromotionItem item = promotions.GetNextPromotionItem();

			Assert.Equal(98, item.id);
			Assert.Equal(1, game.PlayerData.seenPromotionItemsCount);
			Assert.Equal(1, game.PlayerData.seenPromotionItems[98].times);
			Assert.Equal(0, game.PlayerData.seenPromotionItems[98].lastIndex);
			promotions.ConsumeNextPromotionItem();
			// Consuming the item clears it, so nothing is available until the next Setup.
			Assert.False(promotions.IsNextPromotionItemAvailable());
			Assert.Empty(StandInHost.Faults);

			// Only the bobblehead count is checked after the reload, because the test runs no
			// frames toward the save tick that the promotion waits for.
			Restart(); // the click saved at once; the promotion asks for the next save tick
			Assert.Equal(1, GameManager.Instance.PlayerData.ShownBobbleheadMessages[11]);
		}
	}
}
