/*
 * Picks the next promotional pop-up from PromotionData.PromotionItems by filtering each item
 * against its view history, then drawing one at random weighted by priority. Callers run
 * SetupNextPromotionItem, check IsNextPromotionItemAvailable, then call GetNextPromotionItem,
 * which records the showing in PlayerData and saves; ConsumeNextPromotionItem clears the pick.
 * nextItem is the only state kept here, while the history lives in PlayerData.seenPromotionItems
 * and seenPromotionItemsCount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Utils {
    public class PromotionManager {
        /// <summary>
        /// Set by SetupNextPromotionItem and cleared only by ConsumeNextPromotionItem.
        /// </summary>
        private PromotionItem nextItem;

        public void Initialize() {
            PreloadItems();
        }

        public void PreloadItems() {
            foreach (PromotionItem item in PromotionData.PromotionItems) {
                item.Preload();
            }
        }

        public void DismissPromotionItem() {
            BobbleheadController promoScreen = UnityEngine.Object.FindObjectOfType<BobbleheadController>();
            promoScreen.Hide();
        }

        public bool IsNextPromotionItemAvailable() {
            if (nextItem != null) {
                return true;
            }

            return false;
        }

        public void ConsumeNextPromotionItem() {
            nextItem = null;
        }

        public void SetupNextPromotionItem() {
            // The count of promotions shown so far serves as a clock for spacing items by number
            // of showings.
            int currentIndex = SingletonBase<GameManager>.Instance.PlayerData.seenPromotionItemsCount;

            int totalSum = 0;
            PromotionItem maxPriorityItem = null;
            List<PromotionItem> availableItems = new List<PromotionItem>();
            foreach (PromotionItem item in PromotionData.PromotionItems) {
                PromotionSeenData seenItem = null;
                if (SingletonBase<GameManager>.Instance.PlayerData.seenPromotionItems.ContainsKey(item.id)) {
                    seenItem = SingletonBase<GameManager>.Instance.PlayerData.seenPromotionItems[item.id];
                }

                int timesShown = 0;
                int lastIndex = -1;
                // Unseen items get a fixed past time, and the elapsed-time check below measures
                // from it.
                DateTime lastTime = DateTime.Parse("2016-05-05");
                if (seenItem != null) {
                    timesShown = seenItem.times;
                    lastIndex = seenItem.lastIndex;
                    lastTime = seenItem.lastDateTime;
                }

                // A maxViewCount of zero or less means no view limit.
                if (item.maxViewCount > 0 && timesShown >= item.maxViewCount) {
                    continue;
                }

                if (currentIndex < item.minIndex) {
                    continue;
                }

                if (item.id != 98) {
                    // The number of other promotions shown since this item's last showing:
                    // lastIndex 3 and currentIndex 6 give 2, so a minShowDelay of 3 skips the
                    // item. Never-shown items (lastIndex -1) and id 98 bypass this check.
                    int timeDelay = currentIndex - lastIndex - 1;
                    if (lastIndex >= 0 && timeDelay < item.minShowDelay) {
                        continue;
                    }
                }

                // Seconds since the last showing, measured against the time GetServerOrDeviceTime
                // returns.
                int timeSeconds = (int) (SingletonBase<GameManager>.Instance.GetServerOrDeviceTime() - lastTime).TotalSeconds;
                if (timeSeconds < item.minTimeBetweenShows) {
                    continue;
                }

                // An item with a video becomes eligible only once that video has loaded.
                if (item.video != null) {
                    if (item.loadedVideo == null) {
                        continue;
                    }
                }

                if (item.canShow != null) {
                    if (!item.canShow()) {
                        continue;
                    }
                }

                // The first eligible item in list order with priority 10000 or more wins outright
                // and stops the scan, so later items aren't examined.
                if (item.priority >= 10000) {
                    maxPriorityItem = item;
                    break;
                }

                availableItems.Add(item);
                totalSum += item.priority;
            }

            if (maxPriorityItem != null) {
                nextItem = maxPriorityItem;
                return;
            }

            // Random.Range with ints excludes its upper bound, so the pivot runs from 1 to
            // totalSum. With priorities 2, 5 and 3 the total is 10: pivots 1-2 pick the first
            // item, 3-7 the second and 8-10 the third. An item of priority 0 adds nothing to the
            // running sum and is never chosen while the total is positive.
            int rndPivot = UnityEngine.Random.Range(1, totalSum + 1);
            int runningSum = 0;
            for (int i = 0; i < availableItems.Count; i++) {
                PromotionItem currentItem = availableItems[i];
                runningSum += currentItem.priority;

                if (rndPivot <= runningSum) {
                    nextItem = currentItem;
                    break;
                }
            }
        }

        /// <summary>
        /// Requires nextItem to be set, because ShowItem reads its id; every call counts as another
        /// showing and saves the game.
        /// </summary>
        public PromotionItem GetNextPromotionItem() {
            ShowItem();
            return nextItem;
        }

        private void ShowItem() {
            PromotionSeenData previousData = null;
            if (SingletonBase<GameManager>.Instance.PlayerData.seenPromotionItems.ContainsKey(nextItem.id)) {
                previousData = SingletonBase<GameManager>.Instance.PlayerData.seenPromotionItems[nextItem.id];
            }

            if (previousData == null) {
                previousData = new PromotionSeenData();
                SingletonBase<GameManager>.Instance.PlayerData.seenPromotionItems.Add(nextItem.id, previousData);
            }

            previousData.lastDateTime = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
            // The post-increment stores the count from before the increment: with 4 promotions
            // seen, lastIndex becomes 4 and the count becomes 5.
            previousData.lastIndex = SingletonBase<GameManager>.Instance.PlayerData.seenPromotionItemsCount++;
            previousData.times++;

            SingletonBase<GameManager>.Instance.SaveGame();
        }
    }
}
