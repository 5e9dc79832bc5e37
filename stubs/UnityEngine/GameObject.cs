// Stand-in for UnityEngine.GameObject (Unity engine), not the real thing: components, active state, tag,
// layer, the scene it lives in, and the life cycle calls that activation and AddComponent make.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool dontDestroy;
		internal string sceneName;
		readonly Transform ownTransform;

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool cloning)
		{
			this.name = name;
			// Every object gets a RectTransform here, even outside any UI; in Unity a new
			// GameObject has a plain Transform unless a RectTransform is added.
			ownTransform = new RectTransform();
			ownTransform.Attach(this);
			components.Add(ownTransform);
			sceneName = SceneManagement.SceneManager.loadingSceneName ?? SceneManagement.SceneManager.activeSceneName;
			all.Add(this);
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy
		{
			get { return !destroyed && activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			bool was = activeInHierarchy;
			activeSelfFlag = value;
			if (!was && activeInHierarchy) AwakeTree();
			else if (was && !activeInHierarchy) DisableTree();
		}

		internal void AwakeTree()
		{
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb) mb.Activate();
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.AwakeTree();
		}

		internal void DisableTree()
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb) mb.Deactivate();
			foreach (Transform child in transform.children.ToArray())
				if (child.gameObject.activeSelfFlag) child.gameObject.DisableTree();
		}

		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = AttachComponent(type);
			if (activeInHierarchy && c is MonoBehaviour mb) mb.Activate();
			return c;
		}

		internal Component AttachComponent(Type type, bool withRequired = true)
		{
			// Every object already has a RectTransform here, so asking for one hands back that
			// transform; Unity replaces a plain Transform with a new RectTransform.
			if (type == typeof(RectTransform))
				return transform;
			if (withRequired)
				foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
					foreach (Type needed in req.types)
						if (GetComponent(needed) == null) AttachComponent(needed);
			var c = (Component)Activator.CreateInstance(type, true);
			if (withRequired) InitSerializedFields(c, 0);
			c.Attach(this);
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() { return transform.GetComponent<T>(); }
		public Component GetComponent(Type type) { return transform.GetComponent(type); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return transform.GetComponentInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return transform.GetComponentInParent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return transform.GetComponentsInChildren<T>(includeInactive); }

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.Trim('/').Split('/');
				GameObject root = Find(parts[0]);
				Transform found = root == null ? null : root.transform.Find(string.Join("/", parts.Skip(1)));
				return found == null ? null : found.gameObject;
			}
			return all.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && g.name == name);
		}

		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return all.Where(g => !g.destroyed && g.activeInHierarchy && g.tag == tag).ToArray();
		}

		/// <summary>
		/// Only a MeshRenderer is added here; Unity's primitives also get a MeshFilter holding the
		/// shape's mesh and a matching collider.
		/// </summary>
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var primitive = new GameObject(type.ToString());
			primitive.AddComponent<MeshRenderer>();
			return primitive;
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			bool wasActive = activeInHierarchy;
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.DestroyNow();
			Component[] own = components.ToArray();
			foreach (Component c in own)
				if (c is MonoBehaviour mb) mb.Teardown(wasActive);
			foreach (Component c in own) c.destroyed = true;
			if (transform.parent != null) transform.parent.children.Remove(transform);
			destroyed = true;
			all.Remove(this);
		}

		internal void RemoveComponent(Component c)
		{
			if (c is MonoBehaviour mb) mb.Teardown(activeInHierarchy);
			components.Remove(c);
			c.destroyed = true;
		}
	}

	public enum PrimitiveType { Sphere, Quad }
}
