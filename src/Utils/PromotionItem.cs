/*
 * One promotion the main menu's bobblehead can show (see PromotionData): its text keys, up to two
 * buttons with their actions, when and how often it may show (canShow, minIndex, minShowDelay,
 * minTimeBetweenShows, maxViewCount), its weight in PromotionManager's random pick, and an
 * optional video that must be loaded (Preload) before the item qualifies.
 */
using System;
using UnityEngine;

namespace Utils
{
	public class PromotionItem
	{
		/// <summary>
		/// A video a promotion links to, with the thumbnail and title the bubble shows.
		/// </summary>
		public class PromotionVideo
		{
			public string title;
			public Texture thumbImage;
		}

		public int id;
		public string[] textKeys;
		/// <summary>
		/// Values filled into the first text's placeholders, when there are any.
		/// </summary>
		public string[] promotionItemDescriptionReplaceStrings;

		public string btn1TextKey;
		public string btn2TextKey;
		public Action<IMenuScreen> btn1Delegate;
		public Action<IMenuScreen> btn2Delegate;

		/// <summary>
		/// Whether the player can close the bubble without answering.
		/// </summary>
		public bool dismissable = true;
		/// <summary>
		/// Weight in the random pick; 10000 or more wins outright.
		/// </summary>
		public int priority;
		/// <summary>
		/// Shows no earlier than after this many promotions in all.
		/// </summary>
		public int minIndex;
		/// <summary>
		/// Other promotions that must have shown since this one last did.
		/// </summary>
		public int minShowDelay;
		/// <summary>
		/// Seconds that must have passed since this one last showed.
		/// </summary>
		public int minTimeBetweenShows;
		/// <summary>
		/// How often it may show at most; zero or less means without limit.
		/// </summary>
		public int maxViewCount;

		public Func<bool> canShow;
		public Action onShow;

		/// <summary>
		/// The video this promotion links to, if any; loadedVideo is set by Preload once the
		/// video's thumbnail is there.
		/// </summary>
		public PromotionVideo video;
		public PromotionVideo loadedVideo;

		/// <summary>
		/// Builds an item and lets setup fill in its fields.
		/// </summary>
		public static PromotionItem ItemWithAction(Action<PromotionItem> setup)
		{
			var item = new PromotionItem();
			if (setup != null)
			{
				setup(item);
			}
			return item;
		}

		public void Preload()
		{
			if (video != null && video.thumbImage != null)
			{
				loadedVideo = video;
			}
		}

		public void OnShow()
		{
			if (onShow != null)
			{
				onShow();
			}
		}
	}
}
