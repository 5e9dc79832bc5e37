/*
 * Shows the starter pack offer. Both the main button and the close button advance the first-time
 * flow from phase 31 to 32, log it and save, and the close button also raises a navigation event
 * to the IAP shop. ShowRoutine hides the listed objects and the main button, plays the dialog
 * animation, then staggers the element animations. The main button becomes interactable only after
 * all of them complete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class StarterPackSpecialOfferDialog : Dialog<StarterPackSpecialOfferDialog>
{
	[SerializeField] protected Button _button;
	[SerializeField] protected Button _closeButton;
	
	[SerializeField] private List<GameObject> SetActiveFalse;
	
	public delegate void OnClickYes();
	public delegate void OnClickNo();

	public void Show()
	{
		// Listeners are added on every call to Show.
		_closeButton.onClick.AddListener(() => { 
			DDSportsEventManager.AddSportsEvent(DDSportsEvents.Navigate, Utils.Menus.IAPShop);

			// Only phase 31 advances. After the first click moves it to 32, further clicks on
			// either button change nothing.
			if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 31)
			{
				SingletonBase<GameManager>.Instance.PlayerData.gamePhase += 1;
				// Logs the new phase, 32, after the increment.
				SingletonBase<AnalyticsManager>.Instance.LogFirstTimeFlow(SingletonBase<GameManager>.Instance.PlayerData.gamePhase);
				SingletonBase<GameManager>.Instance.SaveGame();
			}
		});

		_button.onClick.AddListener(() => {
			if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 31)
			{
				SingletonBase<GameManager>.Instance.PlayerData.gamePhase += 1;
				SingletonBase<AnalyticsManager>.Instance.LogFirstTimeFlow(SingletonBase<GameManager>.Instance.PlayerData.gamePhase);
				SingletonBase<GameManager>.Instance.SaveGame();
			}
		});

		SingletonBase<DialogManager>.Instance.QueueDialog(this);
	}

	protected override IEnumerator ShowRoutine()
	{
		if (!gameObject.activeInHierarchy)
			gameObject.SetActive(true);	
			
		foreach(GameObject Go in SetActiveFalse)
		{
			Go.SetActive(false);
		}
		
		// Hidden and disabled until the last element animation callback enables it.
		_button.gameObject.SetActive(false);
		_button.interactable = false;

		if (_inAnimation != null)
			yield return StartCoroutine(_inAnimation.AnimationRoutine(GetComponentInChildren<DialogElement>().transform));

		int animationsCompleted = 0;
		AnimatedElement[] animatedElements = GetComponentsInChildren<AnimatedElement>(true);

		for (int i = 0; i < animatedElements.Length; i += 1)
			StartCoroutine(animatedElements[i].GetInAnimation(i * 0.15f, null, null, () =>
			{
				animationsCompleted += 1;
				if (animationsCompleted >= animatedElements.Length)
					_button.interactable = true;
			}));

		yield return null;
	}
}
