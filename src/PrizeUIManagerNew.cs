/*
 * Builds the row of prize tiers and keeps it in step with the player's prize points.
 * InitializeState must run first: it creates one slot per tier in list order, numbered from 1,
 * unlocks those already reached and marks the first unreached tier as ongoing. UpdateState then
 * unlocks, with animation, any slot the new points reach and moves the ongoing mark.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrizeUIManagerNew : MonoBehaviour
{
    [SerializeField]
    PrizeSlot SlotTemplate;

    List<TournamentPrizeTier> tiers;
    List<PrizeSlot> createdSlots = new List<PrizeSlot>();
    int oldPoints = -1;

    public void InitializeState(int currentPoints, List<TournamentPrizeTier> prizeTiers)
    {
        this.tiers = prizeTiers;
        int index = 0;
        if (tiers != null)
        {
            oldPoints = currentPoints;
            bool ongoingfound = false;
            foreach (TournamentPrizeTier tier in tiers)
            {
                bool o = false;
                index = index + 1;
                // Example: tiers needing 100, 300 and 600 with 350 points give slots 1 and 2
                // unlocked and slot 3 ongoing.
                if (!ongoingfound && tier.RequiredPoints > currentPoints)
                {
                    ongoingfound = true;
                    o = true;
                }
                TournamentPrizeManager.Instance.OpenTier(tier.RequiredPoints);
                CreateSlot(tier, tier.RequiredPoints <= currentPoints, index.ToString(), o);
            }
        }
    }
    
    public void UpdateState(int currentPoints)
    {
        // oldPoints stays -1 until InitializeState gets a tier list, so updates before that are
        // ignored.
        if (oldPoints < 0)
        {
            return;
        }
        bool ongoingfound = false;
        foreach (PrizeSlot slot in createdSlots)
        {
            if (!slot.isUnlocked && slot.tier.RequiredPoints <= currentPoints)
            {
                this.UnlockSlot(slot);
                TournamentPrizeManager.Instance.OpenTier(slot.tier.RequiredPoints);
            }
            if (!ongoingfound && slot.tier.RequiredPoints > currentPoints)
            {
                ongoingfound = true;
                slot.SetAsOngoing();
            }
        }
    }

    void CreateSlot(TournamentPrizeTier tier, bool unlocked, string tierText, bool isOngoing)
    {
        PrizeSlot newSlot = Instantiate(SlotTemplate.gameObject).GetComponent<PrizeSlot>();
        newSlot.transform.SetParent(this.transform);
        // SetParent keeps the world scale by default, so the local scale is reset to one under
        // this container.
        newSlot.transform.localScale = Vector3.one;
        newSlot.CreateSlot(tier, unlocked, tierText, isOngoing);
        createdSlots.Add(newSlot);
    }

    void UnlockSlot(PrizeSlot slot)
    {
        slot.UnlockSlot();
    }

}
