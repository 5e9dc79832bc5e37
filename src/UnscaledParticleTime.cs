/*
 * Keeps a particle system moving while the game is slowed or paused: below time scale 0.95 it
 * advances the system by unscaled frame time.
 */
using UnityEngine;

public class UnscaledParticleTime : MonoBehaviour {
	private ParticleSystem _particleSystem;

	// Use this for initialization
	void Start () {
		_particleSystem = GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.timeScale < 0.95f)
		{
			_particleSystem.Simulate(Time.unscaledDeltaTime, withChildren: true, restart: false);
		}
	}
}
