// Stand-in for UnityEngine.Object (Unity engine), not the real thing: identity, name, Unity's null after
// Destroy, Instantiate (copies the object tree, the stand-in's own fields and the serialised fields of the
// game's scripts, [Serializable] class values by value) and the object finders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Gives each object a running id and a name, and makes a destroyed object compare equal to
	/// null. Instantiate walks the game object tree and copies its fields by reflection, remapping
	/// references into the copy.
	/// </summary>
	public class Object
	{
		static int nextId;
		readonly int instanceId = ++nextId;
		internal bool destroyed;
		string objName;

		public virtual string name { get { return objName; } set { objName = value; } }

		public int GetInstanceID() { return instanceId; }

		/// <summary>
		/// This gives the type's short name in brackets; Unity shows the full name with its
		/// namespace, such as UnityEngine.GameObject.
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
		public override int GetHashCode() { return instanceId; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			StandInHost.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsNull(obj)) obj.DestroyNow();
		}

		internal virtual void DestroyNow() { destroyed = true; }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// The root of a child object is marked as well; Unity accepts only root GameObjects
			// here and logs a warning for any other.
			if (go != null) go.transform.root.gameObject.dontDestroy = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, position, rotation); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, position, rotation); }

		static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
			if (sourceGo == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<Object, Object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(sourceGo, map);
			foreach (var pair in map)
				CopyFields(pair.Key, pair.Value, map);
			clone.name = sourceGo.name + "(Clone)";
			clone.transform.SetParent(parent, false);
			if (position.HasValue) clone.transform.position = position.Value;
			if (rotation.HasValue) clone.transform.rotation = rotation.Value;
			clone.AwakeTree();
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name, true);
			go.activeSelfFlag = source.activeSelf;
			go.tag = source.tag;
			go.layer = source.layer;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.CopyLocal(source.transform);
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component copy = go.AttachComponent(c.GetType(), false);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.SetParent(go.transform, false);
			}
			return go;
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			if (from is GameObject || from is Transform) return;
			for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				if (t.Assembly == typeof(Object).Assembly && t != from.GetType() && (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour))) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (t.Assembly == typeof(Object).Assembly ? f.IsInitOnly : f.IsInitOnly || !Serialized(f)) continue;
					f.SetValue(to, Remap(f.GetValue(from), map, Serialized(f)));
				}
			}
		}

		/// <summary>
		/// Object references point into the copy. A serialised field's [Serializable] class value, or a list or
		/// array of them, is copied by value, as Unity's serialiser does.
		/// </summary>
		static object Remap(object value, Dictionary<Object, Object> map, bool serialized)
		{
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			if (value is Array array && Copied(array.GetType().GetElementType(), serialized))
			{
				var copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map, serialized), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType && Copied(value.GetType().GetGenericArguments()[0], serialized))
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map, serialized));
				return copy;
			}
			if (serialized && value != null && ByValue(value.GetType()))
			{
				// Fields of the copied value that are not serialised keep the original's values
				// here; Unity's serialiser does not carry them over.
				object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
				for (Type t = value.GetType(); t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(copy, Remap(f.GetValue(value), map, Serialized(f)));
				return copy;
			}
			return value;
		}

		static bool Serialized(FieldInfo f) { return !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)); }

		static bool Copied(Type element, bool serialized) { return typeof(Object).IsAssignableFrom(element) || (serialized && ByValue(element)); }

		/// <summary>A [Serializable] class of the game's (not a collection, delegate or generic type): Unity serialises it by value.</summary>
		static bool ByValue(Type type)
		{
			return type.IsClass && type.IsSerializable && !type.IsGenericType && type.Assembly != typeof(object).Assembly
				&& !typeof(Object).IsAssignableFrom(type) && !typeof(IEnumerable).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type);
		}

		/// <summary>
		/// What Unity's serialiser gives a new script object: serialised fields (public or [SerializeField]) that
		/// hold a string, an array, a List or a [Serializable] class start empty rather than null.
		/// </summary>
		internal static void InitSerializedFields(object target, int depth)
		{
			if (depth > 7) return;
			for (Type t = target.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				if (t.Assembly == typeof(Object).Assembly) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
					if (f.GetValue(target) != null || f.FieldType.IsValueType) continue;
					object value = EmptyValue(f.FieldType, depth);
					if (value != null) f.SetValue(target, value);
				}
			}
		}

		static object EmptyValue(Type type, int depth)
		{
			if (type == typeof(string)) return "";
			if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
			if (typeof(Object).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type.IsGenericType || !type.IsSerializable || typeof(Delegate).IsAssignableFrom(type)) return null;
			if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
			object value = Activator.CreateInstance(type, true);
			InitSerializedFields(value, depth + 1);
			return value;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		/// <summary>Active objects and enabled components of the type, the newest first, as the player finds them.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in GameObject.all.AsEnumerable().Reverse().ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && !c.destroyed && (!(c is Behaviour b) || b.enabled)) found.Add(c);
			}
			return found.ToArray();
		}
	}
}
