// Stand-in for UnityEngine.Color32 (Unity engine), not the real thing: the byte colour the game turns into a Color.
namespace UnityEngine
{
	public struct Color32
	{
		readonly byte r;
		readonly byte g;
		readonly byte b;
		readonly byte a;

		public Color32(byte r, byte g, byte b, byte a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
	}
}
