/*
 * Checks that an idle scaling animation advances only through the update manager and stays frozen
 * once its object is deactivated.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EffectTests : GameTest
	{
		[Fact]
		public void IdleScalingPulsesThroughTheUpdateManagerWhileEnabled()
		{
			new GameObject("UpdateManager").AddComponent<UpdateManager>();
			var icon = new GameObject("Icon").AddComponent<IdleScalingAnimation>();

			Frames(30);

			// 30 frames of 1/60 s at speed 1.5, through the default curve from 0.8 to 1.8.
			float expected = AnimationCurve.EaseInOut(0, 0.8f, 1, 1.8f).Evaluate(Mathf.Abs(Mathf.Sin(0.75f)));
			Assert.Equal(expected, icon.transform.localScale.x, 3);

			icon.gameObject.SetActive(false);
			Vector3 stopped = icon.transform.localScale;
			Frames(10);
			Assert.Equal(stopped, icon.transform.localScale);
		}
	}
}
