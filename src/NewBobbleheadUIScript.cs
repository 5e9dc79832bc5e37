/*
 * Runs the pop-up panel in two modes: a tutorial loop started by Init, and regular messages
 * requested through ShowMessage. CheckFTF polls the saved game phase every frame and swaps in the
 * matching tutorial message until the flow is done. After that, ShowMessage lets the manager
 * supply rotating messages. Each message fills one template object, then Show and Hide slide
 * MessageContainer over half a second. The hiding, showing and animationFinished flags let a new
 * show wait for a running hide and block clicks during an animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewBobbleheadUIScript : MonoBehaviour
{
	/// <summary>
	/// Both events fire when an animation actually begins, after any wait for the other animation
	/// to finish.
	/// </summary>
	public delegate void BobbleheadMessageDelegate();
	public event BobbleheadMessageDelegate BobbleheadMessageShow;
	public event BobbleheadMessageDelegate BobbleheadMessageHide;
	[SerializeField]
	private List<BobbleheadMessageUI> MessageTemplates;
	[SerializeField]
	private AnimationCurve ShowCurve;
	[SerializeField]
	private AnimationCurve HideCurve;
    [SerializeField]
    private GameObject MessageContainer;
    /// <summary>
    /// Distance the container slides: the panel rests at -yOffset when shown and at yMin - yOffset
    /// when hidden.
    /// </summary>
    [SerializeField]
    private float yMin = 200;
    [SerializeField]
    private float yOffset = 10;

	private BobbleheadMessageUI currentMessageUI;
	private BobbleheadMessage currentMsg;
	private NewBobbleheadManager managerScript;
	/// <summary>
	/// Show and Hide each return at once if their own flag is already set, so only one copy of each
	/// runs.
	/// </summary>
	private bool hiding = false;
	private bool showing = false;
	/// <summary>
	/// True only between animations; waiting coroutines and MessageClickedFTF poll it.
	/// </summary>
	private bool animationFinished = false;

    /// <summary>
    /// Set when a tutorial message is built; makes the back button swallow the press instead of
    /// dismissing the panel.
    /// </summary>
    private bool isFTFMessage = false;

    /// <summary>
    /// Local copy of the saved phase. It starts at -1, so CheckFTF's first pass always shows the
    /// message for the current phase.
    /// </summary>
    private int gamePhase = -1;

    private bool messageClicked = false;
    private bool messageDismissed = false;

    /// <summary>
    /// Starts the tutorial polling loop, which keeps running on its own after this coroutine ends
    /// one frame later.
    /// </summary>
    public IEnumerator Init()
    {
        Debug.Log("Bobblehead UI Init");

        StartCoroutine(this.CheckFTF());

        yield return null;
    }

    private NewBobbleheadManager ManagerScript
	{
		get
		{
			if (this.managerScript == null)
			{
				this.managerScript = SingletonBase<NewBobbleheadManager>.Instance;
			}

			return this.managerScript;
		}
	}

    
	
	/// <summary>
	/// Regular messages stay blocked while the tutorial runs, meaning the phase is under 30 and the
	/// done flag is unset. Hide is started first because StartCoroutine runs it up to its first
	/// yield immediately, which sets hiding. The wait and Show then both hold until the old panel
	/// has slid out, before CreateMessage swaps templates.
	/// </summary>
	public bool ShowMessage()
	{
        if (this.gamePhase < 30 && !GameManager.Instance.PlayerData.FirstTimeFlowDone)
        {
            return false;
        }

        this.currentMsg = null;

        messageClicked = false;
        messageDismissed = false;

        this.currentMsg = this.ManagerScript.GetBobbleMessage();

		if (this.currentMsg != null)
		{
			this.StartCoroutine(this.Hide());
			this.StartCoroutine(this.WaitForHideToFinish(() =>
			{
				this.CreateMessage();
			}));
			this.StartCoroutine(this.Show());

			return true;
		}

        return false;
    }
        
	/// <summary>
	/// Runs the callback once any hide in progress has finished. With nothing hiding, it runs
	/// inside the StartCoroutine call itself.
	/// </summary>
	private IEnumerator WaitForHideToFinish(BobbleheadMessageDelegate del)
	{
		if (hiding)
		{
			while (!this.animationFinished)
			{
				yield return null;
			}
		}

		if (del != null)
		{
			del();
		}
	}

    /// <summary>
    /// No hide is started here, so CreateMessage normally runs before Show touches
    /// currentMessageUI; callers hide the previous tutorial panel first.
    /// </summary>
    private bool ShowFTFMessage(int gamePhase)
    {
        this.currentMsg = null;

        messageClicked = false;
        messageDismissed = false;

        this.currentMsg = this.ManagerScript.GetFTFBobbleMessage(gamePhase);

        if (this.currentMsg != null)
        {
            this.StartCoroutine(this.WaitForHideToFinish(() =>
            {
                this.CreateMessage();
            }));
            this.StartCoroutine(this.Show());

            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true when a visible panel consumed the back press: tutorial messages stay up, and
    /// regular ones are dismissed as if closed.
    /// </summary>
    public bool OnAndroidClose()
	{
        if (this.isFTFMessage)
        {
            if (this.currentMsg != null && this.currentMessageUI != null && this.currentMessageUI.MessageObject.activeInHierarchy)
            {
                return true;
            }
        }
        else if (this.currentMsg != null && this.currentMessageUI != null && this.currentMessageUI.MessageObject.activeInHierarchy)
        {
            this.MessageDismissed();
            return true;
        }
        
		return false;
	}

	public void HideMessages()
	{
		if (this.currentMsg != null && this.currentMessageUI != null && this.currentMessageUI.MessageObject.activeInHierarchy)
		{
			this.StartCoroutine(this.Hide());
		}
	}

	/// <summary>
	/// For generic and tutorial types it takes the first template whose type matches, fills it,
	/// then activates it.
	/// </summary>
	private void CreateMessage()
	{
		if (this.currentMsg.MessageType == NewBobbleheadManager.BobbleheadMessageType.TitleDescriptionWith1Button
			|| this.currentMsg.MessageType == NewBobbleheadManager.BobbleheadMessageType.TitleDescriptionAndImageWith1Button)
		{
			foreach (BobbleheadMessageUI m in this.MessageTemplates)
			{
				if (m.MessageType == this.currentMsg.MessageType)
				{
					this.currentMessageUI = m;
					break;
				}
			}
            this.isFTFMessage = false;
            this.SetupGenericMessage();
		}
		else if (this.currentMsg.MessageType == NewBobbleheadManager.BobbleheadMessageType.Unique)
		{
            this.isFTFMessage = false;
            this.SetupUniqueMessage();
		}
        else if (this.currentMsg.MessageType == NewBobbleheadManager.BobbleheadMessageType.FirstTimeFlow)
        {
            foreach (BobbleheadMessageUI m in this.MessageTemplates)
            {
                if (m.MessageType == this.currentMsg.MessageType)
                {
                    this.currentMessageUI = m;
                    break;
                }
            }

            this.SetupFirstTimeFlowMessage();
        }
        

		this.currentMessageUI.MessageObject.SetActive(true);
	}

	private void SetupUniqueMessage()
	{
		
	}

    private void SetupFirstTimeFlowMessage()
    {
        this.SetupFTFMessage();
    }

	/// <summary>
	/// Fills children found by fixed path names and skips any that are missing. Cross-promotion
	/// messages take their title from GameManager, and an empty Title key hides the title. Text
	/// that has replacement values goes through the formatted lookup.
	/// </summary>
	private void SetupGenericMessage()
	{
		LocalizationManager localization = LocalizationManager.Instance;

		Transform Title = this.currentMessageUI.MessageObject.transform.Find("Title");
		if (Title != null)
		{
			if (this.currentMsg.ParameterType == BobbleheadParameterType.ARCrosspromo)
			{
                Title.GetComponent<Text>().text = GameManager.Instance.CrosspromoARTitle;
			}
			else if (this.currentMsg.ParameterType == BobbleheadParameterType.DACrosspromo)
            {
                Title.GetComponent<Text>().text = GameManager.Instance.CrosspromoTitle;
            }else if (this.currentMsg.Title == string.Empty)
			{
				Title.gameObject.SetActive(false);
			}
			else
			{
				Title.gameObject.SetActive(true);

				if (this.currentMsg.TitleReplacements != null)
				{
					Title.GetComponent<Text>().text = localization.GetFormattedString(this.currentMsg.Title, this.currentMsg.TitleReplacements);
				}
				else
				{
					Title.GetComponent<Text>().text = localization.GetString(this.currentMsg.Title);
				}
			}
		}

		Transform Description = this.currentMessageUI.MessageObject.transform.Find("TextOffset/Description");
		if (Description != null)
		{
			if (this.currentMsg.DescriptionReplacements != null)
			{
				Description.GetComponent<Text>().text = localization.GetFormattedString(this.currentMsg.Description, this.currentMsg.DescriptionReplacements);
			}
			else
			{
				Description.GetComponent<Text>().text = localization.GetString(this.currentMsg.Description);
			}
		}

		Transform image = this.currentMessageUI.MessageObject.transform.Find("Graphics/ImageMask/Image");
		if (image != null)
		{
			image.GetComponent<Image>().sprite = this.currentMsg.Image;
		}

        Transform closeButtonOnTop = this.currentMessageUI.MessageObject.transform.Find("CloseButton");
        if (closeButtonOnTop != null)
        {
            // Templates are reused, so old listeners are cleared first; otherwise one click would
            // fire a handler for every earlier message.
            closeButtonOnTop.GetComponent<Button>().onClick.RemoveAllListeners();
            closeButtonOnTop.GetComponent<Button>().onClick.AddListener(MessageDismissed);
        }
    
		Transform Buttons = this.currentMessageUI.MessageObject.transform.Find("Buttons");
		if (Buttons != null)
		{

			Buttons.GetChild(0).GetComponent<Button>().onClick.RemoveAllListeners();
            Buttons.GetChild(0).GetComponent<Button>().onClick.AddListener(this.MessageClicked);

		}
	}

    /// <summary>
    /// Fills the panel like the generic setup, without the cross-promotion titles. The button row
    /// only appears when ParameterData1 is "button".
    /// </summary>
    private void SetupFTFMessage()
    {
        isFTFMessage = true;
        LocalizationManager localization = LocalizationManager.Instance;

        Transform Title = this.currentMessageUI.MessageObject.transform.Find("Title");
        if (Title != null)
        {
            if (this.currentMsg.Title == string.Empty)
            {
                Title.gameObject.SetActive(false);
            }
            else
            {
                Title.gameObject.SetActive(true);

                if (this.currentMsg.TitleReplacements != null)
                {
                    Title.GetComponent<Text>().text = localization.GetFormattedString(this.currentMsg.Title, this.currentMsg.TitleReplacements);
                }
                else
                {
                    Title.GetComponent<Text>().text = localization.GetString(this.currentMsg.Title);
                }
            }
        }

        Transform Description = this.currentMessageUI.MessageObject.transform.Find("TextOffset/Description");
        if (Description != null)
        {
            if (this.currentMsg.DescriptionReplacements != null)
            {
                Description.GetComponent<Text>().text = localization.GetFormattedString(this.currentMsg.Description, this.currentMsg.DescriptionReplacements);
            }
            else
            {
                Description.GetComponent<Text>().text = localization.GetString(this.currentMsg.Description);
            }
        }

        Transform image = this.currentMessageUI.MessageObject.transform.Find("Graphics/ImageMask/Image");
        if (image != null)
        {
            image.GetComponent<Image>().sprite = this.currentMsg.Image;
        }

        Transform closeButtonOnTop = this.currentMessageUI.MessageObject.transform.Find("CloseButton");
        if (closeButtonOnTop != null)
        {
            closeButtonOnTop.GetComponent<Button>().onClick.RemoveAllListeners();
            closeButtonOnTop.GetComponent<Button>().onClick.AddListener(MessageDismissed);
        }

        Transform Buttons = this.currentMessageUI.MessageObject.transform.Find("Buttons");
        if (Buttons != null)
        {
            if (this.currentMsg.ParameterData1 == "button")
            {
                Buttons.GetChild(0).GetComponent<Button>().onClick.RemoveAllListeners();
                Buttons.GetChild(0).GetComponent<Button>().onClick.AddListener(this.MessageClickedFTF);
                Buttons.gameObject.SetActive(true);
            }
            else
            {
                Buttons.gameObject.SetActive(false);
            }

        }
    }

    /// <summary>
    /// Ignored while an animation runs. ParameterData2 picks the step. "introduction" only hides
    /// the panel and raises the FTUE event, leaving the phase unchanged. "tickets" grants 4
    /// tickets. Every value other than "introduction" advances the phase by one and logs it, and
    /// "end" then forces phase 30 and marks the flow done, which ends CheckFTF's loop.
    /// </summary>
    private void MessageClickedFTF()
    {
        if (this.hiding || this.showing)
        {
            return;
        }

        if (!this.animationFinished)
        {
            return;
        }

        if (this.currentMsg.ParameterData2 == "introduction")
        {
            StartCoroutine(this.Hide());
            DDSportsEventManager.AddSportsEvent(DDSportsEvents.FTUE, "introduction");
            return;
        }

        StartCoroutine(this.Hide());

        if (this.currentMsg.ParameterData2 == "tickets")
        {
            TicketCountUpdater.TicketsAddedFrom(Vector3.zero);
            GameManager.Instance.PlayerData.tickets += 4;
        }

        GameManager.Instance.PlayerData.gamePhase += 1;
        AnalyticsManager.Instance.LogFirstTimeFlow(GameManager.Instance.PlayerData.gamePhase);

        if(this.currentMsg.ParameterData2 == "end")
        {
            GameManager.Instance.PlayerData.gamePhase = 30;
            GameManager.Instance.PlayerData.FirstTimeFlowDone = true;
            DDSportsEventManager.AddSportsEvent(DDSportsEvents.FTUE, "end");
        }

        GameManager.Instance.SaveGame();

    }


	/// <summary>
	/// Records the show and saves before the button action runs, since that action may open an
	/// external link.
	/// </summary>
	private void MessageClicked()
	{
        if (this.hiding || showing)
        {
            return;
        }

        messageClicked = true;

		StartCoroutine(this.Hide());
        Debug.Log("Message Clicked");

        this.ManagerScript.UpdateShownMessage(this.currentMsg.Id);
        GameManager.Instance.SaveGameNow();
		this.ManagerScript.DoButtonStuff(this.currentMsg);
	}

	/// <summary>
	/// A dismissal also counts as a show, so the message moves toward its ShowNTimes limit just as
	/// a clicked one does.
	/// </summary>
	private void MessageDismissed()
	{
        if (this.hiding || this.showing)
        {
            return;
        }
        messageDismissed = true;
        this.ManagerScript.UpdateShownMessage(this.currentMsg.Id);
        StartCoroutine(this.Hide());
        Debug.Log("Message Dismissed");
        GameManager.Instance.SaveGame();
    }

	private void MessageNotInteractedWith()
	{
        StartCoroutine(this.Hide());
        Debug.Log("Ignored Message");
    }

	/// <summary>
	/// Deactivating the object stops its coroutines, so flags that a stopped Show or Hide would
	/// have cleared are reset here.
	/// </summary>
	private void OnDisable()
	{
		this.showing = false;
		this.hiding = false;
	}


	/// <summary>
	/// When the saved phase changes, any visible tutorial panel is hidden and the next one waits
	/// until it deactivates. With no current message, the new one shows at once. When the loop
	/// ends, all tutorial templates are switched off.
	/// </summary>
	private IEnumerator CheckFTF()
	{
		while (gamePhase < 30 && !GameManager.Instance.PlayerData.FirstTimeFlowDone)
		{
			if (gamePhase != GameManager.Instance.PlayerData.gamePhase)
			{
				gamePhase = GameManager.Instance.PlayerData.gamePhase;
				if (this.currentMsg != null)
				{
					if (this.currentMessageUI != null && this.currentMessageUI.MessageObject.activeInHierarchy)
					{
						StartCoroutine(this.Hide());
					}
					StartCoroutine(this.ShowFTFMessageDelayed());
				}
				else
				{
					this.ShowFTFMessage(gamePhase);
				}
			}

			yield return null;
		}

		gamePhase = GameManager.Instance.PlayerData.gamePhase;

		this.HideFTFMessages();
	}

	/// <summary>
	/// Waits until Hide deactivates the old panel, so the new message does not overwrite a template
	/// still on screen.
	/// </summary>
	private IEnumerator ShowFTFMessageDelayed()
	{
		while (this.currentMessageUI.MessageObject.activeInHierarchy)
		{
			yield return null;
		}

		this.ShowFTFMessage(gamePhase);
	}

	private void HideFTFMessages()
	{
		foreach (BobbleheadMessageUI m in this.MessageTemplates)
		{
			if (m.MessageType == NewBobbleheadManager.BobbleheadMessageType.FirstTimeFlow)
			{
				m.MessageObject.SetActive(false);
			}
		}
	}


	/// <summary>
	/// Slides the container down from yMin to rest. Example with a linear curve, yMin 200 and
	/// yOffset 10: at time 0 it sits at 200 - 10 = 190, and at 0.25 s at 90. The last step snaps it
	/// to -10 whatever the curve's final sample was.
	/// </summary>
	private IEnumerator Show()
	{
		if (this.showing)
		{
			yield break;
		}

		this.showing = true;
			
		if (this.hiding)
		{
			while (!animationFinished)
			{
				yield return null;
			}
            
		}

		if (this.BobbleheadMessageShow != null)
        {
            this.BobbleheadMessageShow();
        }

        this.currentMessageUI.MessageObject.SetActive(true);
        float time = 0;
		float totalTime = 0.5f;

		float yPos = 0;

        Vector3 pos = this.MessageContainer.transform.localPosition;

        pos.y = yPos;

        while (time < totalTime)
		{
            animationFinished = false;
			yPos = yMin * this.ShowCurve.Evaluate(1.0f - (time / totalTime));

            time += Time.deltaTime;

			pos.y = yPos - this.yOffset;
            this.MessageContainer.transform.localPosition = pos;

            yield return null;
		}
        pos.y = 0 - this.yOffset;
        this.MessageContainer.transform.localPosition = pos;

        this.animationFinished = true;
        this.showing = false;
		Debug.Log("Showing done");
	}

	/// <summary>
	/// Evaluates ShowCurve forward, so with the same numbers the panel moves from -10 to 190. It
	/// then deactivates the template and sets animationFinished so waiting coroutines can continue.
	/// </summary>
	private IEnumerator Hide()
	{
		if (this.hiding)
		{
			yield break;
		}

		this.hiding = true;

		if (this.showing)
		{
			while (!animationFinished)
			{
				yield return null;
			}

		}

		if (this.BobbleheadMessageHide != null)
        {
            this.BobbleheadMessageHide();
        }

		float time = 0;
        float totalTime = 0.5f;

        float yPos = 0;

        Vector3 pos = this.MessageContainer.transform.localPosition;
        this.hiding = true;
        while (time < totalTime)
		{
            animationFinished = false;
            yPos = yMin * this.ShowCurve.Evaluate(time / totalTime);

            time += Time.deltaTime;

			pos.y = yPos - this.yOffset;
            this.MessageContainer.transform.localPosition = pos;

            yield return null;
		}
        pos.y = yMin - this.yOffset;
        this.MessageContainer.transform.localPosition = pos;

        if (this.currentMessageUI != null && this.currentMessageUI.MessageObject != null)
        {
            this.currentMessageUI.MessageObject.SetActive(false);
        }

        this.hiding = false;
        this.animationFinished = true;
        Debug.Log("Hiding done");
	}
}
