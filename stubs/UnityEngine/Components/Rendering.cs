// Stand-in for Unity's renderers, materials and shaders (Renderer, MeshRenderer, SpriteRenderer, LineRenderer, TrailRenderer, Material, Shader, SortingLayer, GL, Graphics) (Unity engine), not the real thing: they keep the values set on them; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SpriteMaskInteraction { VisibleInsideMask = 1, VisibleOutsideMask = 2 }

	/// <summary>An axis-aligned box; of it only the size is kept, the game asking for nothing else.</summary>
	public struct Bounds
	{
		internal Bounds(Vector3 size) { this.size = size; }

		public Vector3 size { get; }
	}

	public class Shader : Object
	{
		Shader() { }

		/// <summary>A shader of that name; there are no shader files, so every name is found.</summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		Material() { }

		public Material(Shader shader)
		{
			this.shader = shader;
			name = "";
		}

		/// <summary>A copy of the source with its shader and values: what Renderer.material hands out.</summary>
		internal Material(Material source)
		{
			shader = source.shader;
			name = source.name + " (Instance)";
			foreach (var pair in source.textures) textures[pair.Key] = pair.Value;
			foreach (var pair in source.colors) colors[pair.Key] = pair.Value;
		}

		internal Shader shader { get; private set; }

		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public void SetColor(string name, Color value) { colors[name] = value; }
	}

	/// <summary>Base of the renderers: a Component (not a Behaviour) with its own enabled flag, sorting and material.</summary>
	public class Renderer : Component
	{
		Material current;
		bool ownMaterial;

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";

		public Material sharedMaterial
		{
			get { return current; }
			set
			{
				current = value;
				ownMaterial = false;
			}
		}

		/// <summary>This renderer's own material: made on first use as a copy of the shared one, as Unity does.</summary>
		public Material material
		{
			get
			{
				if (!ownMaterial)
				{
					current = current == null ? new Material((Shader)null) : new Material(current);
					ownMaterial = true;
				}
				return current;
			}
			set
			{
				current = value;
				ownMaterial = true;
			}
		}
	}

	/// <summary>The renderer of a mesh object, such as the one GameObject.CreatePrimitive makes.</summary>
	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		Sprite current;

		public Color color { get; set; } = Color.white;
		public SpriteMaskInteraction maskInteraction { get; set; }

		/// <summary>The drawn size in local units; setting a sprite sets it to the sprite's size.</summary>
		public Vector2 size { get; set; }

		public Sprite sprite
		{
			get { return current; }
			set
			{
				current = value;
				if (value != null) size = new Vector2(value.rect.width / value.pixelsPerUnit, value.rect.height / value.pixelsPerUnit);
			}
		}

		/// <summary>The world box of the drawn size at the object's scale.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				return new Bounds(new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), 0f));
			}
		}
	}

	public class LineRenderer : Renderer
	{
		Vector3[] points = new Vector3[2];

		public int positionCount
		{
			get { return points.Length; }
			set { Array.Resize(ref points, Math.Max(0, value)); }
		}

		public Vector3 GetPosition(int index) { return points[index]; }

		/// <summary>Sets the first positions, as many as the line has (positionCount is not changed).</summary>
		public void SetPositions(Vector3[] positions)
		{
			Array.Copy(positions, points, Math.Min(positions.Length, points.Length));
		}
	}

	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
		public float startWidth { get; set; } = 1f;
		public Gradient colorGradient { get; set; } = new Gradient();

		/// <summary>No trail is drawn, so there are no points to clear.</summary>
		public void Clear() { }
	}

	public static class SortingLayer
	{
		static readonly Dictionary<string, int> ids = new Dictionary<string, int> { { "Default", 0 } };

		/// <summary>A fixed id for each layer name, "Default" being 0, given out in the order the names are first asked for.</summary>
		public static int NameToID(string name)
		{
			if (!ids.TryGetValue(name, out int id))
			{
				id = ids.Count;
				ids[name] = id;
			}
			return id;
		}

		/// <summary>The name of the layer with that id; "" for an id never given out.</summary>
		internal static string IDToName(int id)
		{
			foreach (var pair in ids)
				if (pair.Value == id) return pair.Key;
			return "";
		}
	}

	public static class GL
	{
		/// <summary>Kept as a value only; nothing is drawn.</summary>
		public static bool invertCulling { get; set; }

		/// <summary>There is no render thread or native plug-in: the event is not sent.</summary>
		public static void IssuePluginEvent(IntPtr callback, int eventID) { }
	}

	public static class Graphics
	{
		/// <summary>Nothing is drawn, so nothing is copied.</summary>
		public static void Blit(Texture source, RenderTexture dest) { }
	}
}
