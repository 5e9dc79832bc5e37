/*
 * Subscribes six reward events on DDSportsEventManager during Init and answers each one by
 * fetching a dialog from DialogManager and showing it with the event's payload. Each handler casts
 * the payload to the shape its dialog needs: a boxed int for cars, levels and ticket caps, a
 * string array for skins and outfits, and an int array for upgrade points. Init must run once the
 * event manager's singleton exists, because AddObserver reaches into its instance.
 */
using System.Collections;

public class ContentObserver : SingletonBase<ContentObserver>
{
    public IEnumerator Init()
    {
        // All six observers report the same id, which the event manager only writes into its log.
        // The (int) cast unboxes, so these three events need a payload that is exactly a boxed
        // int.
        DDSportsEventManager.AddObserver(() => { return "ContentObserver"; }, (DDEvent se) => { CarRecieved((int)se.EventObject); }, DDSportsEvents.Car_Gained);
        DDSportsEventManager.AddObserver(() => { return "ContentObserver"; }, (DDEvent se) => { LevelRecieved((int)se.EventObject); }, DDSportsEvents.Level_Gained);
        DDSportsEventManager.AddObserver(() => { return "ContentObserver"; }, (DDEvent se) => { MaxTicketsRecieved((int)se.EventObject); }, DDSportsEvents.MaxTickets_Gained);
        DDSportsEventManager.AddObserver(() => {return "ContentObserver"; },(DDEvent se) => { CarSkinGained(se.EventObject); }, DDSportsEvents.Car_Skin_Gained);
        DDSportsEventManager.AddObserver(() => {return "ContentObserver"; },(DDEvent se) => { CarOutfitGained(se.EventObject); }, DDSportsEvents.Car_Outfit_Gained);
        DDSportsEventManager.AddObserver(() => {return "ContentObserver"; },(DDEvent se) => { UpgradePointGained(se.EventObject); }, DDSportsEvents.Upgrade_Points_Gained);
        yield return null;
    }

    /// <summary>
    /// Expects a string array holding a CarID member name and an outfit id, and turns it into one
    /// skin event per SkinGroups value. For example, if the name parses to CarID value 3 with
    /// outfit "x", each group gets {"3", "x", groupName}.
    /// </summary>
    private void CarOutfitGained(object data)
    {
        var stringData = data as string[];
        var carEnum = (CarID)System.Enum.Parse(typeof(CarID), stringData[0]);
        var outfitId = stringData[1];

        foreach (SkinGroups skinGroups in System.Enum.GetValues(typeof(SkinGroups)))
        {
            // The car goes on as its numeric value in text form, not as the name that came in, and
            // each call opens its own skin dialog.
            CarSkinGained(new []{((int)carEnum).ToString(), outfitId, skinGroups.ToString()});
        }
    }

    private void CarSkinGained(object data)
    {
        var dialog = SingletonBase<DialogManager>.Instance.GetDialog<SkinGainedDialog>();
        // The "as" cast passes null to the dialog when the payload is not a string array;
        // UpgradePointGained does the same with int arrays.
        dialog.Show(data as string[]);	
    }

    private void UpgradePointGained(object data)
    {
        var dialog = SingletonBase<DialogManager>.Instance.GetDialog<UpgradePointGainedDialog>();
        dialog.Show(data as int[]);	
    }

    private void CarRecieved(int carId)
    {
        var dialog = SingletonBase<DialogManager>.Instance.GetDialog<CharacterPurchasedDialog>();
        dialog.Show(carId);
    }

    private void LevelRecieved(int levelId)
    {
        var dialog = SingletonBase<DialogManager>.Instance.GetDialog<LevelPurchasedDialog>();
        dialog.Show(levelId);
    }

    private void MaxTicketsRecieved(int maxTicketAmount)
    {
        var dialog = SingletonBase<DialogManager>.Instance.GetDialog<MaximumTicketsPurchasedDialog>();
        dialog.Show(maxTicketAmount);
    }
}
