/*
 * Owns the tier markers on the prize bar. CreatePrizeTier clones the big or small template under
 * this object, positions the clone, and keeps it in a list. CheckPrizes walks that list and marks
 * tiers as gained, opening pending ones through TournamentPrizeManager with a pop animation.
 * Disabling destroys all markers, so CreatePrizeTier must be called again, as Initialize does,
 * before the markers show again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TournamentPrizeUIManager : MonoBehaviour
{
    [SerializeField]
    private TournamentPrizeUI TemplateBig;
    [SerializeField]
    private TournamentPrizeUI TemplateSmall;
    [SerializeField]
    private AnimationCurve PrizePopCurve;

    private List<TournamentPrizeUI> prizes;

    public void CreatePrizeTier(PrizeIcon icon, bool isBigPrize, int points, float xLoc, TournamentPrizeUI.OnClickTierPrize del, string custonIconName = "")
    {
        // Created on first use; CheckPrizes and OnDisable treat a null list as having no markers.
        if (prizes == null)
            prizes = new List<TournamentPrizeUI>();


        TournamentPrizeUI prizeObj = null;

        if (isBigPrize)
        {
            prizeObj = Instantiate(TemplateBig.gameObject).GetComponent<TournamentPrizeUI>();
        }
        else
        {
            prizeObj = Instantiate(TemplateSmall.gameObject).GetComponent<TournamentPrizeUI>();
        }

        // Activated explicitly so that a clone of an inactive template still shows.
        prizeObj.gameObject.SetActive(true);
        prizeObj.SetOnClickEvent(del);
        // Passing false keeps the clone's local layout, so the anchoredPosition set below is
        // relative to this object.
        prizeObj.transform.SetParent(this.gameObject.transform, false);
        prizeObj.Points = points;
        RectTransform rectT = prizeObj.GetComponent<RectTransform>();
        rectT.anchoredPosition = new Vector2(xLoc, 0);

        prizes.Add(prizeObj);

        prizeObj.SetIcon(icon, custonIconName);

    }

    /// <summary>
    /// Updates all shown cards illumination. this is important after player press play.
    /// </summary>
    public void CheckPrizes()
    {
        if (prizes != null)
        {
            foreach (TournamentPrizeUI prize in prizes)
            {
                var tierState = SingletonBase<TournamentPrizeManager>.Instance.GetTierState(prize.Points);

                // A Locked tier is shown as gained. A Pending tier is opened here and gets the pop
                // animation only if OpenTier succeeds. Any other state leaves the marker as it is.
                if (tierState == TournamentPrizeManager.TierState.Locked)
                {
                    prize.Gained();

                }
                else if (tierState == TournamentPrizeManager.TierState.Pending)
                {
                    if (SingletonBase<TournamentPrizeManager>.Instance.OpenTier(prize.Points))
                    {
                        prize.Gained();

                        DDBasicAnimations.SimpleTransformScaling(prize.BG.gameObject.transform, 0.5f, PrizePopCurve);
                    }

                }
            }
        }
    }


    void OnDisable()
    {
        if (prizes != null)
        {
            foreach (TournamentPrizeUI prize in prizes)
            {
                Destroy(prize.gameObject);
            }
            prizes.Clear();
        }
    }

    public void TryToOpenPrizes()
    {
        CheckPrizes();
    }
}
