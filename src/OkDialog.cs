/*
 * Puts the message into the first child Text and queues a plain notice dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class OkDialog : Dialog<OkDialog>
{
	public void Show(string message)
	{
		GetComponentInChildren<Text>().text = message;
		SingletonBase<DialogManager>.Instance.QueueDialog(this);
	}
}
