/*
 * Registers two observers for one event type and removes one of them, then posts two events to
 * check delivery by type and by removal.
 */
using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
	public class EventHubTests : GameTest
	{
		class Observer : IDDEventObserver
		{
			public readonly List<object> Seen = new List<object>();
			public void EventHappened(DDEvent e) { Seen.Add(e.EventObject); }
			public string ObserverId() { return "test"; }
		}

		[Fact]
		public void AnEventReachesItsObserversAndNotOneThatWasRemoved()
		{
			var stays = new Observer();
			var leaves = new Observer();
			DDSportsEventManager.AddObserver(stays, DDSportsEvents.Car_Gained);
			DDSportsEventManager.AddObserver(leaves, DDSportsEvents.Car_Gained);
			DDSportsEventManager.RemoveObserver(leaves, DDSportsEvents.Car_Gained);

			DDSportsEventManager.AddSportsEvent(DDSportsEvents.Car_Gained, 7);
			// No observer was added for Level_Gained, so the remaining observer sees only the
			// payload 7.
			DDSportsEventManager.AddSportsEvent(DDSportsEvents.Level_Gained, 8);

			Assert.Equal(new object[] { 7 }, stays.Seen);
			Assert.Empty(leaves.Seen);
		}
	}
}
