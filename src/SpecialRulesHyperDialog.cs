/*
 * Shows a reward prompt with the coin amount, a yes/no choice and a 12-second countdown that
 * answers no by itself when it runs out. Show fills the text, wires the buttons and queues the
 * dialog. ShowRoutine plays the element animations with the bobblehead first, and Update ticks the
 * countdown. Every answer goes through OnBooleanButtonOnClick, which runs the matching callback
 * and asks the DialogManager to close. CloseRoutine then plays the out-animations, and
 * DestroyDialog unsubscribes the buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpecialRulesHyperDialog : Dialog<SpecialRulesHyperDialog>
{
	public delegate void OnClickYes();
	public delegate void OnClickNo();
	
	OnClickYes DoOnClickYes = null;
	OnClickNo DoOnClickNo = null;
	
	[SerializeField] GameObject bobblehead;
	[SerializeField] GameObject BG;
	[SerializeField] GameObject OKButton;
	[SerializeField] Text coinAmount;
	[SerializeField] Text time;
	
	/// <summary>
	/// Countdown in seconds. Once it goes below zero, Update stops changing it and stops updating
	/// the label.
	/// </summary>
	float timeinseconds = 12;
	string timeLeft = string.Empty;
	
	AnimatedElement bobbleheadAE;
	/// <summary>
	/// Set by any answer, so the countdown running out afterwards cannot call the no callback a
	/// second time.
	/// </summary>
	bool inputGivenAlready = false;
	
	//Show, open the popup
	public void Show(string message, OnClickYes onYes, OnClickNo onNo)
	{
		coinAmount.text = "+" + message;
		bobbleheadAE = bobblehead.GetComponent<AnimatedElement>();
		SubscribeToButtons(true);
		DoOnClickYes = onYes;
		DoOnClickNo = onNo;
		timeLeft = SingletonBase<LocalizationManager>.Instance.GetString("time_left");
		inputGivenAlready = false;
		SingletonBase<DialogManager>.Instance.QueueDialog(this);
	}
	
	//Subscribe to the buttons
	private void SubscribeToButtons(bool subscribe)
	{
		// Without includeInactive, only buttons active at this moment are found. Removing before
		// adding keeps one subscription per button if Show runs again, and passing false only
		// removes.
		BooleanDialogButton[] buttons = GetComponentsInChildren<BooleanDialogButton>();
		foreach(BooleanDialogButton button in buttons)
		{
			button.OnBooleanDialogButtonOnClick -= OnBooleanButtonOnClick;

			if (subscribe)
				button.OnBooleanDialogButtonOnClick += OnBooleanButtonOnClick;
		}
	}

	//OK or Cancel buttons, close the dialog
	protected void OnBooleanButtonOnClick(bool buttonValue)
	{	
		if (inputGivenAlready)
			return;
		inputGivenAlready = true;
		
		if (buttonValue)
		{
			if (DoOnClickYes != null)
				DoOnClickYes();
		}
		// Cancel was pressed
		else
		{
			if (DoOnClickNo != null)
				DoOnClickNo();
		}
		
		SingletonBase<DialogManager>.Instance.CloseDialog();
	}

	//destroy the popup
	protected override void DestroyDialog()
	{
		SubscribeToButtons(false);
		base.DestroyDialog();
	}

	//custom popup in
	protected override IEnumerator ShowRoutine()
	{
		if (!gameObject.activeInHierarchy)
			gameObject.SetActive(true);
		
		bobblehead.SetActive(false);
		BG.SetActive(false);
		OKButton.SetActive(false);
		
		int animationsCompleted = 0;
		AnimatedElement[] animatedElements = GetComponentsInChildren<AnimatedElement>(true);
		List<AnimatedElement> newanimatedElements = new List<AnimatedElement>(animatedElements);
		
		//move the bobblehead to the front
		int index = 0;
		AnimatedElement temp = null;
		
		for (int i = 0; i < newanimatedElements.Count; i++)
		{
			// Finds bobbleheadAE and moves it to index 0, so it animates first with a delay of 0.
			if(newanimatedElements[i] == bobbleheadAE)
			{
				temp = newanimatedElements[i];
				index = i;
			}
		}
		
		newanimatedElements.RemoveAt(index);
		newanimatedElements.Insert(0, temp);
		
		// Each in-animation is awaited before the next one starts, and delay i * 0.15 is passed
		// in, so the element at index 2 gets 0.3 s.
		for (int i = 0; i < newanimatedElements.Count; i += 1)
			yield return StartCoroutine(newanimatedElements[i].GetInAnimation(i * 0.15f, null, null, () =>
			{
				animationsCompleted += 1;
			}));
		yield return null;
	}

	//custom popup out 
	protected override IEnumerator CloseRoutine()
	{
		int animationsCompleted = 0;
		AnimatedElement[] animatedElements = GetComponentsInChildren<AnimatedElement>(true);
		
		for (int i = 0; i < animatedElements.Length; i += 1)
		{
			// Out-animations run one after another with delay i * 0.05, and a null routine is
			// skipped.
			var temp = animatedElements[i].GetOutAnimation(i * 0.05f, null, null, () =>
			{
				animationsCompleted += 1;
			});
			
			if (temp != null)
				yield return StartCoroutine(temp);
		}

		if (_outAnimation != null)
			yield return StartCoroutine(_outAnimation.AnimationRoutine(GetComponentInChildren<DialogElement>().transform));

		DestroyDialog();
	}	
	
	void Update()
	{
		if (timeinseconds >= 0)
		{
			// Unscaled time keeps the countdown running while Time.timeScale is 0.
			timeinseconds -= Time.unscaledDeltaTime;
			if (timeinseconds < 0 && !inputGivenAlready)
				OnBooleanButtonOnClick(false);
			// The "00" format rounds to two whole digits, so 5.4 shows as "05".
			time.text = timeLeft + ": " + timeinseconds.ToString("00") + " s";
		}
	}

	//android back button
	public override void CloseDialogWithBackButton()
	{
		OnBooleanButtonOnClick(false);
	}
}
