/*
 * Rising liquid as a sudden-death hazard. The liquid is the arena's Water object (its kind, water,
 * acid, lava or pumpkin juice, is the arena's suddenDeathWaterType and picks the splash). Heights
 * are the arena's minWaterHeight and maxWaterHeight, measured up from the level's bottom edge, and
 * the Water object's position is its surface. Invoke lets the surface rise to the maximum at
 * _riseSpeed; static water (StaticWater) stands at the maximum at once instead. Retract lowers it
 * back to the minimum, Stop holds it, Reset drops it to the minimum. Spawn points at or below the
 * surface (plus a margin) are not free.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;

public class SuddenDeathWater : MonoBehaviour, ISuddenDeath
{
	public enum WaterType
	{
		Water,
		Acid,
		Lava,
		PumpkinJuice
	}

	/// <summary>
	/// Static water does not rise: set off, it stands at the maximum height at once.
	/// </summary>
	public bool isStatic;

	[SerializeField] private float _riseSpeed = 20f;
	[SerializeField] private float _retractSpeed = 80f;
	/// <summary>
	/// A spawn point must be this far above the surface to be free.
	/// </summary>
	[SerializeField] private float _spawnClearance = 40f;

	private Transform _water;
	private float _minHeight = GlobalConstants.DefaultMinWaterLevel;
	private float _maxHeight = GlobalConstants.DefaultMaxWaterLevel;
	/// <summary>
	/// Height (from the level's bottom edge) the surface moves towards, or NaN while it is held.
	/// </summary>
	private float _targetHeight = float.NaN;
	private float _speed;
	private bool _initialized;

	public Utils.SuddenDeathType GetSuddenDeathType()
	{
		return isStatic ? SuddenDeathType.StaticWater : SuddenDeathType.Water;
	}

	public void Invoke()
	{
		Initialize();
		if (isStatic)
		{
			SetHeight(_maxHeight);
			_targetHeight = float.NaN;
			return;
		}
		_targetHeight = _maxHeight;
		_speed = _riseSpeed;
	}

	public void Retract(bool fastRetract)
	{
		Initialize();
		if (fastRetract)
		{
			SetHeight(_minHeight);
			_targetHeight = float.NaN;
			return;
		}
		_targetHeight = _minHeight;
		_speed = _retractSpeed;
	}

	public void Stop()
	{
		_targetHeight = float.NaN;
	}

	public void Reset()
	{
		Initialize();
		_targetHeight = float.NaN;
		SetHeight(_minHeight);
	}

	public List<Vector3> GetFreeSpawnPositions(List<Vector3> spawnPositions)
	{
		Initialize();
		if (_water == null)
		{
			return spawnPositions;
		}
		float surface = _water.position.y;
		return spawnPositions.FindAll(p => p.y > surface + _spawnClearance);
	}

	private void Update()
	{
		if (float.IsNaN(_targetHeight) || _water == null)
		{
			return;
		}
		float current = GetHeight();
		float step = _speed * Time.deltaTime;
		float height = current < _targetHeight ? Mathf.Min(current + step, _targetHeight) : Mathf.Max(current - step, _targetHeight);
		SetHeight(height);
		if (height == _targetHeight)
		{
			_targetHeight = float.NaN;
		}
	}

	private void Initialize()
	{
		if (_initialized)
		{
			return;
		}
		_initialized = true;

		Arena arena = GetComponent<Arena>();
		if (arena != null)
		{
			_minHeight = arena.minWaterHeight;
			_maxHeight = arena.maxWaterHeight;
		}

		Water water = GetComponentInChildren<Water>(true);
		if (water == null)
		{
			Debug.LogWarning("SuddenDeathWater: the arena has no Water object");
			return;
		}
		_water = water.transform;
	}

	private float LevelBottom
	{
		get { return -GlobalConstants.LevelHeightInPixels / 2f; }
	}

	private float GetHeight()
	{
		return _water.position.y - LevelBottom;
	}

	private void SetHeight(float height)
	{
		if (_water == null)
		{
			return;
		}
		Vector3 position = _water.position;
		position.y = LevelBottom + height;
		_water.position = position;
	}
}
