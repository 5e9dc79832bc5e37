using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class ResourceTests : OfflineGameTest
	{
		/// <summary>
		/// Sets the server clock as a past network poll leaves it: the time and the device uptime it was read at.
		/// The game reads it once, so it counts as online from the next frame.
		/// </summary>
		internal static void ServerClock(DateTime now)
		{
			GameManager game = GameManager.Instance;
			game.PlayerData.networkDateTimeReference = now;
			game.PlayerData.processorTimeReference = Environment.TickCount & int.MaxValue;
			game.GetServerTime();
		}

		static void MoveClock(TimeSpan by)
		{
			ServerClock(GameManager.Instance.GetServerTime() + by);
		}

		static List<string> Observe(params string[] events)
		{
			var seen = new List<string>();
			foreach (string name in events)
				DDEventManager<DDSportsEventManager>.AddObserver(() => "ResourceTests" + name, e => seen.Add(e.EventName), name);
			return seen;
		}

		[Fact]
		public void EnergyRefillsFivePerFiveMinutesOfServerTimeAndATournamentWithTooLittleIsRefused()
		{
			Boot();
			GameManager game = GameManager.Instance;
			ServerClock(new DateTime(2026, 3, 1, 12, 0, 0));
			game.PlayerData.energy = 10;
			game.PlayerData.lastEnergyGiven = game.GetServerTime();
			Frames(10);
			Assert.True(game.isOnline);
			Assert.Equal(10, game.PlayerData.energy);

			MoveClock(TimeSpan.FromSeconds(610)); // two whole intervals
			Frames(10); // checked ten times a second
			Assert.Equal(20, game.PlayerData.energy);
			Assert.Matches("^(5:00|4:5\\d)$", ResourceManager.Instance.NextEnergyAddition); // counts down from 300 s again
			Frames(200); // the save tick

			Restart();
			game = GameManager.Instance;
			Assert.Equal(20, game.PlayerData.energy);
			List<string> seen = Observe(DDSportsResourceEvents.UsedEnergy.ToString(), DDSportsResourceEvents.NotEnoughEnergy.ToString());
			Assert.True(ResourceManager.Instance.TryToUseTournamentEnergy());
			Assert.Equal(5, game.PlayerData.energy);
			Assert.False(ResourceManager.Instance.TryToUseTournamentEnergy());
			Assert.Equal(5, game.PlayerData.energy);
			Frames(2);
			Assert.Equal(new[] { "UsedEnergy", "NotEnoughEnergy" }, seen);
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void TicketsAreGrantedOnePerEightHoursUpToThreeUnclaimedThenClaimedAndSpent()
		{
			Boot();
			GameManager game = GameManager.Instance;
			DateTime start = new DateTime(2026, 3, 1, 12, 0, 0);
			ServerClock(start);
			game.PlayerData.gamePhase = 40; // past the first-time flow: tickets need the server clock
			Frames(1);
			TicketManager.Instance.StartUp(); // the menu handler's Init starts it
			Frames(2);
			Assert.Equal(start.Date, game.PlayerData.lastTicketGiven.Date); // a first start grants nothing for the past
			Assert.Equal(0, game.PlayerData.UnclaimedTickets);

			// The menu bar's ticket counter.
			var counterObject = new GameObject("TicketCounter");
			counterObject.SetActive(false);
			TicketCountUpdater counter = counterObject.AddComponent<TicketCountUpdater>();
			Text label = Child<Text>(counterObject, "TicketText");
			Wire(counter, "TicketText", label);
			Wire(counter, "itemImage", new GameObject("TicketImage"));
			counterObject.SetActive(true);
			counter.StartCoroutine(counter.Init()); // the loader inits the scene's counters
			Frames(1);
			Assert.Equal("0/10", label.text);

			MoveClock(TimeSpan.FromHours(17));
			Frames(70); // checked once a second
			Assert.Equal(2, game.PlayerData.UnclaimedTickets);
			MoveClock(TimeSpan.FromHours(30));
			Frames(70);
			Assert.Equal(3, game.PlayerData.UnclaimedTickets); // at most three wait to be claimed

			Assert.True(TicketManager.Instance.ClaimTicket());
			Assert.True(TicketManager.Instance.ClaimTicket());
			Frames(2);
			Assert.Equal(1, game.PlayerData.UnclaimedTickets);
			Assert.Equal(2, game.PlayerData.tickets);

			// Seven more tickets reach the cap with the one unclaimed: nine hours on no ticket comes, and the
			// countdown stops at zero.
			game.PlayerData.tickets += 7;
			MoveClock(TimeSpan.FromHours(9));
			Frames(70);
			Assert.Equal(1, game.PlayerData.UnclaimedTickets);
			Assert.Equal("00:00:00", TicketManager.Instance.TimeUntilNextTicketAsString());
			Assert.True(TicketManager.Instance.UseTickets(7));
			Assert.True(TicketManager.Instance.UseTickets(2));
			Assert.False(TicketManager.Instance.UseTickets(1));
			Frames(200); // the save tick

			Restart();
			Assert.Equal(0, GameManager.Instance.PlayerData.tickets);
			Assert.Equal(1, GameManager.Instance.PlayerData.UnclaimedTickets);
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void AnEnergyBoosterStartsAfterARewardedAdHalvesTheWaitAndCostAndEndsAfterItsTime()
		{
			Boot();
			GameManager game = GameManager.Instance;
			// The boot scene's ad data: cooldown 30, 10 minutes, a tournament for 7 energy.
			DateTime start = new DateTime(2026, 3, 1, 12, 0, 0);
			ServerClock(start);
			game.PlayerData.energy = 10;
			game.PlayerData.lastEnergyGiven = start.AddSeconds(-200);
			List<string> seen = Observe(DDSportsAdEvents.BoosterActivated.ToString(), DDSportsAdEvents.BoosterEnded.ToString());

			// The energy booster's card, its ad button wired to OnClick.
			var card = new GameObject("EnergyBooster");
			card.SetActive(false);
			BoosterUI booster = card.AddComponent<BoosterUI>();
			Wire(booster, "_boosterType", Boosters.Energy);
			foreach (string part in new[] { "Offering", "Active", "ActivateEffects", "AdButton" })
				Wire(booster, part, new GameObject(part));
			Button watch = Child<Button>(card, "AdButton");
			watch.onClick.AddListener(booster.OnClick);
			card.SetActive(true);
			booster.Init(false);

			watch.onClick.Invoke();
			Frames(2);

			Assert.Equal(Boosters.Energy, BoosterManager.Instance.GetActiveBooster());
			Assert.Equal(start.AddSeconds(-100), game.PlayerData.lastEnergyGiven); // the wait so far is halved
			Assert.Equal(1, game.PlayerData.SportsStatistics.BoostersGained["Energy"]);
			Assert.True(ResourceManager.Instance.TryToUseTournamentEnergy());
			Assert.Equal(3, game.PlayerData.energy);

			MoveClock(TimeSpan.FromMinutes(11));
			Frames(3);
			Assert.Equal(Boosters.None, BoosterManager.Instance.GetActiveBooster());
			Assert.Equal(new[] { "BoosterActivated", "BoosterEnded" }, seen);
			Assert.Empty(StandInHost.Faults);
		}
	}
}
