/*
 * Shows tournament prize progress as a bar whose x scale is the share of points earned between the
 * previous and next tier, with a points counter and the current and next tier numbers. InitFill
 * draws the starting state from the last saved total. Each observed prize event starts UpdateFill,
 * which animates the bar tier by tier through ScaleAnimation, plays a pop through
 * BarFilledAnimation at each tier crossed, and finally saves the new total. oldPointAmount carries
 * the displayed total between these steps. The static maxedOut flag switches every instance to a
 * plain number count once the maximum is reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TournamentPrizeBarUINew : MonoBehaviour, IDDEventObserver
{
	private static bool barFilled = false;

	[SerializeField]
	private Transform BarFill;
	[SerializeField]
	Text PrizePointsText;
	[SerializeField]
	Image PrizeIconImage;
	[SerializeField]
	private AnimationCurve SimpleBounce;
	[SerializeField]
	private AnimationCurve BarFilledAnimationCurve;
	[SerializeField]
	private Image PrizeBarBG;
	[SerializeField]
	private Image PrizeBarFill;
	[SerializeField]
	private Image StarIcon;
	[SerializeField]
	private Text TierCurrentText;
	[SerializeField]
	private Text TierNextText;
	[SerializeField]
	private PrizeUIManagerNew PrizeManager;
	[SerializeField]
	GameObject ProgressBar;

	/// <summary>
	/// Point total the bar currently shows; it is -1 until InitFill runs, and UpdateFill animates
	/// from it to the live total.
	/// </summary>
	private int oldPointAmount = -1;
	private int oldPointPrizeAmount;
	private bool isMaxed;
	private bool isInit;
	private bool holdCounters;
	private bool fillRunning;
	private bool fillPending;

	private TournamentPrize currentPrize;
	/// <summary>
	/// Static, so once any bar reaches the maximum, every later update on any instance only counts
	/// the number up.
	/// </summary>
	private static bool maxedOut;

	void Start()
	{
		Initialize();
	}

	public void Initialize()
	{
		// InitFill must run first: it sets isInit and oldPointAmount, which UpdateFill relies on.
		InitFill();

		RectTransform rt = BarFill.GetComponent<RectTransform>();

		float maxPrizePoints = SingletonBase<TournamentPrizeManager>.Instance.GetMaxPrizePoints();
		var tiers = SingletonBase<TournamentPrizeManager>.Instance.GetPrizeTiers();
		if (tiers != null)
		{
			foreach (var tier in tiers)
			{
			}
		}

		PrizeManager.InitializeState(SingletonBase<TournamentPrizeManager>.Instance.GetPrizePoints(), tiers);
	}

	private void InitFill()
	{
		isInit = true;

		var prizePoints = SingletonBase<TournamentPrizeManager>.Instance.GetPrizePoints();
		var lastSeasonPrize = SingletonBase<TournamentPrizeManager>.Instance.GetLastPrizePoints(-1);
		var maxSeasonPoints = SingletonBase<TournamentPrizeManager>.Instance.GetMaxPrizePoints();
		var nextSeasonPrize = SingletonBase<TournamentPrizeManager>.Instance.GetNextPrizePoints();

		// A positive saved total replaces the live points, so the bar opens where it was last
		// drawn and the next UpdateFill animates the gap.
		if (SingletonBase<GameManager>.Instance.GetInt("oldPrizeAmount") > 0)
		{
			prizePoints = SingletonBase<GameManager>.Instance.GetInt("oldPrizeAmount");
		}

		float fill = 0;

		if (prizePoints >= maxSeasonPoints)
		{
			//bar is already full
			fill = 1;

			PrizePointsText.text = prizePoints.ToString();
			TierCurrentText.text = string.Empty;
			TierNextText.text = string.Empty;
			isMaxed = true;
		}
		else
		{
			//bar is cut if the season prize is not starting at 0
			fill = ((prizePoints - lastSeasonPrize) / ((float)nextSeasonPrize - (float)lastSeasonPrize));
			// Example: with the last tier at 100, the next at 250 and 175 points, fill is 75 / 150
			// = 0.5 and the text reads "75/150".
			PrizePointsText.text = (prizePoints - lastSeasonPrize) + "/" + (nextSeasonPrize - lastSeasonPrize);
			TierCurrentText.text = SingletonBase<TournamentPrizeManager>.Instance.GetCurrentTierNumber(prizePoints).ToString();
			TierNextText.text = SingletonBase<TournamentPrizeManager>.Instance.GetNextTierNumber(prizePoints).ToString();
		}

		BarFill.transform.localScale = new Vector3(fill, 1, 1);

		// These become the starting point for the next UpdateFill.
		oldPointAmount = prizePoints;
		oldPointPrizeAmount = lastSeasonPrize;
	}

	/// <summary>
	/// Returns the first tier threshold above currentpoints, so tiers must be in ascending order;
	/// past the last tier it returns the last threshold, and an empty list gives 0. With tiers at
	/// 100, 250 and 500, 175 gives 250 and 600 gives 500.
	/// </summary>
	private int GetNextSeasonPrizePoints(List<TournamentPrizeTier> tiers, int currentpoints)
	{
		var previousTierPoints = 0;
		foreach (var tier in tiers)
		{
			if (tier.RequiredPoints > currentpoints)
			{
				return tier.RequiredPoints;
			}
			previousTierPoints = tier.RequiredPoints;
		}

		return previousTierPoints;
	}

	/// <summary>
	/// Counts the tiers reached, stopping at the first threshold above currentpoints; with tiers at
	/// 100, 250 and 500, 250 points gives 2 and 99 gives 0.
	/// </summary>
	private int GetCurrentTier(List<TournamentPrizeTier> tiers, int currentpoints)
	{
		int currentTier = 0;
		foreach (var tier in tiers)
		{
			if (tier.RequiredPoints > currentpoints)
			{
				return currentTier;
			}
			currentTier++;
		}

		return currentTier;
	}

	private IEnumerator UpdateFill(float t)
	{
		// Before InitFill has run there is no starting point to animate from.
		if (!isInit)
		{
			yield break;
		}

		var tiers = SingletonBase<TournamentPrizeManager>.Instance.GetPrizeTiers();
		var lastSeasonPrize = SingletonBase<TournamentPrizeManager>.Instance.GetLastPrizePoints(oldPointAmount);
		var prizePoints = SingletonBase<TournamentPrizeManager>.Instance.GetPrizePoints();
		var maxSeasonPoints = SingletonBase<TournamentPrizeManager>.Instance.GetMaxPrizePoints();
		var nextSeasonPrize = SingletonBase<TournamentPrizeManager>.Instance.GetNextPrizePoints();
		var gainedPoints = prizePoints - oldPointAmount;

		// No change to show, for example when an event arrives without new points.
		if (gainedPoints == 0)
		{
			yield break;
		}

		// Once maxed there are no tiers left to fill, so only the total counts up.
		if (maxedOut)
		{
			yield return CounterAnimation(oldPointAmount, prizePoints, 0.5f,
											PrizePointsText, "", "");


			oldPointAmount = prizePoints;
			SingletonBase<GameManager>.Instance.SetInt("oldPrizeAmount", prizePoints);

			yield break;
		}

		//if we have points greater than our required for our next tier
		//need to run this for X times the amount of tiers we have
		while (gainedPoints + oldPointAmount >= GetNextSeasonPrizePoints(tiers, oldPointAmount))
		{
			// This is the loop's exit once the maximum is reached, since past the last tier
			// GetNextSeasonPrizePoints stops rising and gainedPoints no longer shrinks.
			if (oldPointAmount >= maxSeasonPoints)
			{
				break;
			}

			// Each pass fills the bar to the full width of the current tier. Example: tiers at
			// 100, 250 and 500 with a maximum of 500, showing 175 and gaining 425: the bar fills
			// to 250 and pops, fills to 500 and pops, then the maximum check ends the loop.
			var maxPointsToThisTier = GetNextSeasonPrizePoints(tiers, oldPointAmount);
			var currentTier = GetCurrentTier(tiers, oldPointAmount);

			yield return StartCoroutine(ScaleAnimation(0.5f, oldPointAmount - lastSeasonPrize, maxPointsToThisTier - lastSeasonPrize, maxPointsToThisTier - lastSeasonPrize, currentTier, currentTier + 1));

			gainedPoints -= (maxPointsToThisTier - oldPointAmount);
			//the new old point amount bumps up to the next tier we've gone past
			oldPointAmount = maxPointsToThisTier;

			lastSeasonPrize = SingletonBase<TournamentPrizeManager>.Instance.GetLastPrizePoints(oldPointAmount);
			// PrizeManager is told about each tier reached in turn, before the pop plays.
			PrizeManager.UpdateState(oldPointAmount);
			yield return StartCoroutine(BarFilledAnimation());
		}

		// Saving first means the InitFill below reads the full total and draws a full bar with
		// only the number shown.
		if (oldPointAmount >= maxSeasonPoints)
		{
			// we are at max points
			SingletonBase<GameManager>.Instance.SetInt("oldPrizeAmount", prizePoints);
			maxedOut = true;
			InitFill();
		}
		else
		{
			var currentTier = GetCurrentTier(tiers, oldPointAmount);
			var maxPointsToThisTier = GetNextSeasonPrizePoints(tiers, oldPointAmount);

			// The points left after the last crossing only part-fill the current tier.
			yield return StartCoroutine(ScaleAnimation(0.5f, oldPointAmount - lastSeasonPrize, (oldPointAmount + gainedPoints) - lastSeasonPrize,
														 maxPointsToThisTier - lastSeasonPrize, currentTier, currentTier + 1));
		}
		
		// Saving the live total makes a later InitFill start here instead of replaying the
		// animation.
		oldPointAmount = prizePoints;
		oldPointPrizeAmount = lastSeasonPrize;

		SingletonBase<GameManager>.Instance.SetInt("oldPrizeAmount", prizePoints);
	}

	/// <summary>
	/// Counts a label from start to end over timeToFull seconds along SimpleBounce; the last line
	/// writes the exact end value, since the final frame's curve value may not land on it.
	/// </summary>
	IEnumerator CounterAnimation(float start, float end, float timeToFull, Text textToUpdate, string preText = "", string postText = "")
	{
		float delta = end - start;
		float t = 0;

		while (t < timeToFull)
		{
			t += Time.deltaTime;

			float val = start + delta * SimpleBounce.Evaluate(t / timeToFull);

			textToUpdate.text = preText + ((int)val) + postText;

			yield return null;
		}
		textToUpdate.text = preText + ((int)end) + postText;
	}

	IEnumerator ScaleAnimation(float timeToFull, float startCount, float endCount, float maxCount, int tierCurrent, int tierNext)
	{
		// Bar width is count divided by maxCount: with start 75, end 150 and max 150, the bar
		// grows from 0.5 to 1 while the label counts from 75/150 to 150/150.
		var old = startCount / maxCount;
		var finalBarScale = endCount / maxCount;
		var delta = endCount - startCount;
		var deltaOldToNew = finalBarScale - old;
		float timer = 0;
		float val = 0;
		float rawVal = 0;

		Vector3 scale = new Vector3(1, 1, 1);

		barFilled = false;

		//Animate the number at the same pace as the bar fill
		while (timer < timeToFull)
		{
			timer += Time.deltaTime;

			val = old + deltaOldToNew * SimpleBounce.Evaluate(timer / timeToFull);
			rawVal = startCount + delta * SimpleBounce.Evaluate(timer / timeToFull);

			PrizePointsText.text = ((int)rawVal) + "/" + ((int)maxCount);
			TierCurrentText.text = tierCurrent.ToString();
			TierNextText.text = tierNext.ToString();

			scale = BarFill.transform.localScale;
			scale.x = val;
			BarFill.transform.localScale = scale;

			yield return null;
		}

		// Snap to the exact end values, since the last frame's curve value may not equal the
		// target.
		scale = BarFill.transform.localScale;
		scale.x = finalBarScale;
		BarFill.transform.localScale = scale;

		PrizePointsText.text = ((int)endCount) + "/" + ((int)maxCount);
		TierCurrentText.text = tierCurrent.ToString();
		TierNextText.text = tierNext.ToString();
	}

	IEnumerator BarFilledAnimation()
	{
		float timer = 0;
		// The curve value is added to the bar's x and y scale for half a second, then the original
		// scale is restored so repeated pops do not accumulate.
		Vector3 startScale = ProgressBar.transform.localScale;
		float scale = 0;

		while (timer < 0.5f)
		{
			timer += Time.deltaTime;
			scale = BarFilledAnimationCurve.Evaluate(timer / 0.5f);
			ProgressBar.transform.localScale = startScale + new Vector3(scale, scale, 0);
			yield return null;
		}

		ProgressBar.transform.localScale = startScale;

		barFilled = false;
	}

	/// <summary>
	/// Only in debug builds does a click mark a pending tournament match result of 1; in other
	/// builds it does nothing.
	/// </summary>
	public void OnClick()
	{
		if (Debug.isDebugBuild)
		{
			SingletonBase<GameManager>.Instance.PlayerData.pendingTournamentMatchResult = 1;
		}
	}

	/// <summary>
	/// Each registration is paired with a removal in OnDisable, so a disabled bar receives no
	/// events.
	/// </summary>
	private void OnEnable()
	{
		fillRunning = false;
		fillPending = false;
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

	/// <summary>
	/// HoldCounters pauses updates, and ResumeCounters lifts the pause and triggers one; any other
	/// observed event starts UpdateFill unless updates are held.
	/// </summary>
	public void EventHappened(DDEvent se)
	{
		if (se.EventName == DDSportsEvents.HoldCounters.ToString())
		{
			holdCounters = true;
		}
		if (se.EventName == DDSportsEvents.ResumeCounters.ToString())
		{
			holdCounters = false;
		}

		if (!holdCounters)
		{
			if (fillRunning)
			{
				fillPending = true;
			}
			else
			{
				StartCoroutine(RunFills());
			}
		}
	}

	private IEnumerator RunFills()
	{
		fillRunning = true;
		do
		{
			fillPending = false;
			yield return StartCoroutine(UpdateFill(0.8f));
		} while (fillPending);
		fillRunning = false;
	}

	public string ObserverId()
	{
		return "TournamentPrizeBar";
	}
}
