/*
 * Singleton that keeps one menu active at a time and builds menus from the _menus prefab list by
 * their exact type. Init must run before GetMenu because it creates the cache dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : SingletonBase<MenuManager>
{
	/// <summary>
	/// Используется для хранения объекта меню всего окна вплоть до Popup, Toast или Alert
	/// Можно добавить сюда меню которое кешируется
	/// </summary>
	[SerializeField]
	private Menu[] _menus;
	
	/// <summary>
	/// Используется в методе Init
	/// Для задания кеширования меню.
	/// </summary>
	Dictionary<Type, Menu> _cachedMenus;

	Stack<Menu> _menuHistory = new Stack<Menu>();
	Menu _activeMenu;

	public IEnumerator Init()
	{
		_cachedMenus = new Dictionary<Type, Menu>();
		yield return null;
	}

	/// <summary>
	/// Shows the most recent history entry directly, without closing or replacing _activeMenu.
	/// </summary>
	public void Back()
	{
		if (_menuHistory.Count == 0)
			return;
		Menu thatMenu = _menuHistory.Pop();
		thatMenu.ShowMenu(null);
	}

	public void ShowMenu(Menu menu)
	{
		// The new menu is shown only from the old menu's close callback, so the old out animation
		// finishes first, and _activeMenu changes at that moment.
		if (_activeMenu != null)
		{
			_menuHistory.Push(_activeMenu);
			_activeMenu.CloseMenu(() =>
			{
				_activeMenu = menu;
				menu.ShowMenu();
			});
		}
		else
		{
			_activeMenu = menu;
			_activeMenu.ShowMenu();
		}
	}

	/// <summary>
	/// Ищет в кешируемых ссылках, и совпадение по типу, если не находит, инициализирует новое меню играючи с ним.
	/// </summary>
	public T GetMenu<T>() where T : Menu<T>
	{
		// The cache holds the instances created below, not entries from _menus.
		if (_cachedMenus.ContainsKey(typeof(T)))
		{
			return _cachedMenus[typeof(T)] as T;
		}

		Type thisType = typeof(T);
		for (int i = 0; i < _menus.Length; i++)
		{
			// Matches the exact runtime type, so an entry of a subclass is not returned for its
			// base T.
			if (_menus[i].GetType() == thisType)
			{
				GameObject obj = Instantiate(_menus[i].gameObject, Vector3.zero, Quaternion.identity);
				
				// Only menus that stay alive on close are cached; later calls for T return that
				// cached instance instead of a new instance. If no entry matches, the method
				// returns null.
				if (_menus[i].DestroyOnClose == false)
					_cachedMenus.Add(thisType, obj.GetComponent<T>());
				
				return obj.GetComponent<T>();
			}
		}

		return null;
	}
}
