/*
 * A pool of copies of one template object that grows when it runs dry. A pooled object is free
 * while it is inactive: AcquireObject activates and hands out a free one, and the user deactivates
 * it when done (after its sound or splash has played), which returns it to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Utils
{
	public class DynamicGameObjectPool
	{
		private readonly GameObject _template;
		private readonly int _growBy;
		private readonly Transform _parent;
		private readonly List<GameObject> _objects = new List<GameObject>();

		/// <summary>
		/// Makes initialSize inactive copies of template under parent; each time no copy is free,
		/// growBy more are made (at least one).
		/// </summary>
		public DynamicGameObjectPool(GameObject template, int initialSize, int growBy, Transform parent)
		{
			_template = template;
			_growBy = Mathf.Max(1, growBy);
			_parent = parent;
			Grow(initialSize);
		}

		public GameObject AcquireObject()
		{
			// Copies destroyed along with their scene are dropped from the pool.
			_objects.RemoveAll(o => o == null);

			foreach (GameObject pooled in _objects)
			{
				if (!pooled.activeSelf)
				{
					pooled.SetActive(true);
					return pooled;
				}
			}

			int first = _objects.Count;
			Grow(_growBy);
			GameObject acquired = _objects[first];
			acquired.SetActive(true);
			return acquired;
		}

		private void Grow(int count)
		{
			for (int i = 0; i < count; i++)
			{
				GameObject copy = Object.Instantiate(_template, _parent);
				copy.SetActive(false);
				_objects.Add(copy);
			}
		}
	}
}
