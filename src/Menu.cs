/*
 * Base for animated menus. ShowMenu and CloseMenu run coroutines that play an optional
 * AnimationScriptable on the transform of the MenuBackground child and then call the caller's
 * callback. On close they also destroy or deactivate the object, depending on _destroyOnClose.
 * Subclasses can override any step, and the Get routines return unstarted routines without
 * callbacks for a caller to run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class Menu : MonoBehaviour
{
	[SerializeField]
	protected AnimationScriptable _inAnimation;

	[SerializeField] 
	protected AnimationScriptable _outAnimation;

	IEnumerator _animationRoutine;
	
	[SerializeField]
	protected bool _destroyOnClose = false;
		
	public bool DestroyOnClose
	{
		get { return _destroyOnClose; }
	}

	protected virtual void Awake(){
	}

	public virtual void ShowMenu(Action OnShowCompleteCallback = null)
	{
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		StartCoroutine(ShowRoutine(OnShowCompleteCallback));
	}

	public virtual void CloseMenu(Action OnCloseCompleteCallback = null)
	{
		StartCoroutine(CloseRoutine(OnCloseCompleteCallback));
	}

	public virtual IEnumerator GetShowRoutine()
	{
		return ShowRoutine();
	}

	public virtual IEnumerator GetCloseRoutine()
	{
		return CloseRoutine();
	}

	/// <summary>
	/// Управление инアниммацией состоит из активации объекта в котором Menu установлен, и запуска ScriptableObject анимации для MenuBackground
	/// Для других анимаций можно заюзать методы родителя, или переопределить их.
	/// </summary>
	/// <param name="OnShowCompleteCallback"></param>
	/// <returns></returns>
	protected virtual IEnumerator ShowRoutine(Action OnShowCompleteCallback = null)
	{
		if (!gameObject.activeInHierarchy)
		{
			gameObject.SetActive(true);	
		}

		// With no in animation the callback runs in the same frame; otherwise it waits for the
		// animation to finish.
		if (_inAnimation != null)
		{
			yield return StartCoroutine(_inAnimation.AnimationRoutine(GetComponentInChildren<MenuBackground>().transform, 0f, null, null, null));
		}

		if (OnShowCompleteCallback != null)
		{
			OnShowCompleteCallback();
		}
	}

	/// <summary>
	/// Аналогично методу ShowRoutine, но на закрытии команда выключает Menu объект
	/// </summary>
	/// <param name="OnCloseCompleteCallback"></param>
	/// <returns></returns>
	protected virtual IEnumerator CloseRoutine(Action OnCloseCompleteCallback = null)
	{
		if (_outAnimation != null)
		{
			yield return StartCoroutine(_outAnimation.AnimationRoutine(GetComponentInChildren<MenuBackground>().transform, 0f, null, null, null));
		}

		// The callback runs before this object is destroyed or disabled. This lets MenuManager
		// start the next menu from it, and since that menu runs its own coroutine, disabling this
		// object does not cut it off.
		if (OnCloseCompleteCallback != null)
		{
			OnCloseCompleteCallback();
		}

		if (_destroyOnClose)
		{
			DestroyMenu();
		}
		else
		{
			DisableMenu();
		}
	}

	/// <summary>
	/// убить юи
	/// </summary>
	protected virtual void DestroyMenu()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// выключить юи
	/// </summary>
	protected virtual void DisableMenu()
	{
		gameObject.SetActive(false);
	}
}


/// <summary>
/// That is base class that every menu should inherit
/// </summary>
/// <typeparam name="T"></typeparam>
public abstract class Menu<T> : Menu where T : Menu<T>
{
}
