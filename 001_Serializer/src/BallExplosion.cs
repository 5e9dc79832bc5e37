/*
 * Blows a ball up: Explode shows the blast effect where the ball is, plays the blast sound and
 * pushes every body within the radius away from the ball, the full force at the centre falling off
 * to nothing at the edge. Hiding or destroying the ball itself is left to the caller (the scene
 * parks the main ball, sudden-death balls are destroyed).
 */
using UnityEngine;

public class BallExplosion : MonoBehaviour
{
	[SerializeField] private GameObject _explosionEffect;
	[SerializeField] private float _radius = 200f;
	[SerializeField] private float _effectLifetime = 2f;
	[SerializeField] private LayerMask _affectedLayers = -1;

	public void Explode(float force)
	{
		Vector2 centre = transform.position;

		if (_explosionEffect != null)
		{
			GameObject effect = Instantiate(_explosionEffect, transform.position, Quaternion.identity);
			Destroy(effect, _effectLifetime);
		}

		SingletonBase<AudioManager>.Instance.FXPlayOneShot("mine_explosion3", 0.6f, 0.9f, 0f);

		Rigidbody2D ownBody = GetComponent<Rigidbody2D>();
		foreach (Collider2D collider in Physics2D.OverlapCircleAll(centre, _radius, _affectedLayers))
		{
			Rigidbody2D body = collider.attachedRigidbody;
			if (body == null || body == ownBody)
			{
				continue;
			}

			Vector2 away = body.position - centre;
			float distance = away.magnitude;
			Vector2 direction = distance > 0.001f ? away.normalized : Vector2.up;
			float falloff = 1f - Mathf.Clamp01(distance / _radius);
			body.AddForce(direction * force * falloff, ForceMode2D.Impulse);
		}
	}
}
