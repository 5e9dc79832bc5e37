/*
 * A button that emerges when needed, like the buy button under a locked item: Show activates it
 * and grows it from nothing to its own size, Hide shrinks it away and then deactivates it.
 */
using UnityEngine;

public class EmergeButtonScript : MonoBehaviour
{
	[SerializeField]
	private float _duration = 0.2f;

	private Vector3 _fullScale = Vector3.one;
	private bool _scaleKnown;
	private float _shown;
	private float _target;

	public void Show()
	{
		RememberScale();
		_target = 1f;
		if (!gameObject.activeSelf)
		{
			_shown = 0f;
			gameObject.SetActive(true);
		}
		Apply();
	}

	public void Hide()
	{
		RememberScale();
		_target = 0f;
		// An inactive or already shrunk button has nothing to animate.
		if (!gameObject.activeInHierarchy || _shown <= 0f)
		{
			_shown = 0f;
			Apply();
			gameObject.SetActive(false);
		}
	}

	private void Update()
	{
		if (_shown == _target)
		{
			return;
		}

		float step = _duration > 0f ? Time.unscaledDeltaTime / _duration : 1f;
		_shown = StepTowards(_shown, _target, step);
		Apply();

		if (_shown <= 0f && _target <= 0f)
		{
			gameObject.SetActive(false);
		}
	}

	private void RememberScale()
	{
		if (!_scaleKnown)
		{
			_fullScale = transform.localScale;
			_shown = gameObject.activeInHierarchy ? 1f : 0f;
			_target = _shown;
			_scaleKnown = true;
		}
	}

	private void Apply()
	{
		transform.localScale = _fullScale * _shown;
	}

	/// <summary>
	/// value moved towards target by at most maxStep, landing exactly on it.
	/// </summary>
	private static float StepTowards(float value, float target, float maxStep)
	{
		float delta = target - value;
		return Mathf.Abs(delta) <= maxStep ? target : value + Mathf.Sign(delta) * maxStep;
	}
}
