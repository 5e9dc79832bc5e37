/*
 * The bar of menu buttons along the menu screens. Init wires each button to its menu; a click
 * asks the MenuHandler to move there and marks that button as the current one. MenuHandler calls
 * OnClick itself without navigating, to keep the marked button in step with the screen it shows,
 * and calls the static Show and Hide on the screens that have no bar. Hiding fades the bar out
 * and keeps its object active.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NavigationBarScript : MonoBehaviour
{
	[Serializable]
	public class Entry
	{
		public Utils.Menus menu;
		public Button button;
	}

	private static NavigationBarScript _current;

	[SerializeField]
	private Entry[] _entries;

	private bool _shown = true;

	private void Awake()
	{
		_current = this;
	}

	private void OnDestroy()
	{
		if (_current == this)
		{
			_current = null;
		}
	}

	public IEnumerator Init()
	{
		_current = this;
		if (_entries != null)
		{
			foreach (Entry entry in _entries)
			{
				if (entry == null || entry.button == null)
				{
					continue;
				}
				Entry clicked = entry;
				entry.button.onClick.RemoveAllListeners();
				entry.button.onClick.AddListener(() => OnClick(clicked.menu, clicked.button, true));
			}
		}
		Apply();
		yield return null;
	}

	public static void Show()
	{
		if (_current != null)
		{
			_current._shown = true;
			_current.Apply();
		}
	}

	public static void Hide()
	{
		if (_current != null)
		{
			_current._shown = false;
			_current.Apply();
		}
	}

	/// <summary>
	/// With navigate set, moves the menu to the given screen first and changes nothing if the
	/// MenuHandler refuses. The marked button (not clickable, as the current tab) is the clicked
	/// one when given, else the one that belongs to the menu.
	/// </summary>
	public void OnClick(Utils.Menus menu, Button clickedButton, bool navigate)
	{
		if (navigate)
		{
			MenuHandler menuHandler = FindObjectOfType<MenuHandler>();
			if (menuHandler == null || !menuHandler.TransitionToNextScreen(menu))
			{
				return;
			}
		}

		Button current = clickedButton;
		if (current == null && _entries != null)
		{
			foreach (Entry entry in _entries)
			{
				if (entry != null && entry.menu == menu)
				{
					current = entry.button;
					break;
				}
			}
		}

		if (_entries != null)
		{
			foreach (Entry entry in _entries)
			{
				if (entry != null && entry.button != null)
				{
					entry.button.interactable = entry.button != current;
				}
			}
		}
	}

	private void Apply()
	{
		CanvasGroup group = GetComponent<CanvasGroup>();
		if (group != null)
		{
			group.alpha = _shown ? 1f : 0f;
		}

		if (_entries != null)
		{
			foreach (Entry entry in _entries)
			{
				if (entry != null && entry.button != null)
				{
					entry.button.gameObject.SetActive(_shown);
				}
			}
		}
	}
}
