// Stand-in for Unity's 2D physics (Rigidbody2D, the 2D colliders, Collision2D, Physics2D and their enums) (Unity engine), not the real thing: bodies and colliders keep the values and forces set on them; no physics runs, so nothing moves, touches or overlaps, and no collision happens.
namespace UnityEngine
{
	public enum ForceMode2D { Force = 0, Impulse = 1 }

	public enum CollisionDetectionMode2D { Discrete = 0, Continuous = 1 }

	public enum RigidbodyConstraints2D { None = 0, FreezeAll = 7 }

	public class Rigidbody2D : Component
	{
		Vector2 addedForce;
		float addedTorque;
		float angle;

		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public bool useAutoMass { get; set; }
		public bool isKinematic { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public CollisionDetectionMode2D collisionDetectionMode { get; set; }
		public RigidbodyConstraints2D constraints { get; set; }

		/// <summary>The body's position is its transform's, in the x-y plane.</summary>
		public Vector2 position
		{
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}

		/// <summary>
		/// The body's rotation is its transform's angle about z, in degrees: the angle last set on the body while the
		/// transform still stands at it (so 370 or -30 read back as set), else the transform's, in (-180, 180].
		/// </summary>
		public float rotation
		{
			get
			{
				float z = transform.eulerAngles.z;
				float setZ = (float)(angle - 360.0 * System.Math.Floor(angle / 360.0));
				float diff = System.Math.Abs(setZ - z);
				if (diff < 1e-3f || diff > 360f - 1e-3f) return angle;
				return z > 180f ? z - 360f : z;
			}
			set
			{
				angle = value;
				transform.eulerAngles = new Vector3(0f, 0f, value);
			}
		}

		/// <summary>Adds the force to what the body holds; nothing moves, as no physics step runs.</summary>
		public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
		public void AddForce(Vector2 force, ForceMode2D mode) { addedForce += force; }
		public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode) { AddForce(transform.TransformDirection(relativeForce), mode); }
		public void AddTorque(float torque) { addedTorque += torque; }
		public void MoveRotation(float angle) { rotation = angle; }
	}

	public class PhysicsMaterial2D : Object
	{
		public float friction { get; set; } = 0.4f;
	}

	public class Collider2D : Behaviour
	{
		public float density { get; set; } = 1f;
		public PhysicsMaterial2D sharedMaterial { get; set; }

		/// <summary>The body this collider belongs to: the Rigidbody2D on its object or the nearest parent.</summary>
		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

		/// <summary>No physics runs, so no two colliders touch.</summary>
		public bool IsTouching(Collider2D collider) { return false; }
	}

	public class BoxCollider2D : Collider2D { }

	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = new Vector2[0];
	}

	/// <summary>What a 2D collision handler receives; made by the caller that calls the handler.</summary>
	public class Collision2D
	{
		readonly Collider2D other;

		public Collider2D collider { get { return other; } }
		public Rigidbody2D rigidbody { get { return other.attachedRigidbody; } }
		public GameObject gameObject { get { return other.gameObject; } }
		public Transform transform { get { return other.transform; } }
	}

	/// <summary>Stand-in for the 3D collider, which the game only names as a field and a trigger parameter.</summary>
	public class Collider : Component { }

	public static class Physics2D
	{
		public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

		/// <summary>No physics runs, so there is nothing to ignore.</summary>
		public static void IgnoreCollision(Collider2D collider1, Collider2D collider2) { }

		/// <summary>No physics runs, so nothing overlaps.</summary>
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) { return new Collider2D[0]; }
	}
}
