/*
 * Turns a Unity Button click into an event that carries this button's true or false value, set in
 * the inspector.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class BooleanDialogButton : MonoBehaviour {
	[SerializeField]
	private bool _buttonValue;

	public BooleanDialogButton()
	{
	}

	/// <summary>
	/// The empty default handler means the event can be raised even when no dialog has subscribed.
	/// </summary>
	public event BooleanDialogButton.DoOnBooleanDialogButtonOnClick OnBooleanDialogButtonOnClick = delegate(bool buttonValue)
	{
	};

	private void Awake()
	{
		base.GetComponent<Button>().onClick.AddListener(() => this.NotifyOnClick());
	}

	private void NotifyOnClick()
	{
		if (this.OnBooleanDialogButtonOnClick != null)
		{
			this.OnBooleanDialogButtonOnClick(this._buttonValue);
		}
	}

	public delegate void DoOnBooleanDialogButtonOnClick(bool buttonValue);
}
