/*
 * Makes flying-item effects for the counters. CreateParticleAttraction sends count particles from
 * a point to a UI target (the ticket icon): it builds a ParticleAttraction under the target, bursts
 * the particles at the start point, calls onParticleArrived once for each particle that reaches the
 * target, and removes the effect when the last one has arrived.
 */
using System;
using UnityEngine;

public static class ParticleGenerator
{
	public static void CreateParticleAttraction(Transform target, Vector3 from, int count, Action onParticleArrived)
	{
		if (target == null || count <= 0)
		{
			return;
		}

		GameObject effect = new GameObject("ParticleAttraction");
		effect.transform.SetParent(target, true);
		ParticleAttraction attraction = effect.AddComponent<ParticleAttraction>();
		attraction.target = target;

		int arrived = 0;
		attraction.targetReachedDelegate = () =>
		{
			// Only the first count arrivals are passed on; the effect goes once all have come.
			if (arrived >= count)
			{
				return;
			}
			arrived++;
			if (onParticleArrived != null)
			{
				onParticleArrived();
			}
			if (arrived >= count)
			{
				UnityEngine.Object.Destroy(effect);
			}
		};

		attraction.UpdatePosition(from);
		effect.GetComponent<ParticleSystem>().Emit(count);
	}
}
