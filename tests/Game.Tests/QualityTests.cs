using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class QualityTests : OfflineGameTest
	{
		[Fact]
		public void ADeviceRunningAtSixtyFramesASecondKeepsTheHigherQuality()
		{
			Boot();
			QualitySettingsManager quality = QualitySettingsManager.Instance;

			// As the main menu does 2 s after each entry: the first call starts the measurement (5 s), the
			// next one acts on its result.
			quality.DetermineDevicePower();
			Frames(320);
			quality.DetermineDevicePower();

			Assert.Equal(1, quality.GetQualityLevel());
			Assert.Equal(-1, PlayerPrefs.GetInt("EveryplayEnabled"));
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void ADeviceRunningAtTwentyFramesASecondIsJudgedLowPowered()
		{
			Boot();
			StandInHost.FrameTime = 1f / 20f;
			QualitySettingsManager quality = QualitySettingsManager.Instance;

			quality.DetermineDevicePower();
			Frames(110);
			quality.DetermineDevicePower();

			Assert.Equal(0, quality.GetQualityLevel());
			Assert.Equal(0, PlayerPrefs.GetInt("EveryplayEnabled", -1));
			Assert.DoesNotContain(StandInHost.Faults, f => f.StackTrace.Contains(nameof(QualitySettingsManager)));
		}
	}
}
