/*
 * Asteroid rain as a sudden-death hazard. Once set off, an asteroid (the prefab at Resources
 * "SuddenDeath/Asteroid") falls every _interval seconds from a random point above the level,
 * on the Asteroids layer so a helmet it hits counts as killed by a meteor; each is removed after
 * _lifetime seconds. Retract and Stop end the rain (a fast retract also clears the sky), Reset
 * ends it and removes every asteroid. Falling rocks block no spawn point.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;

public class SuddenDeathAsteroids : MonoBehaviour, ISuddenDeath
{
	[SerializeField] private float _interval = 1.5f;
	[SerializeField] private float _fallSpeed = 300f;
	[SerializeField] private float _lifetime = 6f;

	private GameObject _asteroidPrefab;
	private readonly List<GameObject> _asteroids = new List<GameObject>();
	private bool _raining;
	private float _timer;

	public Utils.SuddenDeathType GetSuddenDeathType()
	{
		return SuddenDeathType.Asteroids;
	}

	public void Invoke()
	{
		if (_asteroidPrefab == null)
		{
			_asteroidPrefab = Resources.Load<GameObject>("SuddenDeath/Asteroid");
			if (_asteroidPrefab == null)
			{
				Debug.LogWarning("SuddenDeathAsteroids: no asteroid prefab");
				return;
			}
		}
		_raining = true;
		_timer = 0f;
	}

	public void Retract(bool fastRetract)
	{
		_raining = false;
		if (fastRetract)
		{
			RemoveAsteroids();
		}
	}

	public void Stop()
	{
		_raining = false;
	}

	public void Reset()
	{
		_raining = false;
		RemoveAsteroids();
	}

	public List<Vector3> GetFreeSpawnPositions(List<Vector3> spawnPositions)
	{
		return spawnPositions;
	}

	private void Update()
	{
		_asteroids.RemoveAll(a => a == null);
		if (!_raining)
		{
			return;
		}

		_timer -= Time.deltaTime;
		if (_timer > 0f)
		{
			return;
		}
		_timer = _interval;

		float halfWidth = GlobalConstants.LevelWidthInPixels / 2f;
		Vector3 start = new Vector3(Random.Range(-halfWidth, halfWidth), GlobalConstants.LevelHeightInPixels / 2f + 50f, 0f);
		GameObject asteroid = Instantiate(_asteroidPrefab, start, Quaternion.identity);
		asteroid.layer = LayerMask.NameToLayer("Asteroids");
		Rigidbody2D body = asteroid.GetComponent<Rigidbody2D>();
		if (body != null)
		{
			// A slight slant, left or right, so the rocks don't all fall plumb.
			body.velocity = new Vector2(Random.Range(-0.3f, 0.3f) * _fallSpeed, -_fallSpeed);
		}
		_asteroids.Add(asteroid);
		Destroy(asteroid, _lifetime);
	}

	private void RemoveAsteroids()
	{
		foreach (GameObject asteroid in _asteroids)
		{
			if (asteroid != null)
			{
				Destroy(asteroid);
			}
		}
		_asteroids.Clear();
	}
}
