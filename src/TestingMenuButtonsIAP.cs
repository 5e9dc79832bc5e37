/*
 * Wires a debug panel of buttons in Start and refreshes their labels in Update. Each click flips a
 * purchase flag on the player data, raises an event through DDSportsEventManager, buys the SKU
 * picked in the dropdown, toggles the starter pack 3 timer entry, or opens the coin pack dialog.
 * All state lives in the GameManager and IAPManager singletons. Update redraws every label from
 * that state each frame, so a click shows its result on the next frame.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using System.Collections.Generic;
using NewIAPSetup;

public class TestingMenuButtonsIAP : MonoBehaviour
{
    public Button StarterPack;
    public Button BasketballPack;
    public Button ClearTransactionLog;

    public Button DailySpin;

    public Button SpecialOfferFox;
    public Button SpecialOfferChallenger;

    public Button BuySKU;
    public Dropdown SKUDropDown;

    public Button StarterPack2Timer;

    public Button CoinPackPopup;

    public Button StarterPackBoughtEvent;

    public Button DebugPaymentProcessing;

    public Button ResetIAPPurchaseFlags;

    public Button BoughtThisSession;

    // Use this for initialization
    void Start()
    {
        // Toggles rather than sets, so one button both marks and unmarks the starter pack as
        // bought.
        this.StarterPack.onClick.AddListener(()=> 
        {
            SingletonBase<GameManager>.Instance.PlayerData.starterPackBought = !SingletonBase<GameManager>.Instance.PlayerData.starterPackBought;
        });
        this.BasketballPack.onClick.AddListener(() =>
        {
            SingletonBase<GameManager>.Instance.PlayerData.basketballPackBought = !SingletonBase<GameManager>.Instance.PlayerData.basketballPackBought;
        });
        this.ClearTransactionLog.onClick.AddListener(() =>
        {
            UnityPurchasing.ClearTransactionLog();
        });
        this.SpecialOfferFox.onClick.AddListener(() =>
        {
            // The offer rides along as the event payload, so the listeners of Special_Offer pick
            // what to show.
            DDSportsEventManager.AddSportsEvent(DDSportsEvents.Special_Offer, SpecialOffers.Fox);
        });
        this.SpecialOfferChallenger.onClick.AddListener(() =>
        {
            DDSportsEventManager.AddSportsEvent(DDSportsEvents.Special_Offer, SpecialOffers.CoinsChallenger);
        });
        BuySKU.onClick.AddListener(() => 
        {
            // Reads the first Text under the dropdown as the SKU string, so the caption must hold
            // an SKUEnum name as filled in below.
            SingletonBase<IAPManager>.Instance.BuyItem(SKUDropDown.GetComponentInChildren<Text>().text);
        });
        // Options are rebuilt from the SKUEnum names so every enum value can be bought, and value
        // 0 selects the first name.
        SKUDropDown.options = new List<Dropdown.OptionData>();
        foreach (string sku in System.Enum.GetNames(typeof(SKUEnum)))
        {
            SKUDropDown.options.Add(new Dropdown.OptionData(sku));
        }
        SKUDropDown.value = 0;

        StarterPack2Timer.onClick.AddListener(() => 
        {
            // Toggles whether sku_starter_pack3 counts as seen. Removing the entry clears it, and
            // adding it stamps the current server-or-device time. Update shows a countdown only
            // while this entry exists.
            if (SingletonBase<GameManager>.Instance.PlayerData.TimedBundleSeen.ContainsKey(SKUEnum.sku_starter_pack3.ToString()))
            {
                SingletonBase<GameManager>.Instance.PlayerData.TimedBundleSeen.Remove(SKUEnum.sku_starter_pack3.ToString());
            }
            else
            {
                SingletonBase<GameManager>.Instance.PlayerData.TimedBundleSeen.Add(
                    SKUEnum.sku_starter_pack3.ToString(),
                    SingletonBase<GameManager>.Instance.GetServerOrDeviceTime());
            }
        });

        CoinPackPopup.onClick.AddListener(()=> 
        {
            CoinPackDialog package = SingletonBase<DialogManager>.Instance.GetDialog<CoinPackDialog>();
            package.Show();
        });

        StarterPackBoughtEvent.onClick.AddListener(() =>
        {
             // Raises four events in this order with fixed test payloads: the starter pack 2 SKU,
             // 6 for Car_Gained, 20 for MaxTickets_Gained and 117 for Level_Gained.
             DDSportsEventManager.AddSportsEvent(DDSportsEvents.ItemBought, SKUEnum.sku_starter_pack_2.ToString());
            DDSportsEventManager.AddSportsEvent(DDSportsEvents.Car_Gained, 6);
            DDSportsEventManager.AddSportsEvent(DDSportsEvents.MaxTickets_Gained, 20);
            DDSportsEventManager.AddSportsEvent(DDSportsEvents.Level_Gained, 117);
        });

        DebugPaymentProcessing.onClick.AddListener(()=> 
        {
            SingletonBase<GameManager>.Instance.CheckPaymentProcessingInDebugMode = !SingletonBase<GameManager>.Instance.CheckPaymentProcessingInDebugMode;
        });
        ResetIAPPurchaseFlags.onClick.AddListener(()=> 
        {
            // Uses an empty array, not null, so loops over PurchasedProducts still run and find
            // nothing.
            SingletonBase<GameManager>.Instance.PlayerData.PurchasedProducts = new SKUDataObject[0];
        });
    }

    // Update is called once per frame
    void Update()
    {
        // Labels are rewritten every frame, so flags changed by these buttons or by other code
        // show up without any extra refresh call.
        StarterPack.GetComponentInChildren<Text>().text = "Starter Pack Bought: " + SingletonBase<GameManager>.Instance.PlayerData.starterPackBought.ToString();
        BasketballPack.GetComponentInChildren<Text>().text = "Basketball Pack Bought: " + SingletonBase<GameManager>.Instance.PlayerData.basketballPackBought.ToString();
        ClearTransactionLog.GetComponentInChildren<Text>().text = "Clear Transaction Log";
        DailySpin.GetComponentInChildren<Text>().text = "Show DailySpin";
        SpecialOfferFox.GetComponentInChildren<Text>().text = "Show Fox Offer";
        SpecialOfferChallenger.GetComponentInChildren<Text>().text = "Challenger Offer";
        DebugPaymentProcessing.GetComponentInChildren<Text>().text = "Check Payment Processing \n" + SingletonBase<GameManager>.Instance.CheckPaymentProcessingInDebugMode.ToString();

        if (SingletonBase<GameManager>.Instance.PlayerData.TimedBundleSeen.ContainsKey(SKUEnum.sku_starter_pack3.ToString()))
        {
            //Got a Timer in the Data
            System.TimeSpan timeSpan = SingletonBase<IAPManager>.Instance.TimeUntilBundleExpires(SKUEnum.sku_starter_pack3.ToString());
            // Example: 5 min 7 s left prints "05:07", and 75 min 3 s prints "75:03" because whole
            // minutes are never folded into hours. Zero or negative time takes the expired text.
            if (timeSpan.TotalMinutes > 0)
            {
                // Writes to the button's second child, so the timer label must sit at child index
                // 1.
                StarterPack2Timer.transform.GetChild(1).GetComponent<Text>().text = ((int)timeSpan.TotalMinutes).ToString("D2") + ":" + timeSpan.Seconds.ToString("D2") + " Until bundle expires";
            }
            else
            {
                StarterPack2Timer.transform.GetChild(1).GetComponent<Text>().text = "Expried, click to unsee";
            }
        }
        else
        {
            StarterPack2Timer.transform.GetChild(1).GetComponent<Text>().text = "Not Seen, click to See";
        }

        // Shows whether IAPManager reports a purchase during this session.
        BoughtThisSession.GetComponentInChildren<Text>().text = "IAP Bought: " + SingletonBase<IAPManager>.Instance.HasBoughtIAPThisSession().ToString();
    }
}
