/*
 * Content of a button that reacts when the button can or can't be used: while enabled it watches the
 * Button above it and calls OnButtonInteractable whenever its interactable state changes.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class DisablingButtonContent : MonoBehaviour
{
	private Button _button;
	private bool _isInteractable;

	protected virtual void OnEnable()
	{
		_button = GetComponentInParent<Button>();
		_isInteractable = _button == null || _button.interactable;
		if (!_isInteractable)
		{
			OnButtonInteractable(false);
		}
	}

	protected virtual void OnDisable()
	{
	}

	private void LateUpdate()
	{
		if (_button == null || _button.interactable == _isInteractable)
		{
			return;
		}
		_isInteractable = _button.interactable;
		OnButtonInteractable(_isInteractable);
	}

	protected abstract void OnButtonInteractable(bool isInteractable);
}
