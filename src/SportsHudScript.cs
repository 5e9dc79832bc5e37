/*
 * The match HUD: the timer, the score line (a distance, say), the count of collected items and
 * the pause text. UpdateTime shows seconds as m:ss; with usePulse set the timer gives a pulse each
 * second of the last ten. Hide takes the timer away for matches without one.
 */
using UnityEngine;
using UnityEngine.UI;

public class SportsHudScript : MonoBehaviour
{
	private const int PulseSeconds = 10;

	public bool usePulse;

	[SerializeField]
	private Text _timeText;

	[SerializeField]
	private Text _scoreText;

	[SerializeField]
	private GameObject _collection;

	[SerializeField]
	private Text _collectionText;

	[SerializeField]
	private GameObject _pauseText;

	[SerializeField]
	private AnimationCurve _pulseCurve;

	private int _shownSeconds = -1;

	/// <summary>
	/// isUpDown marks a countdown: the seconds are then rounded up, so the timer shows 0:00
	/// only when the time is over; elapsed time is rounded down.
	/// </summary>
	public void UpdateTime(float seconds, bool isUpDown = false)
	{
		if (_timeText == null)
		{
			return;
		}

		if (seconds < 0f)
		{
			seconds = 0f;
		}
		int wholeSeconds = (int)(isUpDown ? Mathf.Ceil(seconds) : Mathf.Floor(seconds));
		if (wholeSeconds == _shownSeconds)
		{
			return;
		}

		_shownSeconds = wholeSeconds;
		_timeText.text = (wholeSeconds / 60).ToString() + ":" + (wholeSeconds % 60).ToString("00");

		if (usePulse && wholeSeconds <= PulseSeconds)
		{
			DDBasicAnimations.SimpleTransformScaling(_timeText.transform, 0.5f, _pulseCurve);
		}
	}

	public void UpdateScore(string score)
	{
		if (_scoreText != null)
		{
			_scoreText.text = score;
		}
	}

	/// <summary>
	/// Shows "collected/target", or only the collected count when there is no target.
	/// </summary>
	public void SetCollectionAmount(int collected, int target = -1)
	{
		if (_collection != null)
		{
			_collection.SetActive(true);
		}
		if (_collectionText != null)
		{
			_collectionText.text = target > 0 ? collected.ToString() + "/" + target.ToString() : collected.ToString();
		}
	}

	public void HideCollection()
	{
		if (_collection != null)
		{
			_collection.SetActive(false);
		}
	}

	public void Hide()
	{
		if (_timeText != null)
		{
			_timeText.gameObject.SetActive(false);
		}
	}

	public void ShowPauseText()
	{
		if (_pauseText != null)
		{
			_pauseText.SetActive(true);
		}
	}

	public void HidePauseText()
	{
		if (_pauseText != null)
		{
			_pauseText.SetActive(false);
		}
	}
}
