/*
 * Describes a one-day sale offer and fills a given Popup with its texts, chest sprite and tap
 * handlers. The constructor picks a random pop-up position and one of three day values. Debug
 * builds instead fix the position at 0 and use today's weekday plus one.
 */
using System;
using UnityEngine;

namespace Serializer
{
	[Serializable]
	public class SaleIAP
	{
		public int popUpPosition;
		public int dayOfTheWeek;
		public bool bought = false;
		public int timesShown = 0;

		public SaleIAP()
		{
			// Random.Range with int bounds excludes the maximum, so the position is 0 or 1 and
			// index is 0, 1 or 2.
			this.popUpPosition = UnityEngine.Random.Range(0, 2);
			int index = UnityEngine.Random.Range(0, 3);

			if (index == 0)
			{
				this.dayOfTheWeek = (int)DayOfWeek.Saturday;
			}
			else if (index == 1)
			{
				this.dayOfTheWeek = 7;
			}
			else
			{
				this.dayOfTheWeek = (int)DayOfWeek.Monday;
			}

			if (Debug.isDebugBuild)
			{
				this.popUpPosition = 0;
				this.dayOfTheWeek = (int)DateTime.Now.DayOfWeek + 1;
			}

			this.bought = false;
			this.timesShown = 0;
		}

		public bool CanBeShownAtPosition(int pos)
		{
			return false;
		}

		public Popup GetSaleIapPopupGameObj( Popup popup)
		{
			// Tapping the background hides the same popup object that this method fills and
			// returns.
			Popup.BtnDelegate onBackgroundClick = delegate
			{
				popup.Hide();
			};

			Popup.BtnDelegate delLaterBtn = delegate
			{
			};

			Sprite chestSprite = AssetManager.Instance.GetSprite("sale_iap_chest");

			string price = string.Empty;

			Debug.Log("saleiap price " + price);

			popup.Init(
			
				SingletonBase<LocalizationManager>.Instance.GetString("only_today"),
				string.Empty,
				"-50%",
				price,
				string.Empty,
				chestSprite,
				new Vector2(),
				onBackgroundClick,
				delLaterBtn,
				-1.0f
				);

			return popup;

		}


	}
}
