/*
 * What a rewarded ad pays out, passed to AdsHelper.ShowRewardedAd.
 */

namespace Utils
{
	public enum AdRewardType
	{
		None,
		Coins,
		Booster,
		LastChance,
		SpecialRules,
		UseCowBall
	}
}
