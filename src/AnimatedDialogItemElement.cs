/*
 * Plays an optional in animation on this object's own transform. GetShowRoutine returns the
 * routine for the caller to run, or null when no animation is set; Show starts it at once.
 */
using System.Collections;
using UnityEngine;

public class AnimatedDialogItemElement : MonoBehaviour {
	[SerializeField]
	protected AnimationScriptable _inAnimation;

	public AnimatedDialogItemElement()
	{
	}

	public IEnumerator GetShowRoutine()
	{
		if (this._inAnimation != null)
		{
			return this._inAnimation.AnimationRoutine(base.transform, 0f, null, null, null);
		}
		return null;
	}

	public void Show()
	{
		if (this._inAnimation != null)
		{
			base.StartCoroutine(this._inAnimation.AnimationRoutine(base.transform, 0f, null, null, null));
		}
	}
}
