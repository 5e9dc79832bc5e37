// Stand-in for UnityEngine.Random (Unity engine), not the real thing: the random numbers the game draws.
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random s_Generator = new System.Random();

		// Largest value of the 23-bit draw below, so that a draw of it gives exactly 1.
		const int kFloatSteps = 0x7FFFFF;

		// A float from minInclusive to maxInclusive, both ends included, as in Unity.
		public static float Range(float minInclusive, float maxInclusive)
		{
			float t = s_Generator.Next(kFloatSteps + 1) / (float)kFloatSteps;
			return minInclusive + (maxInclusive - minInclusive) * t;
		}

		// An int from minInclusive up to but not including maxExclusive; min when both are equal;
		// when min is above max, one from above max up to min, as Unity does.
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive < maxExclusive)
				return (int)(minInclusive + s_Generator.NextInt64((long)maxExclusive - minInclusive));
			if (minInclusive > maxExclusive)
				return (int)(minInclusive - s_Generator.NextInt64((long)minInclusive - maxExclusive));
			return minInclusive;
		}
	}
}
