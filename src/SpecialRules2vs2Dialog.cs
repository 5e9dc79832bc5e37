/*
 * Special-rules offer for the two-player match, with a yes/no choice and a 12-second countdown on
 * unscaled time. Show stores the callbacks, hooks the child boolean buttons and queues the dialog.
 * A click, the back button or the timeout all route through one handler, which invokes the
 * matching callback and asks the manager to close. The show routine plays the bobblehead first and
 * then each other element in turn. The close routine runs each out-animation, then the dialog's
 * own, and unhooks the buttons when destroying.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpecialRules2vs2Dialog : Dialog<SpecialRules2vs2Dialog>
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
    /// Raised before the callbacks run, so a timeout after a click sends no second decline.
    /// </summary>
    bool inputGivenAlready = false;
    /// <summary>
    /// Counted on unscaled time, so it keeps running even when the time scale is 0.
    /// </summary>
    float timeinseconds = 12f;
    string timeLeft = String.Empty;
    // Pop up the dialog, fill in the parameters
    public void Show(string message, OnClickYes onYes, OnClickNo onNo)
    {
        
        // The message is shown with a leading plus, e.g. "30" becomes "+30".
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
            // Removal first means repeated Show calls never register the handler twice. Buttons on
            // inactive objects are not found here.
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

        // Start hidden. The search below passes true, so their AnimatedElements are still
        // included.
        bobblehead.SetActive(false);
        BG.SetActive(false);
        OKButton.SetActive(false);

        int animationsCompleted = 0;
        AnimatedElement[] animatedElements = GetComponentsInChildren<AnimatedElement>(true);
		
		// A copied list gets the bobblehead moved to index 0 so it animates first without delay,
		// e.g. [BG, OK, bobblehead] becomes [bobblehead, BG, OK].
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
            // Each in-animation is awaited in turn, receiving a delay argument of 0, 0.15, 0.30 s
            // by position.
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
            if (temp != null)
            {
                // Only non-null routines are run, since elements without an out-animation return
                // null.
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
            timeinseconds -= Time.unscaledDeltaTime;
            // The decline fires on the first frame below 0, only if no input came first. The outer
            // check then ends all further updates.
            if (timeinseconds < 0 && !inputGivenAlready)
            {
                OnBooleanButtonOnClick(false);
            }
            // "00" rounds to whole seconds: 10.4 reads as 10 and 10.6 as 11.
            time.text = timeLeft +": " + timeinseconds.ToString("00") + " s";
        }
    }

    public override void CloseDialogWithBackButton()
    {
        // Back acts as No: it runs the decline callback and closes.
        OnBooleanButtonOnClick(false);
    }
}
