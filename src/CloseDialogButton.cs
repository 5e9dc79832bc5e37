/*
 * When the Button on the same object is clicked, closes the current dialog through DialogManager.
 * Subclasses can override either virtual method.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CloseDialogButton : MonoBehaviour {
	public CloseDialogButton()
	{
	}

	protected virtual void Awake()
	{
		base.GetComponent<Button>().onClick.AddListener(() => this.OnCloseDialogButtonOnClick());
	}

	protected virtual void OnCloseDialogButtonOnClick()
	{
		SingletonBase<DialogManager>.Instance.CloseDialog();
	}
}
