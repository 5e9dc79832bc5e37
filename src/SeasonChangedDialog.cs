/*
 * Shows a season notice with a title and a description. The optional callback runs when the dialog
 * is destroyed, so it runs on every way of closing.
 */
using UnityEngine;
using UnityEngine.UI;

public class SeasonChangedDialog : Dialog<SeasonChangedDialog>
{
	[SerializeField] Text _title;
	[SerializeField] Text _desc;

	[SerializeField] ThemedSpriteChanger themedObject;

	public delegate void OnClickOK();
	OnClickOK _del = null;

	public void Show(string message, string desc, OnClickOK del = null, bool useTheme = false)
	{
		_title.text = message;
		_desc.text = desc;

		// A null del leaves any callback stored by an earlier Show in place.
		if (del != null)
			_del = del;
		
		SingletonBase<DialogManager>.Instance.QueueDialog(this);
	}

	protected override void DestroyDialog()
	{
		// Runs before the base destruction, so the callback still sees this dialog.
		if (_del != null)
			_del();

		base.DestroyDialog();
	}
}
