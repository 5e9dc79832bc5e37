/*
 * The popups MenuHandler can show over a menu screen.
 */

namespace Utils
{
	/// <summary>
	/// No member has an explicit value, so each takes its position, from SaleIap as 0 (the value of
	/// an unset Popups field) to NotAbleToPurchase as 26; a member added anywhere but the end
	/// renumbers all after it.
	/// </summary>
	public enum Popups
	{
		SaleIap,
		Info,
		CoinReward,
		NoCoins,
		ZeroWinChance,
		WinPopup,
		NotifyPopup,
		TextWithCoinShowerPopup,
		ImageWithDescriptionPopup,
		ItemUnlockedPopup,
		Iap,
		SkipMissionPopup,
		DailyChallengeReward,
		Gift,
		UpdateAvailable,
		LeagueOnboarding,
		NoTickets,
		StarLeagueOnboarding,
		SuperstarLeagueOnboarding,
		DirectBuy,
		OutOfCoins,
		FacebookGift,
		PushNotification,
		KingOfTheHill,
		CharacterSelect,
		DailySpin,
		NotAbleToPurchase
	}
}
