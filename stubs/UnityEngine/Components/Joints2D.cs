// Stand-in for Unity's 2D joints (HingeJoint2D, WheelJoint2D and their settings) (Unity engine), not the real thing: joints keep the bodies, anchors, limits and suspension set on them; no physics runs, so they hold nothing together.
namespace UnityEngine
{
	public struct JointSuspension2D
	{
		public float dampingRatio { get; set; }
		public float frequency { get; set; }
		public float angle { get; set; }
	}

	public struct JointAngleLimits2D
	{
		public float min { get; set; }
		public float max { get; set; }
	}

	public class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody { get; set; }
	}

	public class AnchoredJoint2D : Joint2D
	{
		public Vector2 anchor { get; set; }
		public Vector2 connectedAnchor { get; set; }
	}

	public class HingeJoint2D : AnchoredJoint2D
	{
		public bool useLimits { get; set; }
		public JointAngleLimits2D limits { get; set; }
		public float referenceAngle { get { return 0f; } }

		/// <summary>The angle between the two bodies as their transforms stand, less the reference angle.</summary>
		public float jointAngle
		{
			get
			{
				Rigidbody2D own = GetComponent<Rigidbody2D>();
				float ownAngle = own == null ? 0f : own.rotation;
				float connectedAngle = connectedBody == null ? 0f : connectedBody.rotation;
				float delta = (float)((connectedAngle - ownAngle) % 360.0);
				if (delta > 180f) delta -= 360f;
				else if (delta <= -180f) delta += 360f;
				return delta - referenceAngle;
			}
		}
	}

	public class WheelJoint2D : AnchoredJoint2D
	{
		public JointSuspension2D suspension { get; set; } = new JointSuspension2D { dampingRatio = 0.7f, frequency = 2f, angle = 90f };
	}
}
