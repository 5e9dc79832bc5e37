/*
 * Runs the main menu's card screen through the first-time ticket flow and a card click, on a menu
 * canvas built by hand. The test boots, puts player data at the card-wheel phase, wires the
 * screen's serialized fields by reflection through Wire, and starts the handler's Init coroutine.
 * It then steps frames and checks the card order, the ticket count, the back button, the
 * progression screen and the page-like reward. ShowAnimationEnds stands in for the animation event
 * that a Show clip raises. Tickets counts the ticket objects under the button.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Xunit;

namespace Game.Tests
{
	public class MainMenuCardsTests : OfflineGameTest
	{
		/// <summary>
		/// A carousel item as a child of the carousel, named after its sport, with private sType
		/// and eType set as a scene would wire them.
		/// </summary>
		static CardCarouselItem Card(CardCarousel carousel, SportsType sport, SpecialEventType eventType)
		{
			CardCarouselItem card = Child<CardCarouselItem>(carousel.gameObject, sport.ToString());
			Wire(card, "sType", sport);
			Wire(card, "eType", eventType);
			return card;
		}

		/// <summary>The screen's Show animation ends: its animation event reports the transition finished.</summary>
		static void ShowAnimationEnds(MenuScreenBase screen)
		{
			// The lookup is on MenuScreenBase, not on the screen's own type, so the private method
			// is found for subclasses such as MainMenu2; a null argument array fits a
			// parameterless method.
			typeof(MenuScreenBase).GetMethod("InTransitionFinished", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(screen, null);
		}

		static int Tickets(Transform button)
		{
			int count = 0;
			// Only direct children are visited, and any whose name begins with "Ticket" counts.
			foreach (Transform child in button) if (child.name.StartsWith("Ticket")) count++;
			return count;
		}

		[Fact]
		public void TheCardWheelGivesThreeTicketsInTheFirstTimeFlowAndACardOpensItsSportsProgression()
		{
			Boot();
			GameManager game = GameManager.Instance;
			// The card-wheel phase with no tickets makes entering the screen the step that grants
			// them; Golf's time of 1 against Football's 2 is what the order check below relies on.
			game.PlayerData.gamePhase = (int)FTFPhase.CardWheelUnlocked;
			game.PlayerData.UnclaimedTickets = 0;
			game.PlayerData.tickets = 0;
			game.PlayerData.FirstTimeFlowTimes = new SerializableDictionary<string, int> { { "Football", 2 }, { "Golf", 1 } };

			// The menu canvas: its handler, the card screen and the progression screen.
			MenuHandler handler = ClassicMenuTests.MainMenuCanvas();
			GameObject canvas = handler.gameObject;
			// Both screens start inactive under the canvas; the handler reaches them through
			// mainMenuObj and NewProgressionMenu.
			MainMenu2 menu = Screen<MainMenu2>("MainMenu2", canvas.transform);
			MenuScreenBase progression = Screen<MenuScreenBase>("NewProgressionMenu", canvas.transform);
			handler.mainMenuObj = menu.gameObject;
			handler.NewProgressionMenu = progression.gameObject;

			var container = new GameObject("CardCarouselContainer");
			container.transform.SetParent(menu.transform);
			CardCarousel carousel = Child<CardCarousel>(container, "CardCarousel");
			CardCarouselItem football = Card(carousel, SportsType.Football, SpecialEventType.Missions);
			CardCarouselItem golf = Card(carousel, SportsType.Golf, SpecialEventType.Missions);
			var ticketsButtonObject = new GameObject("DailyTickets");
			ticketsButtonObject.transform.SetParent(menu.transform);
			Button ticketsButton = ticketsButtonObject.AddComponent<Button>();
			DailyTicketScript tickets = ticketsButtonObject.AddComponent<DailyTicketScript>();
			// Kept inactive, so the prefab itself is never a live object in the scene.
			var ticketPrefab = new GameObject("Ticket");
			ticketPrefab.SetActive(false);
			Wire(tickets, "_ticketPrefab", ticketPrefab);
			Button back = Child<Button>(menu.gameObject, "Back");
			var bobble = new GameObject("Bobblehead");
			bobble.SetActive(false);
			Wire(menu, "CardCarousel", carousel);
			Wire(menu, "CardCarouselContainer", container);
			Wire(menu, "DailyTicketsButton", ticketsButton);
			Wire(menu, "backButton", back);
			Wire(menu, "BobbleheadUI", bobble.AddComponent<NewBobbleheadUIScript>());
			Wire(menu, "FadeScreen", new GameObject("Fade"));
			// A linear curve from 0 to 1 with flat tangents, used for the buttons' show-up
			// animation.
			Wire(menu, "ButtonShowUpAnimation", new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(1, 1, 0, 0)));
			canvas.SetActive(true);
			// Init is a coroutine, so it only runs once frames are stepped.
			handler.StartCoroutine(handler.Init());
			Frames(2);

			// The cards are ordered by the first-time-flow times: golf first.
			Assert.Same(golf.transform, carousel.transform.GetChild(0));
			Assert.Same(football.transform, carousel.transform.GetChild(1));
			Assert.Equal("Golf", game.PlayerData.CarouselTarget);
			// Until the show transition has finished, the ticket button stays non-interactable.
			Assert.False(ticketsButton.interactable);

			// Entering at the card wheel phase: the ticket button shows up with three tickets to claim.
			ShowAnimationEnds(menu);
			Frames(60);
			Assert.True(ticketsButton.interactable);
			Assert.True(carousel.touchEnabled);
			Assert.Equal((int)FTFPhase.WatchVideoForTickets, game.PlayerData.gamePhase);
			Assert.Equal(3, game.PlayerData.UnclaimedTickets);
			Assert.Equal(3, Tickets(ticketsButtonObject.transform));
			Assert.False(back.interactable);

			// Claiming them unlocks the back button.
			for (int i = 0; i < 3; i++) ticketsButton.onClick.Invoke();
			Frames(2);
			Assert.Equal(3, game.PlayerData.tickets);
			Assert.Equal(0, game.PlayerData.UnclaimedTickets);
			Assert.Equal(0, Tickets(ticketsButtonObject.transform));
			Assert.True(back.interactable);

			// A card click opens that sport's progression screen.
			menu.OnClickCard(golf);
			Assert.Equal(SportsType.Golf, game.lastActiveSports);
			Assert.Equal(SpecialEventType.Missions, game.lastActiveEvent);
			Assert.True(progression.gameObject.activeSelf);
			ShowAnimationEnds(progression);
			Assert.Same(progression.gameObject, handler.GetCurrentMenu());

			// The page like: the page opens each time, its coin reward comes once.
			game.PlayerData.fbLikeRewardReclaimed = false;
			int coins = game.PlayerData.coins;
			int urls = Application.OpenedURLs.Count;
			menu.FacebookLikeClicked();
			menu.FacebookLikeClicked();
			Assert.Equal(urls + 2, Application.OpenedURLs.Count);
			// GetRange(urls, 2) looks only at the URLs these two clicks opened.
			Assert.All(Application.OpenedURLs.GetRange(urls, 2), url => Assert.Contains("facebook.com", url));
			Assert.Equal(coins + GlobalConstants.FBLikeRewardAmount, game.PlayerData.coins);
			Assert.True(game.PlayerData.fbLikeRewardReclaimed);
			Assert.Empty(StandInHost.Faults);
		}
	}
}
