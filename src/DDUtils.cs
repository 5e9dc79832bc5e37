/*
 * Small shared helpers: a priority queue that hands out the value with the lowest key first, the
 * device list the safe-zone layout can be forced to in debug builds, and an inspector attribute
 * that marks a serialized field as shown but not editable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class DDUtils
{
	/// <summary>
	/// Keeps its entries ordered by key; entries with equal keys leave in the order they were added.
	/// </summary>
	public class PriorityQueue<TKey, TValue>
	{
		private readonly List<KeyValuePair<TKey, TValue>> _entries = new List<KeyValuePair<TKey, TValue>>();
		private readonly IComparer<TKey> _comparer = Comparer<TKey>.Default;

		public void Add(KeyValuePair<TKey, TValue> entry)
		{
			int index = _entries.Count;
			while (index > 0 && _comparer.Compare(_entries[index - 1].Key, entry.Key) > 0)
			{
				index--;
			}
			_entries.Insert(index, entry);
		}

		/// <summary>
		/// Removes the entry with the lowest key and returns its value.
		/// </summary>
		public TValue DequeueValue()
		{
			if (_entries.Count == 0)
			{
				throw new InvalidOperationException("The priority queue is empty.");
			}
			TValue value = _entries[0].Value;
			_entries.RemoveAt(0);
			return value;
		}
	}

	public enum Devices
	{
		None
	}

	/// <summary>
	/// The safe-zone layout's device override: DDDatabase.Init sets it in debug builds so the
	/// layout can be tried as on a given device; None means the real screen is used.
	/// </summary>
	public class SafeZoneRectAdvanced
	{
		public static Devices _ForcedDevice = Devices.None;
	}

	/// <summary>
	/// Marks a serialized field that the inspector shows for reading only.
	/// </summary>
	public class ReadOnlyInInspector : PropertyAttribute
	{
	}
}
