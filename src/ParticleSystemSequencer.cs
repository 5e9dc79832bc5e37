/*
 * Plays the start, idle and exit particle objects in sequence by toggling their GameObjects. Each
 * phase's Vector3 holds three durations in seconds. x is a wait after activation, y a further
 * wait, and z how long the phase stays on after it launches the next. Each coroutine starts the
 * next one, and all waits use scaled time, so they freeze at timeScale 0.
 */
using UnityEngine;
using System.Collections;

public class ParticleSystemSequencer : MonoBehaviour 
{
	[SerializeField]
	private ParticleSystem _start;
	[SerializeField]
	private ParticleSystem _idle;
	[SerializeField]
	private ParticleSystem _exit;

	[SerializeField]
	private bool _idleLoops = true;

	[SerializeField]
	private bool StartOnEnable = false;
	
	[SerializeField]
	private Vector3 _startTimes = Vector3.one;
	[SerializeField]
	private Vector3 _idleTimes = Vector3.one;
	[SerializeField]
	private Vector3 _exitTimes = Vector3.one;

	Vector3 stime = Vector3.one;
	Vector3 itime = Vector3.one;
	Vector3 etime = Vector3.one;

	bool exitNow = false;

	void OnEnable()
	{
		if (StartOnEnable)
		{
			StartNow();
		}
	}

	public void ExitNow()
	{
		exitNow = true;
	}

	public void StartNow()
	{
		exitNow = false;
		// The coroutines activate each system without null checks, so the chain only completes
		// when all three are assigned. Calling StartNow again starts a second chain alongside any
		// running one.
		if (_idle != null)
		{
			_idle.gameObject.SetActive (false);
		}
		if (_start != null)
		{
			_start.gameObject.SetActive (false);			
		}
		if (_exit != null)
		{
			_exit.gameObject.SetActive (false);
		}
		
		stime = _startTimes;
		itime = _idleTimes;
		etime = _exitTimes;
		StartCoroutine (StartEffect ());
	}

	/// <summary>
	/// Example: start times (1, 0.5, 2) turn start on at 0s, begin idle at 1.5s and turn start off
	/// at 3.5s.
	/// </summary>
	IEnumerator StartEffect()
	{
		float sec = 0;
		_start.gameObject.SetActive (true);
		while (sec < _startTimes.x)
		{
			sec += Time.deltaTime;
			yield return null;
		}

		sec = 0;
		while (sec < _startTimes.y)
		{
			sec += Time.deltaTime;
			yield return null;
		}

		sec = 0;
		StartCoroutine (IdleEffect ());
		while (sec < _startTimes.z)
		{
			sec += Time.deltaTime;
			yield return null;
		}

		_start.gameObject.SetActive (false);
	}

	IEnumerator IdleEffect()
	{
		float sec = 0;
		_idle.gameObject.SetActive (true);
		while (sec < _idleTimes.x)
		{
			sec += Time.deltaTime;
			yield return null;
		}
		
		sec = 0;
		// Skipped entirely while _idleLoops is true, and ended early once ExitNow has set exitNow,
		// whether before or during this wait.
		while (sec < _idleTimes.y && !_idleLoops && !exitNow)
		{
			sec += Time.deltaTime;
			yield return null;
		}
		
		sec = 0;
		StartCoroutine (ExitEffect ());
		while (sec < _idleTimes.z)
		{
			sec += Time.deltaTime;
			yield return null;
		}
		
		_idle.gameObject.SetActive (false);

	}

	IEnumerator ExitEffect()
	{
		float sec = 0;
		_exit.gameObject.SetActive (true);
		while (sec < _exitTimes.x)
		{
			sec += Time.deltaTime;
			yield return null;
		}
		
		sec = 0;
		while (sec < _exitTimes.y)
		{
			sec += Time.deltaTime;
			yield return null;
		}

		sec = 0;
		while (sec < _exitTimes.z)
		{
			sec += Time.deltaTime;
			yield return null;
		}
		
		_exit.gameObject.SetActive (false);
	}
}
