/*
 * Cows as a sudden-death hazard. Once set off, a cow ball (the prefab at Resources
 * "SuddenDeath/Cowball", a Cowball that wanders off when left alone) drops in from a random point
 * above the level every _interval seconds, at most _maxCows at a time. Stop ends the drops, Retract
 * also takes the cows away (all at once when fast, else one after another), and Reset removes them
 * at once. Cows block no spawn point.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;

public class SuddenDeathCows : MonoBehaviour, ISuddenDeath
{
	[SerializeField] private float _interval = 3f;
	[SerializeField] private int _maxCows = 3;
	[SerializeField] private float _retractDelay = 0.3f;

	private GameObject _cowPrefab;
	private readonly List<GameObject> _cows = new List<GameObject>();
	private bool _dropping;
	private float _timer;

	public Utils.SuddenDeathType GetSuddenDeathType()
	{
		return SuddenDeathType.Cows;
	}

	public void Invoke()
	{
		if (_cowPrefab == null)
		{
			_cowPrefab = Resources.Load<GameObject>("SuddenDeath/Cowball");
			if (_cowPrefab == null)
			{
				Debug.LogWarning("SuddenDeathCows: no cow ball prefab");
				return;
			}
		}
		_dropping = true;
		_timer = 0f;
	}

	public void Retract(bool fastRetract)
	{
		_dropping = false;
		_cows.RemoveAll(c => c == null);
		for (int i = 0; i < _cows.Count; i++)
		{
			Destroy(_cows[i], fastRetract ? 0f : (i + 1) * _retractDelay);
		}
		_cows.Clear();
	}

	public void Stop()
	{
		_dropping = false;
	}

	public void Reset()
	{
		Retract(true);
	}

	public List<Vector3> GetFreeSpawnPositions(List<Vector3> spawnPositions)
	{
		return spawnPositions;
	}

	private void Update()
	{
		_cows.RemoveAll(c => c == null);
		if (!_dropping || _cows.Count >= _maxCows)
		{
			return;
		}

		_timer -= Time.deltaTime;
		if (_timer > 0f)
		{
			return;
		}
		_timer = _interval;

		float halfWidth = GlobalConstants.LevelWidthInPixels / 2f * 0.8f;
		Vector3 start = new Vector3(Random.Range(-halfWidth, halfWidth), GlobalConstants.LevelHeightInPixels / 2f, 0f);
		_cows.Add(Instantiate(_cowPrefab, start, Quaternion.identity));
	}
}
