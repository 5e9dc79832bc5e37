/*
 * Shows a message in a dialog whose in and out animations can be swapped at runtime.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestDialog : Dialog<TestDialog>
{
	/// <summary>
	/// Replaces the base _inAnimation and _outAnimation. Call this before Show so the opening uses
	/// the new ones.
	/// </summary>
	public void SetAnimations(AnimationScriptable inAnim, AnimationScriptable outAnim)
	{
		_inAnimation = inAnim;
		_outAnimation = outAnim;
	}

	public void Show(string message)
	{
		GetComponentInChildren<Text>().text = message;
		SingletonBase<DialogManager>.Instance.QueueDialog(this);
	}
}
