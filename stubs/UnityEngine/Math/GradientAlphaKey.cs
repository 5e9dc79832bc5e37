// Stand-in for UnityEngine.GradientAlphaKey (Unity engine), not the real thing: one alpha key of a Gradient.
namespace UnityEngine
{
	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;
	}
}
