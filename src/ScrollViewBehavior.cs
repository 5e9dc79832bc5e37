/*
 * A horizontal picker that shows one item at a time with its neighbours beside it. The subclass
 * builds the list (CreateList sets itemCount and the listener) and hands out the item objects by
 * index (ObjectAtIndex); this base places the items within reach of the current one under the
 * content transform, hides the rest (ObjectHidden), moves between items and tells the listener
 * which item was landed on. Moves come from GoToItem and, while inputControlEnabled, from the
 * previous/next buttons. touchEnabled and allowTouchFromAnywhere are the touch settings that the
 * menus switch while a popup or dialog is up.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public abstract class ScrollViewBehavior : MonoBehaviour
{
	public interface Listener
	{
		void ItemSelected(GameObject item, ScrollViewBehavior sender);
	}

	/// <summary>
	/// Label under the picker; the listener writes the selected item's name into it.
	/// </summary>
	public Text currentItemName;

	public bool touchEnabled = true;
	public bool inputControlEnabled = true;
	/// <summary>
	/// When set, a drag anywhere on screen moves this view, not only a drag that starts on it.
	/// </summary>
	public bool allowTouchFromAnywhere = false;

	[SerializeField]
	protected RectTransform _content;

	/// <summary>
	/// Distance between the centres of two neighbouring items.
	/// </summary>
	[SerializeField]
	protected float _itemSpacing = 300f;

	/// <summary>
	/// Items kept placed on each side of the current one.
	/// </summary>
	[SerializeField]
	protected int _itemsShownPerSide = 1;

	/// <summary>
	/// Items passed per second while moving to another item.
	/// </summary>
	[SerializeField]
	protected float _scrollSpeed = 8f;

	[SerializeField]
	private string _previousItemButton = "Previous";

	[SerializeField]
	private string _nextItemButton = "Next";

	protected Listener listener;
	protected int itemCount;

	private int _currentItem;
	private int _targetItem;
	/// <summary>
	/// Where the view stands, in items: 2.5 is halfway between items 2 and 3.
	/// </summary>
	private float _position;
	private bool _moving;
	private Dictionary<int, GameObject> _placedItems = new Dictionary<int, GameObject>();

	public int ItemCount
	{
		get { return itemCount; }
	}

	/// <summary>
	/// Setting it jumps to the item without telling the listener.
	/// </summary>
	public int CurrentItem
	{
		get { return _currentItem; }
		set
		{
			_currentItem = ClampIndex(value);
			_targetItem = _currentItem;
			_position = _currentItem;
			_moving = false;
		}
	}

	public abstract void CreateList();

	public abstract GameObject ObjectAtIndex(int index, bool loadIfNotInCache);

	public abstract void ObjectHidden(GameObject item);

	protected virtual void Start()
	{
		CreateList();
		ItemCountChanged();
		PlaceItems();
	}

	private void Update()
	{
		ScrollUpdate();
	}

	/// <summary>
	/// One frame of the view: reads the previous/next buttons, moves towards the target item,
	/// tells the listener on arrival and places the items.
	/// </summary>
	public virtual void ScrollUpdate()
	{
		if (inputControlEnabled && !_moving && itemCount > 0)
		{
			if (Input.GetButtonDown(_previousItemButton))
			{
				GoToItem(_currentItem - 1);
			}
			else if (Input.GetButtonDown(_nextItemButton))
			{
				GoToItem(_currentItem + 1);
			}
		}

		if (_moving)
		{
			float step = _scrollSpeed * Time.unscaledDeltaTime;
			_position = StepTowards(_position, _targetItem, step);
			if (_position == _targetItem)
			{
				Arrive();
			}
		}

		PlaceItems();
	}

	/// <summary>
	/// Moves to the item, sliding there when animate is set, and tells the listener once there.
	/// </summary>
	public void GoToItem(int index, bool animate = true)
	{
		if (itemCount <= 0)
		{
			return;
		}

		_targetItem = ClampIndex(index);
		if (!animate || _position == _targetItem)
		{
			Arrive();
			PlaceItems();
		}
		else
		{
			_moving = true;
		}
	}

	/// <summary>
	/// Stops a slide in progress on the item nearest to where the view stands, so nothing moves
	/// behind a popup or dialog that is about to open.
	/// </summary>
	public void CancelAllTouches()
	{
		if (_moving && itemCount > 0)
		{
			_targetItem = ClampIndex(Mathf.RoundToInt(_position));
			Arrive();
			PlaceItems();
		}
	}

	/// <summary>
	/// Takes every placed item out of the view and goes back to the first item; subclasses then
	/// rebuild their items.
	/// </summary>
	public void Refresh()
	{
		HideAllItems();
		CurrentItem = 0;
	}

	/// <summary>
	/// Call after itemCount changed: keeps the current item inside the list and hides the items
	/// past its end.
	/// </summary>
	public void ItemCountChanged()
	{
		_currentItem = ClampIndex(_currentItem);
		_targetItem = ClampIndex(_targetItem);
		_position = Mathf.Clamp(_position, 0f, Mathf.Max(0, itemCount - 1));

		List<int> gone = new List<int>();
		foreach (int index in _placedItems.Keys)
		{
			if (index >= itemCount)
			{
				gone.Add(index);
			}
		}
		foreach (int index in gone)
		{
			HideItem(index);
		}
	}

	private void Arrive()
	{
		_moving = false;
		_position = _targetItem;
		_currentItem = _targetItem;

		if (listener != null)
		{
			GameObject item = ObjectAtIndex(_currentItem, true);
			if (item != null)
			{
				listener.ItemSelected(item, this);
			}
		}
	}

	private void PlaceItems()
	{
		if (itemCount <= 0)
		{
			return;
		}

		int centre = Mathf.RoundToInt(_position);
		int first = Mathf.Max(0, centre - _itemsShownPerSide);
		int last = Mathf.Clamp(centre + _itemsShownPerSide, 0, itemCount - 1);

		List<int> outOfReach = new List<int>();
		foreach (int index in _placedItems.Keys)
		{
			if (index < first || index > last)
			{
				outOfReach.Add(index);
			}
		}
		foreach (int index in outOfReach)
		{
			HideItem(index);
		}

		Transform parent = _content != null ? _content : transform;
		for (int i = first; i <= last; i++)
		{
			GameObject item = ObjectAtIndex(i, true);
			if (item == null)
			{
				continue;
			}

			if (item.transform.parent != parent)
			{
				item.transform.SetParent(parent, false);
			}
			if (!item.activeSelf)
			{
				item.SetActive(true);
			}
			Vector3 position = item.transform.localPosition;
			position.x = (i - _position) * _itemSpacing;
			item.transform.localPosition = position;
			_placedItems[i] = item;
		}
	}

	private void HideItem(int index)
	{
		GameObject item = _placedItems[index];
		_placedItems.Remove(index);
		// A destroyed item reads as null and needs no hiding.
		if (item != null)
		{
			item.SetActive(false);
			ObjectHidden(item);
		}
	}

	private void HideAllItems()
	{
		foreach (int index in new List<int>(_placedItems.Keys))
		{
			HideItem(index);
		}
	}

	private int ClampIndex(int index)
	{
		if (itemCount <= 0)
		{
			return 0;
		}
		return Mathf.Clamp(index, 0, itemCount - 1);
	}

	/// <summary>
	/// value moved towards target by at most maxStep, landing exactly on it.
	/// </summary>
	private static float StepTowards(float value, float target, float maxStep)
	{
		float delta = target - value;
		return Mathf.Abs(delta) <= maxStep ? target : value + Mathf.Sign(delta) * maxStep;
	}
}
