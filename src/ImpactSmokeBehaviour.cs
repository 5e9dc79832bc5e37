/*
 * A pooled puff of smoke where a bullet hit. PlayImpactSmokeAnimation emits _particleCount smoke
 * particles from the puff's ParticleSystem and, after _duration seconds, deactivates the puff so
 * its pool can hand it out again.
 */
using System.Collections;
using UnityEngine;

public class ImpactSmokeBehaviour : MonoBehaviour
{
	[SerializeField] private int _particleCount = 12;
	[SerializeField] private float _duration = 0.6f;

	public void PlayImpactSmokeAnimation()
	{
		ParticleSystem smoke = GetComponentInChildren<ParticleSystem>();
		if (smoke != null)
		{
			smoke.Emit(_particleCount);
		}
		StopAllCoroutines();
		StartCoroutine(DeactivateAfterPlaying());
	}

	private IEnumerator DeactivateAfterPlaying()
	{
		yield return new WaitForSeconds(_duration);
		gameObject.SetActive(false);
	}
}
