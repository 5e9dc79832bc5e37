/*
 * Drives the tournament progress bar. Initialize animates the fill to the current prize points and
 * places one marker per prize tier along the bar; clicking a marker tries to open its tier. Two
 * coroutines animate the fill scale and the points counter using the SimpleBounce curve. While
 * enabled, the bar listens for prize-point and tier events and reruns the fill and the prize check
 * each time. A HoldCounters event pauses this until ResumeCounters arrives. Points come from
 * TournamentPrizeManager, and marker visuals belong to TournamentPrizeUIManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class TournamentPrizeBarUI : MonoBehaviour, IDDEventObserver
{

    [SerializeField]
    TournamentPrizeUIManager prizeUIManager;  
    [SerializeField]
    private Transform BarFill;
    [SerializeField]
    private Text PrizePointsText;
    [SerializeField]
    public Image PrizeIconImage;

    [SerializeField]
    private AnimationCurve SimpleBounce;
    [SerializeField]
    public Image PrizeBarBG;

    [SerializeField]
    public Image PrizeBarFill;

    [SerializeField]
    public Image StarIcon;

    /// <summary>
    /// Points shown after the last update. Each counter animation starts from this value, so the
    /// first one counts up from zero.
    /// </summary>
    private int oldPointAmount;

    /// <summary>
    /// While true, any event except ResumeCounters leaves the bar and the prizes untouched.
    /// </summary>
    private bool holdCounters;

    //For tournamentRewards
    private TournamentPrize currentPrize;


    public void Initialize()
    {

        UpdateFill(0.5f);
        RectTransform barRect = BarFill.GetComponent<RectTransform>();

        float maxPoints = SingletonBase<TournamentPrizeManager>.Instance.GetMaxPrizePoints();
        var tiers = SingletonBase<TournamentPrizeManager>.Instance.GetPrizeTiers();

        if (tiers != null)
        {
            foreach (TournamentPrizeTier tier in tiers)
            {
                // Copies the loop variable so each click handler opens its own tier.
                var local = tier;
                // Marker position as a fraction of the bar width. For example, a tier at 250 of
                // 1000 max points is placed at x = 0.25 × the bar's width.
                var thisX = (tier.RequiredPoints / maxPoints);
                // Only tiers with a Custom icon get the big template.
                prizeUIManager.CreatePrizeTier(tier.Icon, ((tier.Icon == PrizeIcon.Custom) ? true : false), tier.RequiredPoints, thisX * barRect.rect.width, () =>
                {
                    if (SingletonBase<TournamentPrizeManager>.Instance.OpenTier(local.RequiredPoints))
                    {
                        prizeUIManager.CheckPrizes();
                    }
                    else
                        Debug.Log("Not enough points...");
                }, tier.CustomIconName);
            }
        }

        // Marks or opens tiers already reached, without waiting for a click.
        prizeUIManager.CheckPrizes();

    }


    private void UpdateFill(float t)
    {
        float points = SingletonBase<TournamentPrizeManager>.Instance.GetPrizePoints();
        float maxPoints = SingletonBase<TournamentPrizeManager>.Instance.GetMaxPrizePoints();
        float nextPoints = SingletonBase<TournamentPrizeManager>.Instance.GetNextPrizePoints();

        if (BarFill != null)
        {
            // The fill is the bar's x scale. Past the maximum it is held at 1, and the counter
            // drops its "/max" suffix.
            var fillAmount = points / maxPoints;

            if (fillAmount <= 1)
            {
                StartCoroutine(ScaleAnimation(t, BarFill.transform.localScale.x, fillAmount));
                StartCoroutine(CounterAnimation(oldPointAmount, points, t, PrizePointsText, string.Empty, "/" + maxPoints.ToString()));
            }
            else
            {
                StartCoroutine(ScaleAnimation(t, BarFill.transform.localScale.x, 1));
                StartCoroutine(CounterAnimation(oldPointAmount, points, t, PrizePointsText, string.Empty, string.Empty));
            }

            oldPointAmount = (int)points;

        }
    }

    private IEnumerator CounterAnimation(float start, float end, float timeToFull, Text textToUpdate, string preText = "", string postText = "")
    {
        float delta = end - start;
        float t = 0;

        // Each frame samples the curve at elapsed time over total time. The assignment after the
        // loop sets the exact end value, whatever the curve gave at its last sample.
        while (t < timeToFull)
        {
            t += Time.deltaTime;
            float val = start + delta * SimpleBounce.Evaluate(t / timeToFull);
            textToUpdate.text = preText + ((int)val).ToString() + postText;
            yield return null;
        }

        textToUpdate.text = preText + ((int)end).ToString() + postText;
    }


    private IEnumerator ScaleAnimation(float timeToFull, float start, float end)
    {
        float delta = end - start;
        float t = 0;
        float val = 0;

        while (t < timeToFull)
        {
            t += Time.deltaTime;
            val = start + delta * SimpleBounce.Evaluate(t / timeToFull);
            var scale = BarFill.transform.localScale;
            scale.x = val;
            BarFill.transform.localScale = scale;
            yield return null;
        }

        var scaleEnd = BarFill.transform.localScale;
        scaleEnd.x = end;
        BarFill.transform.localScale = scaleEnd;
    }


    public void OnClick()
    {
        // Debug builds only. Counters are held before 1000 points are added, so the bar does not
        // animate until a ResumeCounters event arrives.
        if (Debug.isDebugBuild)
        {
            DDSportsEventManager.AddSportsEvent(DDSportsEvents.HoldCounters, null);

            SingletonBase<TournamentPrizeManager>.Instance.UpdatePoints(1000);
            TournamentPointsGainedDialog dialog = SingletonBase<DialogManager>.Instance.GetDialog<TournamentPointsGainedDialog>();
        }
    }

    /// <summary>
    /// Subscriptions pair with the removals in OnDisable, so a disabled bar receives no events.
    /// </summary>
    private void OnEnable()
    {
        DDSportsEventManager.AddObserver(this, DDSportsTournamentEvents.PrizePointsUpdated);
        DDSportsEventManager.AddObserver(this, DDSportsEvents.HoldCounters);
        DDSportsEventManager.AddObserver(this, DDSportsEvents.ResumeCounters);
        DDSportsEventManager.AddObserver(this, DDSportsTournamentEvents.TiersUnopened);
    }

    private void OnDisable()
    {
        DDSportsEventManager.RemoveObserver(this, DDSportsTournamentEvents.PrizePointsUpdated);
        DDSportsEventManager.RemoveObserver(this, DDSportsEvents.HoldCounters);
        DDSportsEventManager.RemoveObserver(this, DDSportsEvents.ResumeCounters);
        DDSportsEventManager.RemoveObserver(this, DDSportsTournamentEvents.TiersUnopened);


    }

    public void EventHappened(DDEvent se)
    {
        if (se.EventName == DDSportsEvents.HoldCounters.ToString())
        {
            holdCounters = true;
        }
        else if (se.EventName == DDSportsEvents.ResumeCounters.ToString())
        {
            holdCounters = false;
        }

        // Every event reaches here, including prize-point and tier events, and refreshes the fill
        // and the prizes unless counters are held.
        if (!holdCounters)
        {
            UpdateFill(0.8f);
            prizeUIManager.TryToOpenPrizes();
        }
    }

    public string ObserverId()
    {
        return "TournamentPrizeBar";
    }
}
