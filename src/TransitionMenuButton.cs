/*
 * Turns a UI button click into a call of the shared static OnTransitionMenuButtonOnClick delegate,
 * passing the menu name set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TransitionMenuButton : MonoBehaviour {

	public delegate void DoOnTransitionMenuButtonOnClick(string menuName);
	/// <summary>
	/// A plain static field rather than an event, seeded with an empty delegate so invoking it with
	/// no subscribers does nothing.
	/// </summary>
	public static DoOnTransitionMenuButtonOnClick OnTransitionMenuButtonOnClick = delegate(string menuName) {};
	
	[SerializeField] private string _menuToLoad;

	private UnityAction _onClickAction;
	
	//  Subscription Handlers

	void OnEnable() {
		
		if (_onClickAction == null) 
			_onClickAction = delegate() {
				OnTransitionMenuButtonOnClickAction();
			};
			
		GetComponent<Button>().onClick.AddListener(_onClickAction); 

	}

	void OnDisable() {
		
		GetComponent<Button>().onClick.RemoveListener (_onClickAction); 

	}
	
	//  Event Handlers
	
	void OnTransitionMenuButtonOnClickAction() { 
		OnTransitionMenuButtonOnClick(_menuToLoad); 
	}

}
