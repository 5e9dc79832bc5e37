/*
 * Static table of in-menu promotions. Each entry is built by ItemWithAction from a lambda that
 * sets the item's id, text keys, priority and a canShow predicate, and optionally button text, a
 * button action and an onShow callback. The predicates are closures that read GameManager state
 * each time they are called, not when the table is built.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Utils
{
    public class PromotionData
    {
        /// <summary>
        /// Built once when PromotionData is first used; only the lambdas inside run later.
        /// </summary>
        public static PromotionItem[] PromotionItems = new PromotionItem[] {
            PromotionItem.ItemWithAction(
                // congratulations_take_tickets
                i => 
                {
                    i.id                = 98;
                    i.textKeys          = new string[]{ "congratulations_take_tickets"};
                    // Shows only at gamePhase exactly 6; items 100, 101 and 107 require a phase
                    // above 6, so they never qualify at the same time as this one.
                    i.canShow           = () => GameManager.Instance.PlayerData.gamePhase == 6;
                    i.dismissable       = false;
                    i.priority          = 10000;
                }),

         //AR advertisement
           PromotionItem.ItemWithAction (
             i =>
             {
                string campaignId       = "promotionitem-8";

                i.id = 108;
                i.textKeys              = new string[] {"play_ar_and_hit_balls"};
                i.minIndex              = 3;
                i.minShowDelay          = 6;
                i.btn1TextKey           = "check_out";
                i.priority              = 101;
                // In non-debug builds this is always false, whatever the campaign state.
                i.canShow               = () => Debug.isDebugBuild ? GameManager.Instance.ShouldShowCampaign("DriveAheadAR") : false ;

                i.onShow                = () => {
                    AnalyticsController.Event("Crosspromo", new string[] { "DriveAheadAR" }, new Dictionary<string, string> { { "MainMenuBobbleHead", "Shown" } });
                };
            }),

           PromotionItem.ItemWithAction(      // check_out_whats_new
               i => 
               {
                   string campaignId = "promotionitem-0";

                    i.id                = 100;
                    i.textKeys          = new string[]{ "check_out_whats_new"};
                    i.btn1TextKey       = "click_to_watch";
                    // Items 98, 100, 101 and 107 share priority 10000.
                    i.priority          = 10000;

                    i.canShow           =
                        () => GameManager.Instance.ShouldShowWhatsNewVideo() && GameManager.Instance.PlayerData.gamePhase > 6;
               }),
            PromotionItem.ItemWithAction(       //waitingForNewLevel on nextChallengeIsOpen
                i =>
                {
                    i.id                = 101;
                    i.minShowDelay      = 0;
                    i.minTimeBetweenShows = 30;
                    i.textKeys          = new string[] { "next_challenge_is_open" };
                    // Shows whenever the player is not waiting for a new level, once past phase 6.
                    i.canShow           = () => !GameManager.Instance.PlayerData.waitingForNewLevel && GameManager.Instance.PlayerData.gamePhase > 6;
                    i.dismissable       = false;
                    i.priority          = 10000;
                }),

            PromotionItem.ItemWithAction(      // like_us_on_facebook
                i =>
                {
                    i.id                = 102;
                    i.textKeys          = new string[] { "like_us_on_facebook" };
                    i.priority          = 85;
                    i.minShowDelay      = 2;
                    i.minTimeBetweenShows = 1800;
                    // Keeps qualifying until fbLikeRewardReclaimed becomes true.
                    i.canShow = () => !GameManager.Instance.PlayerData.fbLikeRewardReclaimed; 
                }),

            PromotionItem.ItemWithAction(     
                i =>
                {
                    i.id                = 103;
                    i.minTimeBetweenShows = 0;

                    i.textKeys          = new string[] { "spend_coins_to_win_new_content" };
                    i.priority          = 90;
                    // This later assignment of 1*60 replaces the 0 set above.
                    i.minTimeBetweenShows = 1*60;
                    i.btn1TextKey = "";
                    // The button moves the menu to the Casino screen.
                    i.btn1Delegate = menu => menu.TransitionToNextScreen(Menus.Casino);
                    i.canShow = () => {
                        GameManager gm          = SingletonBase<GameManager>.Instance;
                        var numOpenLevelsCars   = gm.PlayerData.openCarIds.Count + gm.PlayerData.openLevelIds.Count;
                        // Example: 2 open cars and 3 open levels give 5; 4 locked cars and 2
                        // locked levels give 4 + 2 = 6, so with at least 300 coins the item
                        // shows.
                        var numAllLevelsCars    = gm.GetLockedItems(ItemType.Car, UnlockedBy.SlotMachine).Count + gm.GetLockedItems(ItemType.Level, UnlockedBy.SlotMachine).Count;

                        // The coin check is inclusive: exactly 300 coins qualifies.
                        if (gm.PlayerData.coins >= 300 && numOpenLevelsCars < numAllLevelsCars)
                        {
                            return true;
                        }
                        return false;
                    };
                }),

            PromotionItem.ItemWithAction(     // upgrade_vehicles_help_text
                i =>
                {
                    i.id = 104;
                    i.textKeys = new string[] { "upgrade_vehicles_help_text" };
                    i.priority = 95;
                    i.canShow = () => {
                        int sum = 0;
                        // Sums upgrade points over all characters; three characters with 5 each
                        // total 15 and do not qualify, while 16 does.
                        foreach (var p in SingletonBase<GameManager>.Instance.PlayerData.characterUpgradePoints.Values)
                            sum += p;
                       
                        return sum > 15;
                    };
                }),

            PromotionItem.ItemWithAction(    
                i =>
                {
                    string campaignId   = "promotionitem-5";

                    i.id                = 105;
                    i.textKeys          = new string[] { "play_drive_ahead_and_smash_some_helmets"};
                    i.minIndex          = 3;
                    i.minShowDelay      = 6;
                    i.btn1TextKey       = "check_out";
                    i.priority          = 100;
                    // Unlike item 108, this check has no debug-build condition.
                    i.canShow           = () => GameManager.Instance.ShouldShowCampaign("DriveAhead");
                    i.onShow            = () => {
                    };
                }),

            PromotionItem.ItemWithAction(     
                i =>
                {
                    string campaignId       = "promotionitem-6";

                    i.id                    = 106;
                    i.textKeys              = new string[] { "check_out_this_video"};
                    i.btn1TextKey           = "click_to_watch";
                    i.priority              = 87;
                    // This item has no gamePhase condition, unlike the other video item, 107.
                    i.canShow               =
                        () => GameManager.Instance.ShouldShowYoutubeVideo();
                }),

            PromotionItem.ItemWithAction(     
                i =>
                {
                    string campaignId       = "promotionitem-7";

                    i.id                    = 107;
                    i.textKeys              = new string[] { "checkout_this_everyplay_video" };
                    i.btn1TextKey           = "click_to_watch";
                    i.priority              = 10000;
                    i.canShow               =
                        () => GameManager.Instance.ShouldShowEveryplayVideo() && GameManager.Instance.PlayerData.gamePhase > 6;
                }),

        };
    }
}
