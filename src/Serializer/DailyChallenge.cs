/*
 * The saved record of the player's daily challenge (PlayerDataObject.dailyChallenge). Nothing in
 * the game reads or writes its contents any more; the field is kept so older saves still load.
 */
using System;

namespace Serializer
{
	[Serializable]
	public class DailyChallenge
	{
	}
}
