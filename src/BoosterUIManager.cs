/*
 * Drives the slide-in booster panel: it clones the matching BoosterUI template into a container,
 * slides the container on and off screen with animation curves, and sets the title to a countdown
 * or a plain label while shrinking the card's mask as the booster runs down. Init must run first;
 * it records the on-screen position, starts the endless timer coroutine and subscribes to booster
 * events, whose handler shows, activates or hides the card. Both slide coroutines share the
 * showing flag, and a finished hide destroys the card and clears CurrentBooster.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DDExtensionMethods;

public partial class BoosterUIManager : MonoBehaviour, IDDEventObserver
{
    [SerializeField]
    List<BoosterUI> BoosterUIs;
    [SerializeField]
    Text BoosterTitleOrTimer;
    [SerializeField]
    RectTransform BoosterContainer;

    [SerializeField]
    AnimationCurve PopinAnimation;
    [SerializeField]
    AnimationCurve PopOutAnimation;

    [SerializeField]
    Text ShowHideButtonText;

    [SerializeField]
    GameObject BoosterAvailableEffect;

    [SerializeField]
    SoundButton BoosterShowHide;

    /// <summary>
    /// startX is the on-screen x; minX, two widths to the right, is the off-screen x where slides
    /// begin and end.
    /// </summary>
    float startX;
    float width;
    float maxX;
    float minX;

    bool showing;

    bool init;

    Boosters CurrentBooster;
    BoosterUI CurrentBoosterUI;

    /// <summary>
    /// A negative value means the current card's mask height has not been measured yet.
    /// </summary>
    float maskMaxHeight = -1.0f;

    /// <summary>
    /// This is reset only on the first Init, so the booster popup appears at most once per
    /// component lifetime.
    /// </summary>
    bool ShownPopup = false;

    int secondsToEnd;

    public void Init()
    {
        BoosterAvailableEffect.SetActive(false);
        // Capturing positions only once keeps a later Init from taking the off-screen x, set
        // below, as the home position.
        if (!init)
        {
            startX = BoosterContainer.anchoredPosition.x;
            width = BoosterContainer.rect.width;
            minX = startX + 2.0f * width;
            maxX = startX;
            ShownPopup = false;
        }
        BoosterShowHide.interactable = true;

        init = true;
        aPos = BoosterContainer.anchoredPosition;

        aPos.x = startX + 2.0f * width;
        BoosterContainer.anchoredPosition = aPos;

        BoosterContainer.gameObject.SetActive(true);

        CurrentBooster = SingletonBase<BoosterManager>.Instance.GetActiveBooster();

        if(CurrentBooster == Boosters.None)
        {
            CurrentBooster = SingletonBase<BoosterManager>.Instance.GetNextPossibleBooster();
            if(CurrentBooster != Boosters.None)
            {
                BoosterAvailableEffect.SetActive(true);
            }
            else
            {
                BoosterShowHide.interactable = false;
            }
            // With no booster at all, Show hides the container; otherwise the next booster is
            // offered and left open.
            Show(CurrentBooster, 1.0f);
        }
        else
        {
            Show(CurrentBooster, 1.0f);
            // Both coroutines start now: the show waits 1 s and then slides for 0.5 s, so when
            // this 3 s wait ends the panel is showing and can slide out.
            Hide(3);
        }
        StartCoroutine(UpdateTimer());

        DDSportsEventManager.AddObserver(this, DDSportsAdEvents.BoosterActivated);
        DDSportsEventManager.AddObserver(this, DDSportsAdEvents.BoosterEnded);
        DDSportsEventManager.AddObserver(this, DDSportsAdEvents.BoosterAvailable);
    }

    void OnDisable()
    {
        DDSportsEventManager.RemoveObserver(this, DDSportsAdEvents.BoosterActivated);
        DDSportsEventManager.RemoveObserver(this, DDSportsAdEvents.BoosterEnded);
        DDSportsEventManager.RemoveObserver(this, DDSportsAdEvents.BoosterAvailable);
    }

    public void Show(Boosters booster, float delay)
    {
        if (booster == Boosters.None)
        {
            BoosterContainer.gameObject.SetActive(false);
            return;
        }
        BoosterContainer.gameObject.SetActive(true);

        // Only one clone is kept; the previous card is destroyed before the matching template is
        // cloned.
        if(CurrentBoosterUI != null)
        {
            Destroy(CurrentBoosterUI.gameObject);
        }

        foreach(BoosterUI ui in BoosterUIs)
        {
            if(ui.BoosterType == booster)
            {
                CurrentBoosterUI = Instantiate(ui.gameObject).GetComponent<BoosterUI>();

                // Parenting the clone and then copying the template's local position, scale and
                // offsets lays it out where the template sits.
                CurrentBoosterUI.transform.SetParent(BoosterContainer.transform);
                CurrentBoosterUI.transform.localPosition = ui.transform.localPosition;
                CurrentBoosterUI.transform.localScale = ui.transform.localScale;

                CurrentBoosterUI.GetComponent<RectTransform>().offsetMax = ui.GetComponent<RectTransform>().offsetMax;
                CurrentBoosterUI.GetComponent<RectTransform>().offsetMin = ui.GetComponent<RectTransform>().offsetMin;

                CurrentBoosterUI.gameObject.SetActive(true);

                // The card opens in its active view whenever a booster still has time left.
                CurrentBoosterUI.Init(SingletonBase<BoosterManager>.Instance.SecondsToActiveBoosterEnd() > 0);

                // This makes UpdateTimer measure the new card's mask.
                maskMaxHeight = -1.0f;
            }
        }

        StartCoroutine(AnimateShow(0.5f, delay));
    }

    public void Hide(float time)
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(AnimateHide(0.5f, time));
        }
    }

    public void Hide()
    {
        if(gameObject.activeInHierarchy)
        {
            // A negative wait skips the delay, and this slide takes half as long as the timed
            // hide.
            StartCoroutine(AnimateHide(0.25f, -1.0f));
        }
    }

    public void HideCompletely()
    {
        BoosterContainer.gameObject.SetActive(false);
        if (CurrentBoosterUI != null)
        {
            Destroy(CurrentBoosterUI.gameObject);
        }
        CurrentBoosterUI = null;
        CurrentBooster = Boosters.None;
    }

    public void EventHappened(DDEvent se)
    {
        if(se.EventName == DDSportsAdEvents.BoosterActivated.ToString())
        {
            Boosters booster = (Boosters)se.EventObject;
            // Only the card on screen switches to its active view; the availability glow is
            // cleared and the toggle enabled in every case.
            if(CurrentBooster == booster)
            {
                CurrentBoosterUI.ActivateNow();
            }
            BoosterAvailableEffect.SetActive(false);
            BoosterShowHide.interactable = true;
        }
        else if(se.EventName == DDSportsAdEvents.BoosterEnded.ToString())
        {
            // A finished booster slides the panel out and disables the toggle until another
            // booster becomes available.
            Hide();
            BoosterAvailableEffect.SetActive(false);
            BoosterShowHide.interactable = false;
        }
        else if(se.EventName == DDSportsAdEvents.BoosterAvailable.ToString())
        {
            Boosters nextBooster = SingletonBase<BoosterManager>.Instance.GetNextPossibleBooster();
            // A different booster replaces the card; the same booster keeps the current card and
            // only gets the glow.
            if(CurrentBooster != nextBooster)
            {
                if(CurrentBoosterUI != null)
                {
                    Destroy(CurrentBoosterUI.gameObject);
                }
                CurrentBooster = nextBooster;
                Show(CurrentBooster, 1.0f);
            }

            BoosterAvailableEffect.SetActive(true);
            BoosterShowHide.interactable = true;
        }
  
    }

    public string ObserverId()
    {
        return "BoosterUIManager";
    }

    public void ShowHide()
    {
       // When opening, the running booster is preferred, then the next offerable one; with
       // neither, nothing happens.
       if(showing)
        {
            Hide();
        }
       else
        {
            if (SingletonBase<BoosterManager>.Instance.GetActiveBooster() != Boosters.None)
            {
                CurrentBooster = SingletonBase<BoosterManager>.Instance.GetActiveBooster();
                Show(CurrentBooster, 0.0f);
            }
            else
            {
                Boosters nextBooster = SingletonBase<BoosterManager>.Instance.GetNextPossibleBooster();
                if(nextBooster != Boosters.None)
                {
                    CurrentBooster = nextBooster;
                    Show(CurrentBooster, 0.0f);
                }
            }
        }
    }

    IEnumerator AnimateShow(float t, float waitBefore)
    {
        if(waitBefore > 0)
        {
            yield return new WaitForSeconds(waitBefore);
        }
        // If the panel finished sliding in during the wait, this slide stops and leaves the panel
        // where it is.
        if(showing)
        {
            yield break;
        }
        float timer = 0.0f;

        float x = BoosterContainer.anchoredPosition.x;

        if (showing)
        {
            yield break;
        }

        ShowHideButtonText.text = LocalizationManager.Instance.GetString("hide_booster");

        timer = 0.0f;

        while (timer < t)
        {
            if(showing)
            {
                yield break;
            }
            // A curve value of 1 puts the container at startX and 0 puts it at minX; for example,
            // startX 100 and width 200 give minX 500, and a value of 0.5 gives x 300.
            x = minX - PopinAnimation.Evaluate(timer / t) * 2.0f * width;

            timer += Time.deltaTime;
            aPos.x = x;
            BoosterContainer.anchoredPosition = aPos;

            yield return null;
        }
        // showing becomes true only once the slide finishes, so a hide whose wait ends before then
        // finds it false and does nothing.
        showing = true;

        // The popup is shown at most once, and only when BoosterManager asks for it for this
        // booster.
        if(BoosterManager.Instance.ShouldShowBoosterPopup(CurrentBooster) && !ShownPopup)
        {
            BoosterManager.Instance.ShowBoosterPopup(CurrentBooster);
            ShownPopup = true;
        }
    }


    IEnumerator AnimateHide(float t, float wait)
    {
        if(wait > 0)
        {
            yield return new WaitForSeconds(wait);
        }
        // There is nothing to hide unless the panel is fully shown.
        if (!showing)
        {
            yield break;
        }

        ShowHideButtonText.text = LocalizationManager.Instance.GetString("show_booster");

        float timer = 0.0f;

        float x = BoosterContainer.anchoredPosition.x;


        timer = 0.0f;

        while (timer < t)
        {
            // If another hide finishes first, this one stops, so the card is not destroyed twice.
            if(!showing)
            {
                yield break;
            }
            x = minX - PopOutAnimation.Evaluate(timer / t) * 2.0f * width;

            timer += Time.deltaTime;
            aPos.x = x;
            BoosterContainer.anchoredPosition = aPos;

            yield return null;
        }
        // After sliding out, the card is destroyed and CurrentBooster is cleared, so the next Show
        // or BoosterAvailable event builds a new card.
        showing = false;
        if (CurrentBoosterUI != null)
        {
            Destroy(CurrentBoosterUI.gameObject);
        }
        CurrentBoosterUI = null;
        CurrentBooster = Boosters.None;
    }

    IEnumerator UpdateTimer()
    {
        while (true)
        {
            if(maskMaxHeight < 0 && CurrentBoosterUI != null && CurrentBoosterUI.Mask != null)
            {
                maskMaxHeight = CurrentBoosterUI.Mask.rect.height;
            }
            secondsToEnd = SingletonBase<BoosterManager>.Instance.SecondsToActiveBoosterEnd();
            if(secondsToEnd > 0)
            {
                BoosterTitleOrTimer.text = secondsToEnd.ToSimpleTimeString();
                if (CurrentBoosterUI != null && CurrentBoosterUI.Mask != null)
                {
                    // The fraction of time left scales the visible mask height; for example,
                    // height 100 with 30 of 120 seconds left gives 25, so the top edge is pulled
                    // down by 75.
                    int current = SingletonBase<BoosterManager>.Instance.SecondsToActiveBoosterEnd();
                    int max = SingletonBase<BoosterManager>.Instance.GetActiveBoosterMaxTimeInSeconds();

                    float value = ((float)current / (float)max);


                    value = maskMaxHeight * value;

                    CurrentBoosterUI.Mask.offsetMax = new Vector2(CurrentBoosterUI.Mask.offsetMax.x, -1.0f * (maskMaxHeight - value));
                }
            }
            else
            {
                BoosterTitleOrTimer.text = LocalizationManager.Instance.GetString("booster");
                if (CurrentBoosterUI != null && CurrentBoosterUI.Mask != null)
                {
                    // With no running booster, the top edge drops by the full height and hides the
                    // mask's content.
                    CurrentBoosterUI.Mask.offsetMax = new Vector2(CurrentBoosterUI.Mask.offsetMax.x, -1.0f * maskMaxHeight);
                }
            }

            // The loop runs every frame and stops only when the object is disabled or destroyed.
            yield return null;
        }
    }
}
