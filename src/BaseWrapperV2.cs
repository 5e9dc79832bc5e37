using UnityEngine;

/// <summary>
/// The default V2 analytics service, which writes each call to the debug log as "Analytics
/// BaseWrapperV2: &lt;message&gt; called", joining the arguments with " : ". For example,
/// AdStarted(RewardedVideo, "Shop") logs "Analytics BaseWrapperV2: AdStarted: RewardedVideo : Shop
/// called", since enum arguments print by member name. Every event method is virtual, so a derived
/// service can replace the logging with real delivery. TutorialStep writes the group number before
/// the step name and step number.
/// </summary>
public class BaseWrapperV2 : IAnalyticsWrapperV2
{
	private string premessage = "BaseWrapperV2";

	public BaseWrapperV2()
	{
	}

	public virtual void Init()
	{
		SendAnalyticsMessage("Initialize");
	}

	public virtual void CanCollectData(bool canCollect)
	{
		SendAnalyticsMessage("CanCollectData - " + canCollect);
	}

	public virtual void SendGameStarted()
	{
		SendAnalyticsMessage("GameStarted");
	}

	private void SendAnalyticsMessage(string msg)
	{
		Debug.Log("Analytics BaseWrapperV2: " + msg + " called");
	}

	public virtual void AdStarted(AnalyticsManagerV2.AdType type, string location)
	{
		SendAnalyticsMessage("AdStarted: " + type + " : " + location);
	}

	public virtual void AdViewed(AnalyticsManagerV2.AdType type, string location, string reward)
	{
		SendAnalyticsMessage("AdViewed: " + type + " : " + location + " : " + reward);
	}

	public virtual void Payment(AnalyticsManagerV2.PaymentType type, string productId, float valueInUsd, float valueInCurrent, string currentCurrency)
	{
		SendAnalyticsMessage("Payment: " + type + " : " + productId + " : " + valueInUsd + " : " + valueInCurrent + " : " + currentCurrency);
	}

	public virtual void Reward(AnalyticsManagerV2.RewardType type, string name, int amount, string rewardSource, string rewardSourceProductId, bool wasDuplicate)
	{
		SendAnalyticsMessage("Reward: " + type + " : " + name + " : " + amount + " : " + rewardSource + " : " + rewardSourceProductId + " : " + wasDuplicate);
	}

	public virtual void TutorialStep(string stepName, int stepNumber, int groupNumber)
	{
		SendAnalyticsMessage("Tutorial Step: " + groupNumber + " : " + stepName + " : " + stepNumber);
	}

	public virtual void SetABTestGroup(string experimentName, string variant, bool wasOnline)
	{
		SendAnalyticsMessage("SetABTestGroup: " + experimentName + " : " + variant + " : " + wasOnline);
	}
}
