// Stand-in for UnityEngine.AnimationCurve (Unity engine), not the real thing: a curve of keyframes evaluated with Hermite interpolation.
using System;

namespace UnityEngine
{
	public class AnimationCurve
	{
		readonly Keyframe[] m_Keys;

		// Keys are kept sorted by time, as Unity does.
		public AnimationCurve(params Keyframe[] keys)
		{
			m_Keys = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone();
			Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time));
		}

		// Smooth step from (timeStart, valueStart) to (timeEnd, valueEnd), flat at both ends.
		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd)
				return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f));
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}

		// Value at time; before the first key and after the last the end values hold (Unity's
		// default clamp); 0 with no keys.
		public float Evaluate(float time)
		{
			int count = m_Keys.Length;
			if (count == 0)
				return 0f;
			if (time <= m_Keys[0].time)
				return m_Keys[0].value;
			if (time >= m_Keys[count - 1].time)
				return m_Keys[count - 1].value;

			int i = 0;
			while (time > m_Keys[i + 1].time)
				i++;
			Keyframe k0 = m_Keys[i];
			Keyframe k1 = m_Keys[i + 1];
			float dt = k1.time - k0.time;
			if (dt <= 0f)
				return k1.value;
			// An infinite tangent is a step: the left key's value holds until the next key.
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
				return k0.value;

			float s = (time - k0.time) / dt;
			float s2 = s * s;
			float s3 = s2 * s;
			float h00 = 2f * s3 - 3f * s2 + 1f;
			float h10 = s3 - 2f * s2 + s;
			float h01 = -2f * s3 + 3f * s2;
			float h11 = s3 - s2;
			return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
		}
	}
}
