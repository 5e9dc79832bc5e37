/*
 * Flip-book animation of a SpriteRenderer: shows its frames one after another at _framesPerSecond
 * while enabled, looping when _loop is set and otherwise holding the last frame. Pause holds the
 * current frame until PlayOnce, which plays the frames once from the first and holds the last.
 */
using UnityEngine;

public class SimpleFrameAnimation : MonoBehaviour
{
	[SerializeField] private Sprite[] _frames = new Sprite[0];
	[SerializeField] private float _framesPerSecond = 12f;
	[SerializeField] private bool _loop = true;
	[SerializeField] private SpriteRenderer _renderer;

	private float _time;
	private bool _paused;
	private bool _playingOnce;

	public void Pause()
	{
		_paused = true;
	}

	public void PlayOnce()
	{
		_time = 0f;
		_paused = false;
		_playingOnce = true;
		ShowFrame(0);
	}

	private void Awake()
	{
		if (_renderer == null)
		{
			_renderer = GetComponent<SpriteRenderer>();
		}
	}

	private void Update()
	{
		if (_paused || _frames.Length == 0 || _framesPerSecond <= 0f)
		{
			return;
		}

		_time += Time.deltaTime;
		int frame = (int)(_time * _framesPerSecond);
		if (frame >= _frames.Length)
		{
			if (_loop && !_playingOnce)
			{
				frame %= _frames.Length;
			}
			else
			{
				frame = _frames.Length - 1;
				_paused = true;
				_playingOnce = false;
			}
		}
		ShowFrame(frame);
	}

	private void ShowFrame(int frame)
	{
		if (_renderer != null && frame < _frames.Length)
		{
			_renderer.sprite = _frames[frame];
		}
	}
}
