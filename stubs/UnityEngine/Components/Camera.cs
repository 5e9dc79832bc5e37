// Stand-in for UnityEngine.Camera, Canvas and CanvasGroup (Unity engine), not the real thing: an orthographic camera that keeps its size, viewport and target texture and maps screen points to the world by plain orthographic math; canvases keep their render mode and sorting; nothing is drawn.
using System.Linq;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceCamera = 1 }

	public class Camera : Behaviour
	{
		Matrix4x4 projection = Identity;

		static Matrix4x4 Identity { get { return Matrix4x4.Scale(new Vector3(1f, 1f, 1f)); } }

		/// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
		public static Camera main
		{
			get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); }
		}

		public float orthographicSize { get; set; } = 5f;
		public RenderTexture targetTexture { get; set; }
		public bool forceIntoRenderTexture { get; set; }

		/// <summary>The viewport: the part of the screen or target texture that the camera covers, from 0 to 1.</summary>
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		/// <summary>The texture the camera draws into: its target texture, if any.</summary>
		public RenderTexture activeTexture { get { return targetTexture; } }

		/// <summary>The viewport in pixels of the target texture, or of the screen without one.</summary>
		public Rect pixelRect
		{
			get
			{
				float w = targetTexture == null ? Screen.width : targetTexture.width;
				float h = targetTexture == null ? Screen.height : targetTexture.height;
				Rect v = rect;
				return new Rect((v.center.x - v.width / 2f) * w, (v.center.y - v.height / 2f) * h, v.width * w, v.height * h);
			}
		}

		/// <summary>Kept as a value only; no projection is computed, so the reset matrix is the identity.</summary>
		public Matrix4x4 projectionMatrix
		{
			get { return projection; }
			set { projection = value; }
		}

		public void ResetProjectionMatrix() { projection = Identity; }

		/// <summary>The view follows the transform, which is all this stand-in keeps of it.</summary>
		public void ResetWorldToCameraMatrix() { }

		/// <summary>
		/// Orthographic mapping, rotation ignored: the middle of the pixel rect is the camera's position, and its height
		/// spans twice orthographicSize; z is the distance in front of the camera.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect view = pixelRect;
			float unitsPerPixel = view.height == 0f ? 0f : 2f * orthographicSize / view.height;
			Vector3 cam = transform.position;
			return new Vector3(
				cam.x + (position.x - view.center.x) * unitsPerPixel,
				cam.y + (position.y - view.center.y) * unitsPerPixel,
				cam.z + position.z);
		}
	}

	public class Canvas : Behaviour
	{
		string layerName = "Default";

		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public bool overrideSorting { get; set; }
		public int sortingOrder { get; set; }

		public string sortingLayerName
		{
			get { return layerName; }
			set { layerName = value; }
		}

		/// <summary>The id of the sorting layer, as SortingLayer.NameToID gives it.</summary>
		public int sortingLayerID
		{
			get { return SortingLayer.NameToID(layerName); }
			set { layerName = SortingLayer.IDToName(value); }
		}
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
	}
}
