using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class AudioTests : OfflineGameTest
	{
		/// <summary>The settings menu's music toggle, as the menu holds it: a button with its image and label.</summary>
		static Button MusicToggle()
		{
			var toggle = new GameObject("MusicToggle");
			toggle.SetActive(false);
			toggle.AddComponent<Image>();
			Button button = toggle.AddComponent<Button>();
			new GameObject("Label").AddComponent<Text>().transform.SetParent(toggle.transform);
			toggle.AddComponent<SettingsToggleButton>(); // its type is Music, the first one
			toggle.SetActive(true);
			Frames(1);
			return button;
		}

		static float MusicVolume()
		{
			Assert.True(AudioManager.Instance.audioMixer.GetFloat("ambientVol", out float volume));
			return volume;
		}

		[Fact]
		public void TheMusicToggleMutesTheMixerAndTheChoiceHoldsInTheNextRun()
		{
			Boot();
			Assert.Equal(0f, MusicVolume());

			MusicToggle().onClick.Invoke();
			Assert.Equal(-80f, MusicVolume());

			Restart();
			Assert.Equal(-80f, MusicVolume());

			MusicToggle().onClick.Invoke();
			Assert.Equal(0f, MusicVolume());
			Assert.Empty(StandInHost.Faults);
		}
	}
}
