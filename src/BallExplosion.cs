/*
 * Blows a ball up: Explode shows the blast effect where the ball is, plays the blast sound and
 * pushes every body within the radius away from the ball, the full force at the centre falling off
 * to nothing at the edge. Hiding or destroying the ball itself is left to the caller (the scene
 * parks the main ball, sudden-death balls are destroyed).
 */
using UnityEngine;

public class BallExplosion : BallForceExplosion
{
	[SerializeField] private GameObject _explosionEffect;
	[SerializeField] private float _effectLifetime = 2f;

	public void Explode(float force)
	{
		if (_explosionEffect != null)
		{
			GameObject effect = Instantiate(_explosionEffect, transform.position, Quaternion.identity);
			Destroy(effect, _effectLifetime);
		}

		SingletonBase<AudioManager>.Instance.FXPlayOneShot("mine_explosion3", 0.6f, 0.9f, 0f);

		ForceExplode(force);
	}
}
