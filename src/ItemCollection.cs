/*
 * The collectable items of a mission arena: each child object is one item. When a car touches an
 * item, the item disappears and every delegate added through AddDelegate is called once (the scene
 * counts the item towards the mission). Items carry a small forwarding component, added in Awake,
 * that reports their trigger contacts here.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemCollection : MonoBehaviour
{
	public delegate void ItemCollected();

	private readonly List<ItemCollected> _onCollected = new List<ItemCollected>();

	/// <summary>
	/// Adds a listener for collected items; adding the same one twice keeps one.
	/// </summary>
	public void AddDelegate(ItemCollected onCollected)
	{
		if (onCollected != null && !_onCollected.Contains(onCollected))
		{
			_onCollected.Add(onCollected);
		}
	}

	private void Awake()
	{
		foreach (Transform item in transform)
		{
			if (item.GetComponent<CollectableItem>() == null)
			{
				item.gameObject.AddComponent<CollectableItem>().collection = this;
			}
		}
	}

	private void Collect(CollectableItem item, Collider2D other)
	{
		if (!item.gameObject.activeSelf || other.GetComponentInParent<CarBehavior>() == null)
		{
			return;
		}

		item.gameObject.SetActive(false);
		foreach (ItemCollected onCollected in new List<ItemCollected>(_onCollected))
		{
			onCollected();
		}
	}

	/// <summary>
	/// Sits on each item and hands its trigger contacts to the collection.
	/// </summary>
	private class CollectableItem : MonoBehaviour
	{
		public ItemCollection collection;

		private void OnTriggerEnter2D(Collider2D other)
		{
			if (collection != null)
			{
				collection.Collect(this, other);
			}
		}
	}
}
