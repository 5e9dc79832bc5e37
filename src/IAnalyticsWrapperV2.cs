/*
 * One analytics service as AnalyticsManagerV2 sees it (BaseWrapperV2 and MelrizaWrapper): it is
 * initialised, told whether it may collect data, and sent the game-start, ad, payment, reward,
 * tutorial and A/B test events.
 */
public interface IAnalyticsWrapperV2
{
	void Init();
	void CanCollectData(bool canCollect);
	void SendGameStarted();
	void AdStarted(AnalyticsManagerV2.AdType type, string location);
	void AdViewed(AnalyticsManagerV2.AdType type, string location, string reward);
	void Payment(AnalyticsManagerV2.PaymentType type, string productId, float valueInUsd, float valueInCurrent, string currentCurrency);
	void Reward(AnalyticsManagerV2.RewardType type, string name, int amount, string rewardSource, string rewardSourceProductId, bool wasDuplicate);
	void TutorialStep(string stepName, int stepNumber, int groupNumber);
	void SetABTestGroup(string experimentName, string variant, bool wasOnline);
}
