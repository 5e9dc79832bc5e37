/*
 * Draws the eye to a button: Pulse scales it up and back down once.
 */
using System.Collections;
using UnityEngine;

public class PulseButton : MonoBehaviour
{
	[SerializeField] private float _scale = 1.2f;
	[SerializeField] private float _duration = 0.3f;

	public void Pulse()
	{
		StopAllCoroutines();
		StartCoroutine(PulseRoutine());
	}

	private IEnumerator PulseRoutine()
	{
		Vector3 start = transform.localScale;
		for (float t = 0f; t < _duration; t += Time.unscaledDeltaTime)
		{
			float k = Mathf.Sin(t / _duration * Mathf.PI);
			transform.localScale = start * (1f + (_scale - 1f) * k);
			yield return null;
		}
		transform.localScale = start;
	}
}
