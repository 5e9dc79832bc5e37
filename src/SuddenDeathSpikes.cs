/*
 * Floor spikes as a sudden-death hazard. The spikes are the arena child named "Spikes" (or, without
 * one, a copy of the prefab at Resources "SuddenDeath/Spikes" placed on the level's floor). Hidden
 * they sit _height below their raised place; Invoke raises them over _riseTime seconds, Retract
 * lowers them again (at once when fast), Stop holds them where they are and Reset hides them at
 * once. While they are out, spawn points lower than their tips plus _spawnClearance are not free.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;

public class SuddenDeathSpikes : MonoBehaviour, ISuddenDeath
{
	[SerializeField] private float _height = 60f;
	[SerializeField] private float _riseTime = 1f;
	[SerializeField] private float _spawnClearance = 60f;

	private Transform _spikes;
	private Vector3 _raisedPosition;
	/// <summary>
	/// How far out the spikes are, 0 hidden to 1 raised.
	/// </summary>
	private float _extension;
	/// <summary>
	/// +1 rising, -1 lowering, 0 held.
	/// </summary>
	private int _direction;
	private bool _initialized;

	public Utils.SuddenDeathType GetSuddenDeathType()
	{
		return SuddenDeathType.Spikes;
	}

	public void Invoke()
	{
		Initialize();
		if (_spikes == null)
		{
			return;
		}
		_spikes.gameObject.SetActive(true);
		_direction = 1;
	}

	public void Retract(bool fastRetract)
	{
		Initialize();
		if (fastRetract)
		{
			_direction = 0;
			SetExtension(0f);
			return;
		}
		_direction = -1;
	}

	public void Stop()
	{
		_direction = 0;
	}

	public void Reset()
	{
		Initialize();
		_direction = 0;
		SetExtension(0f);
	}

	public List<Vector3> GetFreeSpawnPositions(List<Vector3> spawnPositions)
	{
		Initialize();
		if (_spikes == null || _extension <= 0f)
		{
			return spawnPositions;
		}
		float tips = _raisedPosition.y - (1f - _extension) * _height;
		return spawnPositions.FindAll(p => p.y > tips + _spawnClearance);
	}

	private void Update()
	{
		if (_direction == 0 || _spikes == null)
		{
			return;
		}
		float extension = Mathf.Clamp01(_extension + _direction * Time.deltaTime / Mathf.Max(_riseTime, 0.0001f));
		SetExtension(extension);
		if (extension <= 0f || extension >= 1f)
		{
			_direction = 0;
		}
	}

	private void Initialize()
	{
		if (_initialized)
		{
			return;
		}
		_initialized = true;

		_spikes = transform.Find("Spikes");
		if (_spikes == null)
		{
			GameObject prefab = Resources.Load<GameObject>("SuddenDeath/Spikes");
			if (prefab == null)
			{
				Debug.LogWarning("SuddenDeathSpikes: the arena has no spikes");
				return;
			}
			Vector3 floor = new Vector3(0f, -GlobalConstants.LevelHeightInPixels / 2f + _height, 0f);
			_spikes = Instantiate(prefab, floor, Quaternion.identity, transform).transform;
		}
		_raisedPosition = _spikes.position;
		SetExtension(0f);
	}

	private void SetExtension(float extension)
	{
		_extension = extension;
		if (_spikes == null)
		{
			return;
		}
		_spikes.position = _raisedPosition - new Vector3(0f, (1f - extension) * _height, 0f);
		_spikes.gameObject.SetActive(extension > 0f || _direction > 0);
	}
}
