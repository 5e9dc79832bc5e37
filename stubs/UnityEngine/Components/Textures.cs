// Stand-in for Unity's textures and sprites (Texture, Texture2D, RenderTexture, RenderTextureFormat, Sprite) (Unity engine), not the real thing: they keep their size and name and hold no pixels; there is no graphics device.
using System;

namespace UnityEngine
{
	public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }

	public class Texture : Object
	{
		protected Texture() { }

		public int width { get; protected set; }
		public int height { get; protected set; }

		/// <summary>There is no graphics device, so there is no native texture.</summary>
		public IntPtr GetNativeTexturePtr() { return IntPtr.Zero; }
	}

	public class Texture2D : Texture
	{
		Texture2D() { }
	}

	public class RenderTexture : Texture
	{
		RenderTexture() { }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
			name = "";
		}

		/// <summary>There is no graphics device: nothing is made; true as if it had been.</summary>
		public bool Create() { return true; }
		public void Release() { }
		public void DiscardContents() { }
	}

	public class Sprite : Object
	{
		Sprite() { }

		/// <summary>Where the sprite lies on its texture, in pixels; a sprite loaded here is blank, so it is empty.</summary>
		public Rect rect { get; }

		internal float pixelsPerUnit { get { return 100f; } }
	}
}
