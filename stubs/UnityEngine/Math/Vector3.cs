// Stand-in for UnityEngine.Vector3 (Unity engine), not the real thing: the 3D vector math the game computes with.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector3
	{
		const float kEpsilon = 0.00001f;

		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3(float x, float y)
		{
			this.x = x;
			this.y = y;
			z = 0f;
		}

		public static Vector3 zero => new Vector3(0f, 0f, 0f);
		public static Vector3 one => new Vector3(1f, 1f, 1f);
		public static Vector3 up => new Vector3(0f, 1f, 0f);
		public static Vector3 right => new Vector3(1f, 0f, 0f);
		public static Vector3 forward => new Vector3(0f, 0f, 1f);

		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

		public Vector3 normalized
		{
			get
			{
				Vector3 v = new Vector3(x, y, z);
				v.Normalize();
				return v;
			}
		}

		// Becomes a unit vector, or zero when too short to have a direction.
		public void Normalize()
		{
			float mag = magnitude;
			if (mag > kEpsilon)
				this = this / mag;
			else
				this = zero;
		}

		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

		public static float SqrMagnitude(Vector3 vector) => vector.x * vector.x + vector.y * vector.y + vector.z * vector.z;

		public static float Distance(Vector3 a, Vector3 b)
		{
			float dx = a.x - b.x;
			float dy = a.y - b.y;
			float dz = a.z - b.z;
			return (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
		}

		// Moves at most maxDistanceDelta toward target and never past it.
		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			float dx = target.x - current.x;
			float dy = target.y - current.y;
			float dz = target.z - current.z;
			float sqdist = dx * dx + dy * dy + dz * dz;
			if (sqdist == 0f || (maxDistanceDelta >= 0f && sqdist <= maxDistanceDelta * maxDistanceDelta))
				return target;
			float dist = (float)Math.Sqrt(sqdist);
			return new Vector3(current.x + dx / dist * maxDistanceDelta,
				current.y + dy / dist * maxDistanceDelta,
				current.z + dz / dist * maxDistanceDelta);
		}

		// Unity's critically damped spring toward target over about smoothTime seconds, stepped by
		// Time.deltaTime with no speed limit; currentVelocity carries the state between calls.
		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
		{
			float deltaTime = Time.deltaTime;
			smoothTime = Math.Max(0.0001f, smoothTime);
			float omega = 2f / smoothTime;
			float k = omega * deltaTime;
			float exp = 1f / (1f + k + 0.48f * k * k + 0.235f * k * k * k);

			float changeX = current.x - target.x;
			float changeY = current.y - target.y;
			float changeZ = current.z - target.z;
			Vector3 originalTo = target;

			target.x = current.x - changeX;
			target.y = current.y - changeY;
			target.z = current.z - changeZ;

			float tempX = (currentVelocity.x + omega * changeX) * deltaTime;
			float tempY = (currentVelocity.y + omega * changeY) * deltaTime;
			float tempZ = (currentVelocity.z + omega * changeZ) * deltaTime;

			currentVelocity.x = (currentVelocity.x - omega * tempX) * exp;
			currentVelocity.y = (currentVelocity.y - omega * tempY) * exp;
			currentVelocity.z = (currentVelocity.z - omega * tempZ) * exp;

			float outputX = target.x + (changeX + tempX) * exp;
			float outputY = target.y + (changeY + tempY) * exp;
			float outputZ = target.z + (changeZ + tempZ) * exp;

			// Never overshoot the target.
			float origMinusCurrentX = originalTo.x - current.x;
			float origMinusCurrentY = originalTo.y - current.y;
			float origMinusCurrentZ = originalTo.z - current.z;
			float outMinusOrigX = outputX - originalTo.x;
			float outMinusOrigY = outputY - originalTo.y;
			float outMinusOrigZ = outputZ - originalTo.z;
			if (origMinusCurrentX * outMinusOrigX + origMinusCurrentY * outMinusOrigY + origMinusCurrentZ * outMinusOrigZ > 0f)
			{
				outputX = originalTo.x;
				outputY = originalTo.y;
				outputZ = originalTo.z;
				currentVelocity.x = (outputX - originalTo.x) / deltaTime;
				currentVelocity.y = (outputY - originalTo.y) / deltaTime;
				currentVelocity.z = (outputZ - originalTo.z) / deltaTime;
			}

			return new Vector3(outputX, outputY, outputZ);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

		public override string ToString() =>
			string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
	}
}
