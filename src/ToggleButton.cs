/*
 * Base class for two-state image buttons: a click flips _isToggled, lets the subclass react, then
 * swaps the sprite. Subclasses set the initial state in InitToggle, which runs from Start after
 * the click listener is attached.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public abstract class ToggleButton : MonoBehaviour {
	
	[SerializeField] private Sprite _toggledSprite;
	[SerializeField] private Sprite _untoggledSprite;
	
	private UnityAction _onClickAction;
	
	//  Subscription Handlers

	protected void OnEnable() {
		
		// The delegate is created once and reused, so RemoveListener in OnDisable receives the
		// same instance that was added.
		if (_onClickAction == null) 
			_onClickAction = delegate() {
				OnToggleOnClick();
			};
       	
		GetComponent<Button>().onClick.AddListener(_onClickAction); 
		
	}
	
	protected void OnDisable() { 
	
		GetComponent<Button>().onClick.RemoveListener (_onClickAction); 
		
	}

	//  Unity Callbacks
	
	protected void Start() { InitToggle(); }
	
	//  Event Handlers

	protected void OnToggleOnClick() { 
		
		_isToggled = !_isToggled;
		OnToggleValueChange();
		UpdateToggleGraphics();
		
	}

	protected virtual void UpdateToggleGraphics() {
	
		GetComponent<Image>().sprite  = (_isToggled) ? _toggledSprite : _untoggledSprite;

	}

 	//  Implementation
	
	protected abstract void InitToggle();
	protected abstract void OnToggleValueChange();

	[SerializeField] protected bool _isToggled = true;

}
