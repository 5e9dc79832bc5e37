/*
 * Wires a buy button to one fixed SKU. Start fills every price label with the price-and-currency
 * string from IAPManager. It also adds a click listener that can close the current dialog, raises
 * a BuyItem event with the SKU name and location, notifies the ticket and coin counters, and logs
 * a purchase-started analytics event. OnEnable runs on every activation: when CheckIfAvailable is
 * set and IAPManager reports the product cannot be bought, it disables the button and swaps the
 * listed objects. The sku_custom value skips both.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IAPSlotDirectBuy : MonoBehaviour
{
    [SerializeField] 
    private Button Interaction;
    
    [SerializeField] 
    private List<Text> prices;
    
    [SerializeField] 
    private SKUEnum SKU;

    [SerializeField] 
    private string location;

    /// <summary>
    /// The click listener reads this field at click time, so a location set after Start still
    /// reaches the event and the analytics log.
    /// </summary>
    public string Location
    {
        get { return location; }
        set { location = value; }
    }

    [SerializeField] 
    private bool TryToClosePopup;

    [SerializeField] 
    private bool CheckIfAvailable;
    [SerializeField] 
    private List<GameObject> ObjectsToEnableIfIAPUnavailable;
    [SerializeField] 
    private List<GameObject> ObjectsToDisableIfIAPUnavailable;
    

    private void Start()
    {
        if (SKU == SKUEnum.sku_custom) return;
        if (Interaction != null)
        {
            Interaction.onClick.AddListener(() =>
            {
                if (TryToClosePopup)
                    SingletonBase<DialogManager>.Instance.CloseDialog();
                DDSportsEventManager.AddSportsEvent(DDSportsEvents.BuyItem, (object)new string[] { SKU.ToString(), location });
                TicketCountUpdater.TicketsAddedFrom(Vector3.zero);
                CoinCountUpdater.CoinsAddedFrom(Vector3.zero);
                
                SingletonBase<AnalyticsManager>.Instance.LogEventProduct(location, AnalyticsManager.ProductStateEnum.PurchaseStarted, SKU.ToString());

            });
        }
        
        // A single string is fetched once at Start and shared by every label.
        if(prices != null)
        {
            string priceString = SingletonBase<NewIAPSetup.IAPManager>.Instance.GetPriceAndCurrency(SKU.ToString());
            foreach (var priceText in prices)
            {
                priceText.text = priceString;
            }
        }
    }
    private void OnEnable()
    {
        if (SKU == SKUEnum.sku_custom) return;
        // Only the unavailable case is handled; nothing in this class turns the button back on or
        // reverses the object swaps.
        if(CheckIfAvailable &&(!SingletonBase<NewIAPSetup.IAPManager>.Instance.CanPurchaseProduct(SKU.ToString())))
        {
            if (Interaction != null)
            {
                Interaction.interactable=false;
            }
            if (ObjectsToEnableIfIAPUnavailable != null && ObjectsToEnableIfIAPUnavailable.Count > 0)
            {
                foreach(GameObject obj in ObjectsToEnableIfIAPUnavailable)
                {
                    obj.SetActive(true);
                }
            }
            if (ObjectsToDisableIfIAPUnavailable != null && ObjectsToDisableIfIAPUnavailable.Count > 0)
            {
                foreach (GameObject obj in ObjectsToDisableIfIAPUnavailable)
                {
                    obj.SetActive(false);
                }
            }
        }
    }
}
