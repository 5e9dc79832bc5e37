/*
 * End-of-match reward dialog offering a yes/no choice with a 10-second countdown on scaled time.
 * Show records the callbacks, hooks the child boolean buttons and queues the dialog. A click, the
 * back button or the timer running out all go through one handler, which runs the matching
 * callback and asks the manager to close. The show routine animates the bobblehead first and the
 * other elements one after another. The close routine plays each out-animation in turn, then the
 * dialog's own, then unhooks the buttons while destroying.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BasicMatchEndDialog : Dialog<BasicMatchEndDialog>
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
    /// Set before any callback runs, so the countdown cannot send a second decline after a click.
    /// </summary>
    bool inputGivenAlready = false;
    /// <summary>
    /// Counts down on scaled time, so a time scale of 0 pauses it.
    /// </summary>
    float timeinseconds = 10f;
    string timeLeft = String.Empty;
    // Pop up the dialog, fill in the parameters
    public void Show(string message, OnClickYes onYes, OnClickNo onNo)
    {
        // The reward text gets a leading plus sign, e.g. "50" is shown as "+50".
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
            // Removing first keeps a repeated Show from adding the handler twice. Without the true
            // flag, only buttons on active objects are found.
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

        // These start hidden. The true flag below still finds their AnimatedElements.
        bobblehead.SetActive(false);
        BG.SetActive(false);
        OKButton.SetActive(false);

        int animationsCompleted = 0;
        AnimatedElement[] animatedElements = GetComponentsInChildren<AnimatedElement>(true);
		
		// The list is copied and the bobblehead is moved to index 0 so it plays first with no
		// delay, e.g. [BG, bobblehead, OK] becomes [bobblehead, BG, OK].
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
            // Each routine is awaited before the next starts, and each gets a delay argument of 0,
            // 0.15, 0.30 s by position.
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
            // Elements with no out-animation return null and are skipped.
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
            // The decline fires on the first frame the count drops below 0, and only if no button
            // was pressed. After that the outer check stops all updates.
            if (timeinseconds < 0 && !inputGivenAlready)
            {
                OnBooleanButtonOnClick(false);
            }
            // The "00" format rounds to whole seconds, e.g. 9.6 shows as 10.
            time.text = timeLeft +": " + timeinseconds.ToString("00") + " s";
        }
    }

    public override void CloseDialogWithBackButton()
    {
        // The back button counts as declining: it runs the No callback and closes.
        OnBooleanButtonOnClick(false);
    }
}
