/*
 * Wraps a Unity Button so its click raises a parameterless C# event. Awake adds the listener, and
 * NotifyOnClick, which subclasses may override, raises the event.
 */
using UnityEngine;
using UnityEngine.UI;

/**
 * Value dialog button. 
 * */
[RequireComponent(typeof(Button))]
public class ValueDialogButton : MonoBehaviour {

	//delegate for this button
	public delegate void DoOnValueDialogButtonOnClick ();
	//event that is fired when a new value is set
    public event DoOnValueDialogButtonOnClick OnValueDialogButtonOnClick = () => { };

	protected virtual void Awake()
	{
		GetComponent<Button> ().onClick.AddListener (()=>{
			NotifyOnClick ();
		});
	}

    /**
     * Notify that there was an onclick
     * */
    protected virtual void NotifyOnClick()
    {
        if (OnValueDialogButtonOnClick != null)
        {
            OnValueDialogButtonOnClick();
        }
    }
}
