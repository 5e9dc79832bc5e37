/*
 * Builds and queues a dialog that lists tournament points. It adds one row per dictionary entry,
 * then a total row and a rank-points row, all cloned from one template into ItemContainer. Closing
 * the dialog raises a PointPopupClosed sports event after the base teardown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TournamentPointsGainedDialog : Dialog<TournamentPointsGainedDialog>
{

    [SerializeField]
    private Text _title;
    [SerializeField]
    private PrizePointItem _itemTemplate;
    [SerializeField]
    private GameObject ItemContainer;

    public void Show(string message, Dictionary<string, int> givenPoints , int rankPointsGained)
    {
        _title.text = message;

        // sum is the total of all dictionary values. For {"win": 30, "goals": 12}, rows "+30" and
        // "+12" are added and the total row shows 42. An empty dictionary gives only the total
        // row, showing 0, and the rank row.
        int sum = 0;
        foreach (string pointType in givenPoints.Keys)
        {
            PrizePointItem prizeItem = Instantiate(_itemTemplate.gameObject).GetComponent<PrizePointItem>();
            prizeItem.gameObject.transform.SetParent(ItemContainer.transform);
            prizeItem.SetTexts(pointType, "+" + givenPoints[pointType].ToString());
            sum += givenPoints[pointType]; 
        }

        PrizePointItem prizeItemTotalPoints = Instantiate(_itemTemplate.gameObject).GetComponent<PrizePointItem>();
        // Extra top padding sets the two summary rows apart from the per-type rows above them.
        prizeItemTotalPoints.GetComponent<HorizontalLayoutGroup>().padding.top = 15;
        prizeItemTotalPoints.gameObject.transform.SetParent(ItemContainer.transform);
        prizeItemTotalPoints.SetTexts(SingletonBase<LocalizationManager>.Instance.GetString("total_points"), sum.ToString());

         PrizePointItem prizeItemRankPoints = Instantiate(_itemTemplate.gameObject).GetComponent<PrizePointItem>();
        prizeItemRankPoints.GetComponent<HorizontalLayoutGroup>().padding.top = 5;
        prizeItemRankPoints.gameObject.transform.SetParent(ItemContainer.transform);
        prizeItemRankPoints.SetTexts(SingletonBase<LocalizationManager>.Instance.GetString("rank_gained"), rankPointsGained.ToString());


        SingletonBase<DialogManager>.Instance.QueueDialog(this);
    }

    protected override void DestroyDialog()
    {
        base.DestroyDialog();

        DDSportsEventManager.AddSportsEvent(DDSportsTournamentEvents.PointPopupClosed, null);
    }
}
