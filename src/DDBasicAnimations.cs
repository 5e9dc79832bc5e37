/*
 * Small code animations for UI and scene objects. SimpleTransformScaling scales a transform over
 * duration seconds: at each moment its scale is its own scale times curve(t / duration), t / duration
 * running from 0 to 1 (without a curve, from 0 up to 1 in a straight line, so the object grows in).
 * Starting a new scaling on a transform that is still scaling cancels the old one (its listener
 * hears AnimationCancelled) and starts from the transform's own scale again; at the end the
 * listener hears AnimationFinished. An inactive object cannot run the animation: it is put at its
 * end scale at once and the listener told it finished.
 */
using System.Collections;
using UnityEngine;

public static class DDBasicAnimations
{
	public static void SimpleTransformScaling(Transform target, float duration, AnimationCurve curve, DDAnimator.DDAnimationEvent onEvent = null)
	{
		if (target == null)
		{
			return;
		}

		ScalingRunner runner = target.GetComponent<ScalingRunner>();
		if (runner == null)
		{
			runner = target.gameObject.AddComponent<ScalingRunner>();
			runner.baseScale = target.localScale;
		}
		runner.Play(duration, curve, onEvent);
	}

	/// <summary>
	/// Runs the scaling on the animated object and remembers the object's own scale between runs.
	/// </summary>
	private class ScalingRunner : MonoBehaviour
	{
		public Vector3 baseScale = Vector3.one;

		private Coroutine _running;
		private DDAnimator.DDAnimationEvent _listener;

		public void Play(float duration, AnimationCurve curve, DDAnimator.DDAnimationEvent onEvent)
		{
			if (_running != null)
			{
				StopCoroutine(_running);
				_running = null;
				DDAnimator.DDAnimationEvent cancelled = _listener;
				_listener = null;
				if (cancelled != null)
				{
					cancelled(DDAnimator.AnimationEventType.AnimationCancelled);
				}
			}

			_listener = onEvent;
			if (!gameObject.activeInHierarchy || duration <= 0f)
			{
				transform.localScale = baseScale * Evaluate(curve, 1f);
				Finish();
				return;
			}
			_running = StartCoroutine(Scale(duration, curve));
		}

		private IEnumerator Scale(float duration, AnimationCurve curve)
		{
			for (float t = 0f; t < duration; t += Time.deltaTime)
			{
				transform.localScale = baseScale * Evaluate(curve, t / duration);
				yield return null;
			}
			transform.localScale = baseScale * Evaluate(curve, 1f);
			_running = null;
			Finish();
		}

		private void Finish()
		{
			DDAnimator.DDAnimationEvent finished = _listener;
			_listener = null;
			if (finished != null)
			{
				finished(DDAnimator.AnimationEventType.AnimationFinished);
			}
		}

		private static float Evaluate(AnimationCurve curve, float progress)
		{
			return curve != null ? curve.Evaluate(progress) : progress;
		}
	}
}
