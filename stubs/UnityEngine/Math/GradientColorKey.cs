// Stand-in for UnityEngine.GradientColorKey (Unity engine), not the real thing: one colour key of a Gradient.
namespace UnityEngine
{
	public struct GradientColorKey
	{
		public Color color;
		public float time;
	}
}
