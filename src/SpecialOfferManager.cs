/*
 * Turns gameplay events into in-app purchase offers, throttled by one shared timestamp so at most
 * one offer appears every fifteen minutes. Init must run before events fire, since it registers
 * the handlers with DDSportsEventManager. Events chain together: seeing an AI vehicle that is
 * neither seen nor open raises Saw_Car_For_First_Time, which can raise Special_Offer, and that
 * handler looks up the configured offer and shows a dialog. Show_Special_Offer_Dialog carries a
 * SKU directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Manager for special offer system, available events to listen to are documented in SpecialOfferManager
/// </summary>
public class SpecialOfferManager : SingletonBase<SpecialOfferManager>
{
    [SerializeField]
    List<SpecialOffer> SpecialOfferList;

    DateTime lastOffer;

    int timesWon;

    /// <summary>
    /// Initializes the manager, events listened to are:
    /// Special_Offer, Saw_AI_Car, Saw_Car_For_First_Time, Car_Unlocked, Show_Special_Offer_Dialog,
    /// Game_Won_Against_AI, Game_Lost_Against_AI
    /// </summary>
    /// <returns></returns>
    public IEnumerator Init()
    {
        // MinValue lets the first offer pass the fifteen-minute check.
        lastOffer = DateTime.MinValue;
        // All handlers register under the same observer id.
        DDSportsEventManager.AddObserver(SpecialOfferIdCallback, SpecialOfferEventFired, DDSportsEvents.Special_Offer);
        DDSportsEventManager.AddObserver(SpecialOfferIdCallback, SawAICarFired, DDSportsEvents.Saw_AI_Car);
        DDSportsEventManager.AddObserver(SpecialOfferIdCallback, SawCarFirstTimeFired, DDSportsEvents.Saw_Car_For_First_Time);
        DDSportsEventManager.AddObserver(SpecialOfferIdCallback, CharacterUnlockedFired, DDSportsEvents.Car_Unlocked);
        DDSportsEventManager.AddObserver(SpecialOfferIdCallback, ShowSpecialOfferDialog, DDSportsEvents.Show_Special_Offer_Dialog);
        DDSportsEventManager.AddObserver(SpecialOfferIdCallback, GameWonAgainstAIFired, DDSportsEvents.Game_Won_Against_AI);
        DDSportsEventManager.AddObserver(SpecialOfferIdCallback, GameLostAgainstAIFired, DDSportsEvents.Game_Lost_Against_AI);

        yield return null;
    }

    void SawAICarFired(DDEvent se)
    {
        // The payload must be an int vehicle id. Already-seen vehicles stop here, open vehicles
        // are only marked seen, and the rest raise the first-sighting event.
        int car = (int)se.EventObject;
        foreach (int seen in SingletonBase<GameManager>.Instance.PlayerData.seenCars)
        {
            if (seen == car)
            {
                return;
            }
        }

        //new car that we haven't seen
        if (SingletonBase<GameManager>.Instance.PlayerData.openCarIds.Contains(car))
        {
            SingletonBase<GameManager>.instance.PlayerData.seenCars.Add(car);
        }
        else
        {
            DDSportsEventManager.AddSportsEvent(DDSportsEvents.Saw_Car_For_First_Time, car);
        }
    }

    void SawCarFirstTimeFired(DDEvent se)
    {
        int car = (int)se.EventObject;

        // Raises the Fox offer only for vehicle id 14, and only while the fox character SKU can
        // still be bought.
        if(car == 14 && SingletonBase<NewIAPSetup.IAPManager>.Instance.CanPurchaseProduct(SKUEnum.sku_character_fox))
        {
            DDSportsEventManager.AddSportsEvent(DDSportsEvents.Special_Offer, SpecialOffers.Fox);
        }
    }


    void SpecialOfferEventFired(DDEvent se)
    {
        if(se.EventObject != null)
        {
            SpecialOffers offer = (SpecialOffers)se.EventObject;
            TryToShowOffer(offer);
        }          
    }

    void ShowSpecialOfferDialog(DDEvent se)
    {
        // Both display paths share lastOffer, so a dialog from either one restarts the window for
        // the other. The stamp is set before the SKU is checked, so a SKU that can't be bought, or
        // has no dialog, still uses up the window.
        if ((SingletonBase<GameManager>.Instance.GetServerOrDeviceTime() - lastOffer).TotalMinutes > 15)
        {
            lastOffer = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();

            Debug.Log("Showing new offer");
            if (se.EventObject != null)
            {
                SKUEnum SKU = (SKUEnum)se.EventObject;
                if(!SingletonBase<NewIAPSetup.IAPManager>.Instance.CanPurchaseProduct(SKU))
                {
                    return;
                }

                bool analytics = false;

                //NOTE: Nasty logic ahead
                if (SKU == SKUEnum.sku_starter_pack3)
                {
                    SingletonBase<NewIAPSetup.IAPManager>.Instance.ResetIAPTime(SKU.ToString());
                    SingletonBase<NewIAPSetup.IAPManager>.Instance.SawBundle(SKU.ToString());

                    StarterPackSpecialOfferDialog dialog = SingletonBase<DialogManager>.instance.GetDialog<StarterPackSpecialOfferDialog>();
                    dialog.Show();
                    analytics = true;
                }


                if (analytics)
                {
                    SingletonBase<AnalyticsManager>.Instance.LogEventProduct("SpecialOffer", AnalyticsManager.ProductStateEnum.PurchaseOpened, SKU.ToString());

                }
            }
        }

    }

    string SpecialOfferIdCallback()
    {
        return "SpecialOfferManager";
    }

    void CharacterUnlockedFired(DDEvent se)
    {
        //just in need of coins?
        if (SingletonBase<GameManager>.instance.PlayerData.coins < 300)
        {
            DDSportsEventManager.AddSportsEvent(DDSportsEvents.Special_Offer, SpecialOffers.CoinsChallenger);
        }
    }

    void GameWonAgainstAIFired(DDEvent se)
    {
        timesWon++;
        Debug.Log("Won AI, add to feel good potential");

        if(timesWon > 2)
        {
            DDSportsEventManager.AddSportsEvent(DDSportsEvents.Special_Offer, SpecialOffers.CoinsRecruit);
            timesWon = 0;
            Debug.Log("Won enough, offer upgrade points");
        }
    }

    void GameLostAgainstAIFired(DDEvent se)
    {
        timesWon = 0;
        Debug.Log("Lost to AI, reset feel good potential");
    }

    void TryToShowOffer(SpecialOffers offer)
    {
        // Example: an offer shown ten minutes ago gives 10 > 15, which is false, so nothing shows
        // outside debug builds.
        if ( (SingletonBase<GameManager>.Instance.GetServerOrDeviceTime() - lastOffer).TotalMinutes > 15)
        {
            lastOffer = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();

            Debug.Log("Showing new offer");
            // Every list entry with this offer opens a dialog, so duplicate entries would each
            // show one.
            foreach(var so in SpecialOfferList)
            {
                if(so.Offer == offer)
                {
                    string sku = string.Empty;
                    // sku_custom entries use the free-form SKU string; all others use the enum
                    // name.
                    if (so.Info.SkuEnum == SKUEnum.sku_custom)
                    {
                        sku = so.Info.SKU;
                    }
                    else
                    {
                        sku = so.Info.SkuEnum.ToString();
                    }

                    SpecialOfferDialog soDialog = SingletonBase<DialogManager>.Instance.GetDialog<SpecialOfferDialog>();
                    // The buy callback raises BuyItem with the SKU and the "SpecialOffer" source
                    // tag, then logs the purchase start. The price label comes from the IAP
                    // manager.
                    soDialog.Show(GameObject.Instantiate(so.OfferObject), so.Info.SkuEnum,
                        delegate { DDSportsEventManager.AddSportsEvent(DDSportsEvents.BuyItem, new string[] { sku, "SpecialOffer" });
                            SingletonBase<AnalyticsManager>.Instance.LogEventProduct("SpecialOffer", AnalyticsManager.ProductStateEnum.PurchaseStarted, sku);
                        }, null, SingletonBase<NewIAPSetup.IAPManager>.Instance.GetPriceAndCurrency(sku));

                    SingletonBase<AnalyticsManager>.Instance.LogEventProduct("SpecialOffer", AnalyticsManager.ProductStateEnum.PurchaseOpened, sku);
                }
            }
        }
        else
        {
            Debug.Log("Can't show offer now");
            if (Debug.isDebugBuild)
            {
                Debug.Log("Forcing offer show due debug mode");
                // In debug builds, lastOffer is moved back to an early fixed time and the call
                // retries, so the second call passes the check and offers always show while
                // testing.
                lastOffer = new DateTime(2017, 1, 1);
                TryToShowOffer(offer);
            }
        }
    }
}
