/*
 * A gun on a car: while enabled it fires a bullet every _fireInterval seconds along its right
 * (barrel) direction. Bullets and their impact smoke come from pools kept under the turret, so a
 * bullet finds the turret as its parent and, on impact, takes a smoke puff from
 * _bulletImpactSmokePool. Bullets belong to the car the turret sits on, so they spare that car.
 */
using UnityEngine;
using Utils;

public class TurretBehaviour : MonoBehaviour
{
	[SerializeField] private GameObject _bulletPrefab;
	[SerializeField] private GameObject _impactSmokePrefab;
	[SerializeField] private float _fireInterval = 1f;
	[SerializeField] private float _bulletSpeed = 600f;
	[SerializeField] private Transform _muzzle;

	private DynamicGameObjectPool _bulletPool;
	/// <summary>
	/// Impact smoke puffs; a bullet that hits something acquires one, and the puff deactivates
	/// itself (returning to the pool) when it has played.
	/// </summary>
	public DynamicGameObjectPool _bulletImpactSmokePool;

	private CarBehavior _owner;
	private float _timer;

	private void Awake()
	{
		_owner = GetComponentInParent<CarBehavior>();
		if (_bulletPrefab != null)
		{
			_bulletPool = new DynamicGameObjectPool(_bulletPrefab, 4, 2, transform);
		}
		if (_impactSmokePrefab != null)
		{
			_bulletImpactSmokePool = new DynamicGameObjectPool(_impactSmokePrefab, 4, 2, transform);
		}
		_timer = _fireInterval;
	}

	private void Update()
	{
		if (_bulletPool == null)
		{
			return;
		}
		_timer -= Time.deltaTime;
		if (_timer > 0f)
		{
			return;
		}
		_timer = _fireInterval;
		Fire();
	}

	private void Fire()
	{
		Transform muzzle = _muzzle != null ? _muzzle : transform;
		GameObject bulletObject = _bulletPool.AcquireObject();
		bulletObject.transform.position = muzzle.position;
		BulletBehaviour bullet = bulletObject.GetComponent<BulletBehaviour>();
		if (bullet == null)
		{
			return;
		}
		bullet.owner = _owner;
		bullet.SetBulletVelocity(muzzle.right * _bulletSpeed);
		SingletonBase<AudioManager>.Instance.FXPlayOneShot("Gun", 0.5f, 1f, 0f, false);
	}
}
