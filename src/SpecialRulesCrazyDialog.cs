/*
 * Special-rules offer for the three-player match, with a yes/no choice and a 12-second countdown
 * on unscaled time. Show keeps the callbacks, hooks the child boolean buttons and queues the
 * dialog. Button clicks, the back button and the timeout all pass through one handler, which calls
 * the matching callback and asks the manager to close. Showing plays the bobblehead first, then
 * the remaining elements one by one. Closing runs every out-animation in sequence, then the
 * dialog's own, and unhooks the buttons on destroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpecialRulesCrazyDialog : Dialog<SpecialRulesCrazyDialog>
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
    /// Set before the callbacks are called, so the countdown cannot trigger a second decline after
    /// a click.
    /// </summary>
    bool inputGivenAlready = false;
    /// <summary>
    /// Runs on unscaled time, so a time scale of 0 does not stop it.
    /// </summary>
    float timeinseconds = 12f;
    string timeLeft = String.Empty;
    // Pop up the dialog, fill in the parameters
    public void Show(string message, OnClickYes onYes, OnClickNo onNo)
    {
        
        // The message is prefixed with a plus, e.g. "75" shows as "+75".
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
            // Removing before adding keeps repeated Show calls from subscribing twice.
            // GetComponentsInChildren without true skips buttons on inactive objects.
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

        // Hidden first. The true flag below still returns their AnimatedElements.
        bobblehead.SetActive(false);
        BG.SetActive(false);
        OKButton.SetActive(false);

        int animationsCompleted = 0;
        AnimatedElement[] animatedElements = GetComponentsInChildren<AnimatedElement>(true);
		
		// The bobblehead is moved to index 0 of a copied list so it is first and gets zero delay,
		// e.g. [BG, bobblehead, OK] becomes [bobblehead, BG, OK].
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
            // Each element waits for the previous routine to finish, and delay arguments grow as
            // 0, 0.15, 0.30 s by position.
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
                // Elements returning null have no out-animation and are passed over.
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
            // The decline runs on the first frame under 0, only when no button was pressed. The
            // outer check then halts further updates.
            if (timeinseconds < 0 && !inputGivenAlready)
            {
                OnBooleanButtonOnClick(false);
            }
            // Whole seconds via "00", e.g. 4.5 shows as 05.
            time.text = timeLeft +": " + timeinseconds.ToString("00") + " s";
        }
    }

    public override void CloseDialogWithBackButton()
    {
        // The back button means No: the decline callback runs and the dialog closes.
        OnBooleanButtonOnClick(false);
    }
}
