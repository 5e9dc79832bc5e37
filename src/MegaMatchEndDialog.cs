/*
 * Reward dialog for the larger match, offering a yes/no choice with a 12-second countdown on
 * scaled time. Show stores both callbacks, hooks the child boolean buttons and queues the dialog.
 * Clicks, the back button and the timeout all end in one handler, which calls the matching
 * callback and asks the manager to close. Showing animates the bobblehead first, then each other
 * element in sequence. Closing plays every out-animation in turn, then the dialog's own, and
 * unhooks the buttons as it destroys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MegaMatchEndDialog : Dialog<MegaMatchEndDialog>
{
    //
    // delegate that will be set to call you after the YES/Exit button is pressed
    //
    private OnClickYes DoOnClickYes;

    public delegate void OnClickYes();

    // delegate that will be set to call you if the NO button is pressed
    //
    private OnClickNo DoOnClickNo;

    public delegate void OnClickNo();

    [SerializeField] private GameObject bobblehead = null;
    [SerializeField] private GameObject BG = null;
    [SerializeField] private GameObject OKButton = null;
    [SerializeField] private Text coinAmount = null;

    [SerializeField] private Text time = null;

    private AnimatedElement bobbleheadAE;

    /// <summary>
    /// Set ahead of the callbacks so the timer cannot decline again once a button was used.
    /// </summary>
    bool inputGivenAlready = false;
    /// <summary>
    /// Scaled time drives this, so the countdown halts while the time scale is 0.
    /// </summary>
    float timeinseconds = 12f;
    string timeLeft = String.Empty;
    // Pop up the dialog, fill in the parameters
    public void Show(string message, OnClickYes onYes, OnClickNo onNo)
    {

        // A plus sign is prefixed, so "120" is shown as "+120".
        coinAmount.text = "+"+message;
        bobbleheadAE =  bobblehead.GetComponent<AnimatedElement>();
        SubscribeToButtons(true);
        DoOnClickYes = onYes;
        DoOnClickNo = onNo;

        timeLeft = LocalizationManager.Instance.GetString("time_left");
        inputGivenAlready = false;

        DialogManager.Instance.QueueDialog(this);
    }

    private void SubscribeToButtons(bool subscribe)
    {
        BooleanDialogButton[] buttons = GetComponentsInChildren<BooleanDialogButton>();
        for (int i = 0; i < buttons.Length; i++)
        {
            // Unhooking before hooking stops repeated Show calls from stacking handlers. Only
            // buttons on active objects are found, since the inactive flag is not passed.
            buttons[i].OnBooleanDialogButtonOnClick -= OnBooleanButtonOnClick;
            if (subscribe)
            {
                buttons[i].OnBooleanDialogButtonOnClick += OnBooleanButtonOnClick;
            }
        }
    }

    //
    // this will be set up to be the public callback that gets the
    // button parameter
    //
    protected void OnBooleanButtonOnClick(bool buttonValue)
    {
        if (inputGivenAlready)
        {
            return;
        }
        inputGivenAlready = true;
        if (buttonValue)
        {
            if(DoOnClickYes != null)
            {
                DoOnClickYes();
            }
        }
        else
        {
            if (DoOnClickNo != null)
            {
                DoOnClickNo();
            }
        }
        DialogManager.Instance.CloseDialog();
    }

    protected override void DestroyDialog()
    {
        SubscribeToButtons(false);
        base.DestroyDialog();
    }

    protected override IEnumerator ShowRoutine()
    {
        if (!this.gameObject.activeInHierarchy)
        {
            this.gameObject.SetActive(true);
        }

        // Hidden before animating. The inactive-inclusive search below still returns their
        // AnimatedElements.
        bobblehead.SetActive(false);
        BG.SetActive(false);
        OKButton.SetActive(false);

        int animationsCompleted = 0;
        AnimatedElement[] animatedElements = GetComponentsInChildren<AnimatedElement>(true);
		
		// The bobblehead is moved to the front of a copied list so it animates first with zero
		// delay, e.g. [OK, BG, bobblehead] becomes [bobblehead, OK, BG].
		List<AnimatedElement> temp = new List<AnimatedElement>(animatedElements);
		int idx = 0;
		AnimatedElement toPlaceAtFront = null;
		for(int i = 0; i < temp.Count; i++)
		{
			if(temp[i] == bobbleheadAE)
			{
				toPlaceAtFront = temp[i];
				idx = i;
			}
		}
		temp.RemoveAt(idx);
		temp.Insert(0, toPlaceAtFront);
		
        for(int i = 0; i < temp.Count; i ++)
        {
            // The next element waits for this routine to finish, and each receives a delay
            // argument of 0, 0.15, 0.30 s by position.
            yield return StartCoroutine(temp[i].GetInAnimation(i * 0.15f, OnAnimationComplete: () => {
                animationsCompleted++;
            }));
        }
        yield return null;
    }

    protected override IEnumerator CloseRoutine()
    {
        int animationsCompleted = 0;
        AnimatedElement[] animatedElements = GetComponentsInChildren<AnimatedElement>(true);
        for (int i = 0; i < animatedElements.Length; i++)
        {
            IEnumerator temp = animatedElements[i].GetOutAnimation(i * 0.05f, OnAnimationComplete: () => {
                animationsCompleted++;
            });
            // A null routine means the element has no out-animation, so it is skipped.
            if (temp != null)
            {
                yield return StartCoroutine(temp);
            }
        }
        if (_outAnimation != null)
        {
            yield return StartCoroutine(_outAnimation.AnimationRoutine(
                GetComponentInChildren<DialogElement>().transform
                ));
        }
        DestroyDialog();
    }
    private void Update()
    {
        if (timeinseconds >= 0)
        {
            timeinseconds -= Time.deltaTime;
            if (timeinseconds < 0 && !inputGivenAlready)
            {
                // Fires once, on the first frame below 0, and only if no button was pressed. The
                // outer check then stops further updates.
                OnBooleanButtonOnClick(false);
            }
            // Whole seconds via "00", so 11.5 reads as 12.
            time.text = timeLeft +": " + timeinseconds.ToString("00")+ " s";
        }
    }
    public override void CloseDialogWithBackButton()
    {
        // The back button is treated as No: it runs the decline callback and closes.
        OnBooleanButtonOnClick(false);
    }
}
