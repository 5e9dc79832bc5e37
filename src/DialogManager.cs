/*
 * Makes and shows the game's dialogs one at a time. GetDialog clones the dialog prefab of the asked
 * type under this manager, which survives scene loads, active as the prefab is, so the caller can
 * fill it and find its parts. The dialog's Show then queues it: the first queued dialog opens at
 * once and the rest wait hidden.
 * CloseDialog plays the open dialog's close routine (which destroys it) and then opens the next
 * one in the queue. The back button goes to the open dialog first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogManager : SingletonBase<DialogManager>
{
	/// <summary>
	/// One prefab per dialog type; GetDialog picks the one whose type is exactly the asked type.
	/// </summary>
	[SerializeField]
	private Dialog[] _dialogs;

	private Queue<Dialog> _queue = new Queue<Dialog>();
	private Dialog _openDialog;
	private bool _closing;

	public IEnumerator Init()
	{
		_queue.Clear();
		_openDialog = null;
		_closing = false;
		yield return null;
	}

	/// <summary>
	/// A new active copy of the prefab for T, or null (logged) when there is none. Active, because a
	/// dialog's Show looks up its parts with GetComponentInChildren, which skips inactive objects.
	/// </summary>
	public T GetDialog<T>() where T : Dialog
	{
		if (_dialogs != null)
		{
			for (int i = 0; i < _dialogs.Length; i++)
			{
				if (_dialogs[i] != null && _dialogs[i].GetType() == typeof(T))
				{
					T dialog = Instantiate((T)_dialogs[i], transform);
					dialog.gameObject.SetActive(true);
					return dialog;
				}
			}
		}

		Debug.LogError("DialogManager: no dialog prefab of type " + typeof(T).Name);
		return null;
	}

	/// <summary>
	/// Opens the dialog now if none is open, else after the ones already waiting. A dialog that is
	/// already open or waiting is not queued twice.
	/// </summary>
	public void QueueDialog(Dialog dialog)
	{
		if (dialog == null || dialog == _openDialog || _queue.Contains(dialog))
		{
			return;
		}

		_queue.Enqueue(dialog);
		if (_openDialog == null && !_closing)
		{
			OpenNextDialog();
		}
		// A dialog that waits stays hidden until its show routine activates it.
		if (dialog != _openDialog)
		{
			dialog.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Closes the open dialog; does nothing when none is open or it is already closing.
	/// </summary>
	public void CloseDialog()
	{
		if (_openDialog == null || _closing)
		{
			return;
		}

		StartCoroutine(CloseRoutine(_openDialog));
	}

	/// <summary>
	/// Hands the back button to the open dialog, which decides what it means (most close, some
	/// ignore it). True when a dialog was open, so the press is used up.
	/// </summary>
	public bool CloseDialogWithBackButton()
	{
		if (_openDialog == null)
		{
			return false;
		}

		if (!_closing)
		{
			_openDialog.CloseDialogWithBackButton();
		}
		return true;
	}

	private void Update()
	{
		// An open dialog destroyed by other means than CloseDialog (with its owner, say) reads as
		// null here; the queue then moves on.
		if (!_closing && _openDialog == null && _queue.Count > 0)
		{
			OpenNextDialog();
		}
	}

	private IEnumerator CloseRoutine(Dialog dialog)
	{
		_closing = true;
		yield return StartCoroutine(dialog.GetCloseRoutine());
		_closing = false;

		if (_openDialog == dialog)
		{
			_openDialog = null;
		}
		OpenNextDialog();
	}

	private void OpenNextDialog()
	{
		while (_queue.Count > 0)
		{
			Dialog next = _queue.Dequeue();
			// A waiting dialog may have been destroyed with its scene or by its owner.
			if (next == null)
			{
				continue;
			}

			_openDialog = next;
			StartCoroutine(next.GetShowRoutine());
			return;
		}
	}
}
