/*
 * How often one promotion item has been shown (PlayerData.seenPromotionItems, keyed by item id):
 * the number of showings, the value of the promotions-shown counter at the last showing, and when
 * that was. PromotionManager reads these to space items out and writes them on each showing.
 */
using System;

namespace Utils
{
	[Serializable]
	public class PromotionSeenData
	{
		public int times;
		public int lastIndex = -1;
		public DateTime lastDateTime;
	}
}
