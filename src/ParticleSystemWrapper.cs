/*
 * A reusable holder for one particle effect, as the liquid splash pool uses it. Init puts a copy
 * of the effect prefab under the holder (kept while the same prefab is asked for again), turned to
 * rotationX degrees about x when rotate is set, and remembers where and how strongly to play:
 * with keepAtHeight every burst sits at that height (the liquid's surface), and intensity scales
 * the burst's particle count and size. Emit plays one burst at a position; IsPlaying stays true
 * until the burst's particles have lived out their lifetime.
 */
using UnityEngine;

public class ParticleSystemWrapper : MonoBehaviour
{
	[SerializeField] private int _baseParticleCount = 20;

	private GameObject _prefab;
	private ParticleSystem _particleSystem;
	private float _baseStartSize = 1f;
	private bool _keepAtHeight;
	private float _height;
	private float _intensity = 1f;
	private float _playingUntil = float.NegativeInfinity;

	public bool IsPlaying
	{
		get { return Time.time < _playingUntil; }
	}

	public void Init(GameObject particleSystemPrefab, bool rotate, float rotationX, bool keepAtHeight, float height, float intensity)
	{
		if (particleSystemPrefab != _prefab || _particleSystem == null)
		{
			if (_particleSystem != null)
			{
				Destroy(_particleSystem.gameObject);
			}
			_prefab = particleSystemPrefab;
			_particleSystem = null;
			if (_prefab != null)
			{
				GameObject effect = Instantiate(_prefab, transform);
				effect.transform.localPosition = Vector3.zero;
				_particleSystem = effect.GetComponentInChildren<ParticleSystem>();
				if (_particleSystem != null)
				{
					_baseStartSize = _particleSystem.startSize;
				}
			}
		}

		if (_particleSystem != null && rotate)
		{
			_particleSystem.transform.localRotation = Quaternion.Euler(rotationX, 0f, 0f);
		}
		_keepAtHeight = keepAtHeight;
		_height = height;
		_intensity = intensity;
	}

	public void Emit(Vector3 position)
	{
		if (_keepAtHeight)
		{
			position.y = _height;
		}
		transform.position = position;

		if (_particleSystem == null)
		{
			return;
		}
		_particleSystem.startSize = _baseStartSize * _intensity;
		_particleSystem.Emit(Mathf.Max(1, Mathf.RoundToInt(_baseParticleCount * _intensity)));
		_playingUntil = Time.time + _particleSystem.startLifetime;
	}
}
