/*
 * A soccer ball that stretches along its path at high speed, fades its trail as it slows, and
 * plays a timed effect when supercharged. Setting IsSuperCharged calls ShowExplosion, which starts
 * the particles and a four-second timer. Update counts that timer down, fading the shadow and
 * switching the particles off when it expires. OnEnable clears the charge and the effect each time
 * the ball is enabled.
 */
using UnityEngine;

public class SuperSoccerFootball : Football
{
	private bool _isSuperCharged = false;
	public bool IsSuperCharged {
		get {
			return _isSuperCharged;
		}
		// Any assignment, even of the same value, re-checks whether the effect should start.
		set {
			_isSuperCharged = value;
			ShowExplosion();
		}
	}
	
	[SerializeField]
	private float _stretchingVelocityThreshold = 400;
	[SerializeField]
	private bool _useStretching;
	[SerializeField]
	private Transform _footballSpriteTransform;
	
	[SerializeField]
	private float _trailFadeTime = 5.0f;
	[SerializeField]
	private TrailRenderer _trail;
	private float _trailScalar;
	private float _trailTargetLength;
	
	[SerializeField]
	private GameObject _explosionParticleEffects;
	[SerializeField]
	private SpriteRenderer _explosionShadow;
	
	private float explosionTimer = 0.0f;
	private float maxExplosionTimer = 4.0f;
	
	protected override void Start () {
		base.Start();
		// The prefab's trail time is taken as the full trail length.
		_trailTargetLength = _trail.time;
	}
	
	
	protected override void Update () {
		base.Update();
	
		// At or above the threshold, sprite and shadow point along the velocity with a 0.6 by 1.4
		// stretch and the trail jumps to full length. Below it they return to normal, and trail
		// time shrinks by _trailFadeTime per second, so a 1 s trail is gone in 0.2 s at 5.
		if (_useStretching && _rigidBody2D.velocity.magnitude >= _stretchingVelocityThreshold) {
			_footballSpriteTransform.up = _rigidBody2D.velocity;
			_footballSpriteTransform.localScale = new Vector3(0.6f, 1.4f, 1);
			_explosionShadow.transform.localScale = _footballSpriteTransform.localScale;
			_explosionShadow.transform.up = _rigidBody2D.velocity;
			_trailScalar = _trailTargetLength;
			_trail.time = _trailScalar;
		} else {
			_footballSpriteTransform.localScale = new Vector3(1, 1, 1);
			_explosionShadow.transform.localScale = _footballSpriteTransform.localScale;
			_trailScalar -= Time.deltaTime * _trailFadeTime;
			_trailScalar = Mathf.Clamp(_trailScalar, 0, _trailTargetLength);
			_trail.time = _trailScalar;
		}
		
		explosionTimer -= Time.deltaTime;
		if (explosionTimer < 0) {
			_explosionParticleEffects.SetActive(false);
		} else {
			// Shadow alpha falls linearly from 0.3 at 4 s left to 0 at 1.5 s, for example 0.15 at
			// 2.75 s.
			_explosionShadow.color = new Color(0.1320755f, 0, 0, 0.3f *  ((explosionTimer - 1.5f) / (maxExplosionTimer - 1.5f)));
		}
	}
	
	private void OnEnable() {
		explosionTimer = 0.0f;
		_isSuperCharged = false;
		_explosionParticleEffects.SetActive(false);
	}
	
	private void ShowExplosion() {
		// Starts only when no effect is running, so recharging mid-effect does not extend it.
		if (explosionTimer <= 0.0f && _isSuperCharged) {
			_explosionParticleEffects.SetActive(true);
			explosionTimer = maxExplosionTimer;
			_explosionShadow.color = new Color(0.1320755f, 0, 0, 0.3f);
		}
	}
}
