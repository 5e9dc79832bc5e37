// Stand-in for UnityEngine.UI.Image and RawImage (Unity UI), not the real thing: keep the sprite or texture set on them; nothing is drawn.
namespace UnityEngine.UI
{
	public class Image : Graphic
	{
		public Sprite sprite { get; set; }

		// Sizes the RectTransform to the sprite's pixel size, as Unity does at the default 100 pixels per unit.
		public void SetNativeSize()
		{
			if (sprite == null) return;
			RectTransform rt = rectTransform;
			rt.anchorMax = rt.anchorMin;
			rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}
	}

	public class RawImage : Graphic
	{
		public Texture texture { get; set; }
	}
}
