/*
 * Checks that a themed button shows its Halloween sprite while the game clock is inside the
 * event's dates, and goes back to its normal sprite after a frame once the clock moves past the
 * end.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class ThemeTests : OfflineGameTest
	{
		[Fact]
		public void TheHalloweenButtonIsThemedInsideTheEventDatesOnly()
		{
			Boot();
			GameManager game = GameManager.Instance;
			var koth = new GameObject("KothButton");
			Image image = koth.AddComponent<Image>();
			Sprite normal = Resources.Load<Sprite>("Menu/KothButton");
			image.sprite = normal;
			Button button = koth.AddComponent<Button>();
			ThemedButton themed = koth.AddComponent<ThemedButton>();
			Wire(themed, "Button", button);
			Sprite halloween = Resources.Load<Sprite>("Menu/KothButtonHalloween");
			Wire(themed, "ThemedButtonUp", halloween);

			// The main menu's wiring of its King of the Hill button, on the debug clock's date.
			game.currentTime = new DateTime(2025, 10, 25);
			themed.ThemeDateDelegates(() => EventDates.HalloweenStartsOn(), () => EventDates.HalloweenEndsOn());
			// Init runs after the clock is set, so its first check already sees the in-event date.
			themed.Init();
			Assert.Same(halloween, button.image.sprite);

			game.currentTime = new DateTime(2025, 11, 3);
			// One frame lets the button check the dates again against the moved clock.
			Frames(1);
			Assert.Same(normal, button.image.sprite);
			Assert.Empty(StandInHost.Faults);
		}
	}
}
