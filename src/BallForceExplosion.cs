/*
 * The push of a blast: ForceExplode gives every body within the radius around this object (except
 * this object's own) an impulse away from the centre, the full force at the centre falling off to
 * nothing at the edge. Bombs and energy balls call it; the visual blast is theirs.
 */
using UnityEngine;

public class BallForceExplosion : MonoBehaviour
{
	[SerializeField] private float _radius = 150f;
	[SerializeField] private LayerMask _affectedLayers = -1;

	public void ForceExplode(float force)
	{
		Vector2 centre = transform.position;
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
			// A body at the very centre is pushed straight up.
			Vector2 direction = distance > 0.001f ? away.normalized : Vector2.up;
			float falloff = 1f - Mathf.Clamp01(distance / _radius);
			body.AddForce(direction * force * falloff, ForceMode2D.Impulse);
		}
	}
}
