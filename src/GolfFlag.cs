/*
 * The golf hole's flag pole. PlayPoleAnimation makes it wobble when a ball drops in: the pole
 * swings about its base with a swing that dies away over the animation's length, then stands
 * straight again. Playing it again while it wobbles starts the wobble over.
 */
using System.Collections;
using UnityEngine;

public class GolfFlag : MonoBehaviour
{
	[SerializeField] private float _duration = 1f;
	[SerializeField] private float _maxAngle = 15f;
	[SerializeField] private float _swingsPerSecond = 3f;

	private Coroutine _wobble;
	private float _restAngle;
	private bool _wobbling;

	public void PlayPoleAnimation()
	{
		if (_wobbling)
		{
			StopCoroutine(_wobble);
		}
		else
		{
			_restAngle = transform.localEulerAngles.z;
		}
		_wobble = StartCoroutine(Wobble());
	}

	private IEnumerator Wobble()
	{
		_wobbling = true;
		for (float t = 0f; t < _duration; t += Time.deltaTime)
		{
			float amplitude = _maxAngle * (1f - t / _duration);
			float angle = amplitude * Mathf.Sin(t * _swingsPerSecond * 2f * Mathf.PI);
			transform.localEulerAngles = new Vector3(0f, 0f, _restAngle + angle);
			yield return null;
		}
		transform.localEulerAngles = new Vector3(0f, 0f, _restAngle);
		_wobbling = false;
	}
}
