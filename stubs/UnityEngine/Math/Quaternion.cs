// Stand-in for UnityEngine.Quaternion (Unity engine), not the real thing: the rotation math the game computes with.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

		// Unity's order: z degrees about the z axis, then x about x, then y about y.
		public static Quaternion Euler(float x, float y, float z)
		{
			double hx = x * Mathf.Deg2Rad * 0.5;
			double hy = y * Mathf.Deg2Rad * 0.5;
			double hz = z * Mathf.Deg2Rad * 0.5;
			double sx = Math.Sin(hx), cx = Math.Cos(hx);
			double sy = Math.Sin(hy), cy = Math.Cos(hy);
			double sz = Math.Sin(hz), cz = Math.Cos(hz);
			// qy * qx * qz
			return new Quaternion(
				(float)(cy * sx * cz + sy * cx * sz),
				(float)(sy * cx * cz - cy * sx * sz),
				(float)(cy * cx * sz - sy * sx * cz),
				(float)(cy * cx * cz + sy * sx * sz));
		}

		public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

		// Angles in degrees, each from 0 to 360, that Euler turns back into this rotation.
		public Vector3 eulerAngles
		{
			// Only a getter here; in Unity eulerAngles can also be set, which turns the given
			// angles into the rotation.
			get
			{
				double qx = x, qy = y, qz = z, qw = w;
				double m12 = 2.0 * (qy * qz - qx * qw);
				double ex, ey, ez;
				if (m12 < -0.999999 || m12 > 0.999999)
				{
					// Gimbal lock: x is +-90 and only y - z (or y + z) is known; z is taken as 0.
					ex = m12 < 0 ? Math.PI * 0.5 : -Math.PI * 0.5;
					double m00 = 1.0 - 2.0 * (qy * qy + qz * qz);
					double m20 = 2.0 * (qx * qz - qy * qw);
					ey = Math.Atan2(-m20, m00);
					ez = 0.0;
				}
				else
				{
					ex = Math.Asin(-m12);
					double m02 = 2.0 * (qx * qz + qy * qw);
					double m22 = 1.0 - 2.0 * (qx * qx + qy * qy);
					double m10 = 2.0 * (qx * qy + qz * qw);
					double m11 = 1.0 - 2.0 * (qx * qx + qz * qz);
					ey = Math.Atan2(m02, m22);
					ez = Math.Atan2(m10, m11);
				}
				return new Vector3(MakePositive((float)(ex * Mathf.Rad2Deg)),
					MakePositive((float)(ey * Mathf.Rad2Deg)),
					MakePositive((float)(ez * Mathf.Rad2Deg)));
			}
		}

		static float MakePositive(float degrees)
		{
			const float negativeFlip = -0.0001f * Mathf.Rad2Deg;
			const float positiveFlip = 360f + negativeFlip;
			if (degrees < negativeFlip)
				degrees += 360f;
			else if (degrees > positiveFlip)
				degrees -= 360f;
			// No -0 for a zero angle.
			if (degrees == 0f)
				degrees = 0f;
			return degrees;
		}

		// Rotation of angle degrees about axis; identity for a zero axis.
		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			double len = Math.Sqrt((double)axis.x * axis.x + (double)axis.y * axis.y + (double)axis.z * axis.z);
			if (len < 1e-6)
				return identity;
			double half = angle * Mathf.Deg2Rad * 0.5;
			double s = Math.Sin(half) / len;
			return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(half));
		}

		// Spherical interpolation along the shorter arc, t clamped to 0..1.
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			double dot = (double)a.x * b.x + (double)a.y * b.y + (double)a.z * b.z + (double)a.w * b.w;
			double bx = b.x, by = b.y, bz = b.z, bw = b.w;
			if (dot < 0.0)
			{
				dot = -dot;
				bx = -bx;
				by = -by;
				bz = -bz;
				bw = -bw;
			}
			double wa, wb;
			if (dot > 0.9995)
			{
				wa = 1.0 - t;
				wb = t;
			}
			else
			{
				double theta = Math.Acos(dot);
				double sin = Math.Sin(theta);
				wa = Math.Sin((1.0 - t) * theta) / sin;
				wb = Math.Sin(t * theta) / sin;
			}
			double rx = wa * a.x + wb * bx;
			double ry = wa * a.y + wb * by;
			double rz = wa * a.z + wb * bz;
			double rw = wa * a.w + wb * bw;
			double norm = Math.Sqrt(rx * rx + ry * ry + rz * rz + rw * rw);
			if (norm < 1e-12)
				return identity;
			return new Quaternion((float)(rx / norm), (float)(ry / norm), (float)(rz / norm), (float)(rw / norm));
		}

		// The shortest rotation that turns fromDirection onto toDirection.
		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			Vector3 a = fromDirection.normalized;
			Vector3 b = toDirection.normalized;
			float dot = a.x * b.x + a.y * b.y + a.z * b.z;
			if (dot < -0.999999f)
			{
				Vector3 axis = Mathf.Abs(a.x) < 0.9f ? new Vector3(0f, -a.z, a.y) : new Vector3(a.z, 0f, -a.x);
				return AngleAxis(180f, axis.normalized);
			}
			var q = new Quaternion(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x, 1f + dot);
			float n = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}

		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0f) * Inverse(q);
			return new Vector3(r.x, r.y, r.z);
		}

		// The rotation whose forward (z) axis points along forward, with y kept towards world up.
		public static Quaternion LookRotation(Vector3 forward)
		{
			Vector3 f = forward.normalized;
			Vector3 r = new Vector3(f.z, 0f, -f.x).normalized;
			if (r.magnitude < 1e-6f) r = Vector3.right;
			Vector3 u = new Vector3(f.y * r.z - f.z * r.y, f.z * r.x - f.x * r.z, f.x * r.y - f.y * r.x);
			float trace = r.x + u.y + f.z;
			if (trace > 0f)
			{
				float s = Mathf.Sqrt(trace + 1f) * 2f;
				return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
			}
			if (r.x > u.y && r.x > f.z)
			{
				float s = Mathf.Sqrt(1f + r.x - u.y - f.z) * 2f;
				return new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			}
			if (u.y > f.z)
			{
				float s = Mathf.Sqrt(1f + u.y - r.x - f.z) * 2f;
				return new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
			}
			float t = Mathf.Sqrt(1f + f.z - r.x - u.y) * 2f;
			return new Quaternion((f.x + r.z) / t, (f.y + u.z) / t, 0.25f * t, (r.y - u.x) / t);
		}

		public override string ToString() =>
			string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
	}
}
