/*
 * The saved record of the player's daily sports challenge (PlayerDataObject.dailySportsChallenge).
 * Nothing in the game reads or writes its contents any more (the count of completed daily sports
 * challenges lives in the statistics); the field is kept so older saves still load.
 */
using System;

namespace Serializer
{
	[Serializable]
	public class DailySportsChallenge
	{
	}
}
