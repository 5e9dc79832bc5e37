/*
 * Routes its Button's clicks to the handler of the parent MenuScreenBase, which transitions to the
 * previous screen. It keeps one listener delegate, adds it on enable and removes it on disable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MenuBackButton : MonoBehaviour {
	UnityEngine.Events.UnityAction _onclickAction;

	/// <summary>
	/// Подписывает события на объект
	/// </summary>
	void OnEnable(){
		if (_onclickAction == null) {
			_onclickAction = () => {
				OnMenuBackButtonOnClick ();
			};
		}

		SubscribeToButtonEvents(true);
	}

	/// <summary>
	/// Отписывает события с объекта
	/// </summary>
	void OnDisable(){
		SubscribeToButtonEvents(false);
	}

	void SubscribeToButtonEvents(bool subscribe){
		Button button = this.GetComponent<Button>();
		if (button != null) {
			// Removing first means repeated enables leave a single registration.
			button.onClick.RemoveListener(_onclickAction);
			if (subscribe) {
				button.onClick.AddListener(_onclickAction);
			}
		}
	}

	private void OnMenuBackButtonOnClick(){
		
		MenuHandler controller = this.GetComponentInParent<MenuScreenBase>().MenuHandlerScript;

		if (controller != null) {
			controller.TransitionToPreviousScreen();
		}
	}
}
