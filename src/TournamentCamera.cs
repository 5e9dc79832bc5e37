/*
 * Camera that looks at the tournament bracket. AnimateTournamentCameraIN moves it from its
 * off-screen position to the bracket and switches it on; AnimateTournamentCameraOUT moves it back
 * and switches it off at the end. Both ease along _easing over _duration seconds.
 */
using System.Collections;
using UnityEngine;

public class TournamentCamera : MonoBehaviour
{
	[SerializeField] private Camera _camera;
	[SerializeField] private Vector3 _inPosition = new Vector3(0f, 0f, -10f);
	[SerializeField] private Vector3 _outPosition = new Vector3(0f, -30f, -10f);
	[SerializeField] private float _duration = 0.5f;
	[SerializeField] private AnimationCurve _easing = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

	private Coroutine _moveRoutine;

	public void AnimateTournamentCameraIN()
	{
		SetCameraEnabled(true);
		StartMove(_outPosition, _inPosition, false);
	}

	public void AnimateTournamentCameraOUT()
	{
		StartMove(transform.localPosition, _outPosition, true);
	}

	private void StartMove(Vector3 from, Vector3 to, bool disableAtEnd)
	{
		if (_moveRoutine != null)
		{
			StopCoroutine(_moveRoutine);
		}
		_moveRoutine = StartCoroutine(MoveRoutine(from, to, disableAtEnd));
	}

	private IEnumerator MoveRoutine(Vector3 from, Vector3 to, bool disableAtEnd)
	{
		float t = 0f;
		transform.localPosition = from;
		while (t < _duration)
		{
			t += Time.deltaTime;
			float k = _easing.Evaluate(Mathf.Clamp01(t / _duration));
			transform.localPosition = from + (to - from) * k;
			yield return null;
		}
		transform.localPosition = to;

		if (disableAtEnd)
		{
			SetCameraEnabled(false);
		}
		_moveRoutine = null;
	}

	private void SetCameraEnabled(bool value)
	{
		Camera cam = _camera != null ? _camera : GetComponent<Camera>();
		if (cam != null)
		{
			cam.enabled = value;
		}
	}
}
