/*
 * Turns the device's key presses into the game's KeyDown event once Init has run. The only key
 * read is the Android back button, which Unity reports as the "Cancel" button (the Escape key);
 * menus and the game UI listen for it. Back and BACK_BUTTON are two names for the same key.
 */
using System;
using System.Collections;
using UnityEngine;

public class InputManager : SingletonBase<InputManager>
{
	public enum Keys
	{
		BACK_BUTTON,
		Back = BACK_BUTTON
	}

	public static event Action<Keys> KeyDown;

	private const string BackButtonName = "Cancel";

	private bool _active;

	public IEnumerator Init()
	{
		_active = true;
		yield return null;
	}

	private void Update()
	{
		if (!_active)
		{
			return;
		}

		if (Input.GetButtonDown(BackButtonName))
		{
			RaiseKeyDown(Keys.BACK_BUTTON);
		}
	}

	private static void RaiseKeyDown(Keys key)
	{
		Action<Keys> handler = KeyDown;
		if (handler != null)
		{
			handler(key);
		}
	}
}
