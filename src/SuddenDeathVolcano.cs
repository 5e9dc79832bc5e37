/*
 * A volcano as a sudden-death hazard. Once set off, it throws a fireball (the prefab at Resources
 * "SuddenDeath/Fireball") every _interval seconds from the crater, the arena child named "Volcano"
 * (the middle of the level's floor without one), up and to a random side; fireballs are on the
 * Asteroids layer like meteors and are removed after _lifetime seconds. Retract and Stop end the
 * eruption (a fast retract also removes the fireballs), Reset ends it and removes them all. Spawn
 * points within _spawnClearance of the crater are not free while it erupts.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;

public class SuddenDeathVolcano : MonoBehaviour, ISuddenDeath
{
	[SerializeField] private float _interval = 0.8f;
	[SerializeField] private float _launchSpeed = 500f;
	[SerializeField] private float _maxSideAngle = 35f;
	[SerializeField] private float _lifetime = 6f;
	[SerializeField] private float _spawnClearance = 100f;

	private GameObject _fireballPrefab;
	private readonly List<GameObject> _fireballs = new List<GameObject>();
	private bool _erupting;
	private float _timer;

	public Utils.SuddenDeathType GetSuddenDeathType()
	{
		return SuddenDeathType.Volcano;
	}

	public void Invoke()
	{
		if (_fireballPrefab == null)
		{
			_fireballPrefab = Resources.Load<GameObject>("SuddenDeath/Fireball");
			if (_fireballPrefab == null)
			{
				Debug.LogWarning("SuddenDeathVolcano: no fireball prefab");
				return;
			}
		}
		_erupting = true;
		_timer = 0f;
	}

	public void Retract(bool fastRetract)
	{
		_erupting = false;
		if (fastRetract)
		{
			RemoveFireballs();
		}
	}

	public void Stop()
	{
		_erupting = false;
	}

	public void Reset()
	{
		_erupting = false;
		RemoveFireballs();
	}

	public List<Vector3> GetFreeSpawnPositions(List<Vector3> spawnPositions)
	{
		if (!_erupting)
		{
			return spawnPositions;
		}
		Vector3 crater = CraterPosition();
		return spawnPositions.FindAll(p => Vector3.Distance(p, crater) > _spawnClearance);
	}

	private void Update()
	{
		_fireballs.RemoveAll(f => f == null);
		if (!_erupting)
		{
			return;
		}

		_timer -= Time.deltaTime;
		if (_timer > 0f)
		{
			return;
		}
		_timer = _interval;

		GameObject fireball = Instantiate(_fireballPrefab, CraterPosition(), Quaternion.identity);
		fireball.layer = LayerMask.NameToLayer("Asteroids");
		Rigidbody2D body = fireball.GetComponent<Rigidbody2D>();
		if (body != null)
		{
			float angle = Random.Range(-_maxSideAngle, _maxSideAngle) * Mathf.Deg2Rad;
			body.velocity = new Vector2(Mathf.Sin(angle), Mathf.Cos(angle)) * _launchSpeed;
		}
		_fireballs.Add(fireball);
		Destroy(fireball, _lifetime);
	}

	private Vector3 CraterPosition()
	{
		Transform crater = transform.Find("Volcano");
		if (crater != null)
		{
			return crater.position;
		}
		return new Vector3(0f, -GlobalConstants.LevelHeightInPixels / 2f, 0f);
	}

	private void RemoveFireballs()
	{
		foreach (GameObject fireball in _fireballs)
		{
			if (fireball != null)
			{
				Destroy(fireball);
			}
		}
		_fireballs.Clear();
	}
}
