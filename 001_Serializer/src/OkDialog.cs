/*
 * Puts the message into the first child Text and queues a plain notice dialog. The dialog comes
 * inactive from DialogManager.GetDialog, so the Text is looked up among inactive children too.
 */
using UnityEngine;
using UnityEngine.UI;

public class OkDialog : Dialog<OkDialog>
{
	public void Show(string message)
	{
		GetComponentInChildren<Text>(true).text = message;
		SingletonBase<DialogManager>.Instance.QueueDialog(this);
	}
}
