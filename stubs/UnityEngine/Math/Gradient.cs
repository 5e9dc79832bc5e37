// Stand-in for UnityEngine.Gradient (Unity engine), not the real thing: the colour and alpha keys the game sets on a trail.
namespace UnityEngine
{
	public class Gradient
	{
		GradientColorKey[] m_ColorKeys = new GradientColorKey[0];
		GradientAlphaKey[] m_AlphaKeys = new GradientAlphaKey[0];

		// Keeps copies of the keys, as Unity does.
		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
		{
			m_ColorKeys = colorKeys == null ? new GradientColorKey[0] : (GradientColorKey[])colorKeys.Clone();
			m_AlphaKeys = alphaKeys == null ? new GradientAlphaKey[0] : (GradientAlphaKey[])alphaKeys.Clone();
		}
	}
}
