// Stand-in for UnityEngine.Rect (Unity engine), not the real thing: the 2D rectangle whose size the game reads.
namespace UnityEngine
{
	public struct Rect
	{
		float m_XMin;
		float m_YMin;
		float m_Width;
		float m_Height;

		// For the engine stand-ins that hand out rectangles (RectTransform.rect, Sprite.rect, Camera.rect).
		public Rect(float x, float y, float width, float height)
		{
			m_XMin = x;
			m_YMin = y;
			m_Width = width;
			m_Height = height;
		}

		public float width => m_Width;
		public float height => m_Height;
		public Vector2 size => new Vector2(m_Width, m_Height);
		public Vector2 center => new Vector2(m_XMin + m_Width / 2f, m_YMin + m_Height / 2f);
	}
}
