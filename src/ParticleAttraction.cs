/*
 * Pulls every live particle of the attached ParticleSystem toward the world-space centre of a UI
 * target, speeding up as each particle ages. The component does nothing until UpdatePosition first
 * runs Init. Init records the start position, caches the system and resolves the target point;
 * RestoreDefaultPosition later returns to that recorded position. Each Update reads the particles,
 * steps or retires each one, writes them back, and calls targetReachedDelegate once per arriving
 * particle.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public partial class ParticleAttraction : MonoBehaviour
{
    public Transform target;

    private ParticleSystem _particleSystem;

    public float _maxSpeed = 12;
    public float _speed = 70;

    private ParticleSystem.Particle[] _particles = new ParticleSystem.Particle[1000];

    private float _particleTotalLifetime;

    private bool isInit = false;

    public CountUpdater itemUpdater;

    public bool useRemoveDistance = false;
    public float particleRemoveDistance = 0f;

    public ParticleReachedTarget targetReachedDelegate;

    public void RestoreDefaultPosition()
    {
        transform.position = _defaultPosition;

        CalculateTargetPosition();
    }

    public delegate void ParticleReachedTarget();

    private void Init()
    {
        isInit = true;

        _defaultPosition = transform.position;
        
        _particleSystem = GetComponent<ParticleSystem>();

        CalculateTargetPosition();
    }

    private void CalculateTargetPosition()
    {
        // When no target is assigned, the parent is used instead. Either way, the target must have
        // a RectTransform.
        if (target == null)
            target = transform.parent.transform;

        Vector3 center = target.GetComponent<RectTransform>().rect.center;

        // rect.center is in the target's local space; TransformPoint converts it to world space.
        _targetPosition = target.GetComponent<RectTransform>().TransformPoint(center);
    }

    public void UpdatePosition(Vector3 position)
    {
        if (!isInit)
            Init();

        transform.position = position;

        CalculateTargetPosition();
    }

	// Update is called once per frame
	void Update () {
        if (!isInit)
            return;

        _particleTotalLifetime = _particleSystem.startLifetime;

	    // The buffer is sized to the current particleCount, so GetParticles fills it completely.
	    _particles = new ParticleSystem.Particle[_particleSystem.particleCount];

	    int Count = _particleSystem.GetParticles(_particles);

	    for (int i = 0; i < Count; i++)
	    {
	        ParticleSystem.Particle particle = _particles[i];

	        _direction = (_targetPosition - particle.position).normalized;

	        // The step grows with age, measured as startLifetime minus remainingLifetime. For
	        // example, deltaTime 0.016, age 0.5 s and _speed 70 give a step of 0.56 units, which
	        // is then capped at _maxSpeed.
	        float speed = Mathf.Clamp((Time.deltaTime * (_particleTotalLifetime - particle.remainingLifetime)) * _speed, 0, _maxSpeed);

	        _movement = (_direction * speed);

	        bool reachedTarget = false;

	        // Check distance to target
	        float distanceToTarget = Vector3.Distance(_targetPosition, particle.position);

	        if (!useRemoveDistance)
	        {
	            // Without a remove distance, the target counts as reached when the next step would overshoot it
	            if (_movement.magnitude > distanceToTarget)
	            {
	                reachedTarget = true;
	            }
	        }
	        else if(distanceToTarget < particleRemoveDistance)
            {
                reachedTarget = true;
            }

	        // Reached target, so set position to target position and remove lifetime to ensure deletion on end of lifetime
	        if (reachedTarget)
	        {
                particle.position = _targetPosition;
                particle.velocity = Vector3.zero;
	            // Cutting the lifetime by 999 makes the system remove the particle on its next
	            // update, instead of leaving it parked on the target.
	            particle.remainingLifetime -= 999;

                if(targetReachedDelegate != null)
                    targetReachedDelegate();
	        }
            else
            {
                particle.position += _movement;
            }

	        _particles[i] = particle;
	    }

	    _particleSystem.SetParticles(_particles, Count);
    }
}
