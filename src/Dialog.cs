/*
 * Base class for every dialog. Callers get the show and close coroutines through GetShowRoutine
 * and GetCloseRoutine. Showing activates the object and plays the optional in animation on the
 * child DialogElement. Closing plays the out animation and then calls DestroyDialog, which
 * subclasses override to clean up before the base call destroys the game object.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class Dialog : MonoBehaviour {
	[SerializeField]
	protected AnimationScriptable _inAnimation;

	[SerializeField]
	protected AnimationScriptable _outAnimation;

	protected Dialog()
	{
	}

	protected virtual void Awake()
	{
	}

	protected virtual IEnumerator CloseRoutine()
	{
		if (this._outAnimation != null)
		{
			yield return base.StartCoroutine(this._outAnimation.AnimationRoutine(base.GetComponentInChildren<DialogElement>().transform, 0f, null, null, null));
		}
		// Runs only after the out animation coroutine has finished, so the object is never
		// destroyed mid-animation.
		this.DestroyDialog();
	}

	protected virtual void DestroyDialog()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public virtual IEnumerator GetCloseRoutine()
	{
		return this.CloseRoutine();
	}

	public virtual IEnumerator GetShowRoutine()
	{
		return this.ShowRoutine();
	}

	public virtual void CloseDialogWithBackButton()
	{
		SingletonBase<DialogManager>.Instance.CloseDialog();
	}

	protected virtual IEnumerator ShowRoutine()
	{
		if (!base.gameObject.activeInHierarchy)
		{
			base.gameObject.SetActive(true);
		}
		if (this._inAnimation != null)
		{
			yield return base.StartCoroutine(this._inAnimation.AnimationRoutine(base.GetComponentInChildren<DialogElement>().transform, 0f, null, null, null));
		}
		yield return null;
	}
}

/// <summary>
/// The self-referencing type parameter lets each subclass name its own type, as in
/// Dialog&lt;CoinPackDialog&gt;; it adds no members.
/// </summary>
public abstract class Dialog<T> : Dialog
where T : Dialog<T> {
	protected Dialog()
	{
	}
}
