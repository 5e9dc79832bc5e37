/*
 * A second dispatch layer that sends game start, ad, payment, reward, tutorial and A/B test events
 * to every service in its own list; Init fills that list with a single MelrizaWrapper. Init first
 * initialises every service and only then passes the consent flag, so each service is set up
 * before it learns whether it may collect data. Each forwarding method logs the destination type
 * in debug builds before calling the service. Init must finish before any event method runs, since
 * the list is created there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsManagerV2 : SingletonBase<AnalyticsManagerV2>
{
	/// <summary>
	/// Null until Init runs.
	/// </summary>
	private List<IAnalyticsWrapperV2> _analyticsServices;

	public AnalyticsManagerV2()
	{
	}

	public IEnumerator Init()
	{
		_analyticsServices = new List<IAnalyticsWrapperV2>();

		_analyticsServices.Add(new MelrizaWrapper());

		foreach (var s in _analyticsServices)
		{
			s.Init();
		}

		foreach (var s in _analyticsServices)
		{
			s.CanCollectData(DataCollectionSettings.IsAllowedToCollectData);
		}

		yield return null;
	}

	public enum AdType
	{
		Unknown = 0,
		Interstitial = 1,
		RewardedVideo = 2
	}

	/// <summary>
	/// PaymentType and RewardType each define only Unknown, so every payment and reward is sent
	/// with that type.
	/// </summary>
	public enum PaymentType
	{
		Unknown = 0
	}

	public enum RewardType
	{
		Unknown = 0
	}

	public void GameStarted()
	{
		foreach (var s in _analyticsServices)
		{
			// Only the log line depends on the debug build; the event itself is sent in every
			// build.
			if (Debug.isDebugBuild) Debug.Log("Sending Event - SendGameStarted - to - " + s.GetType());
			s.SendGameStarted();
		}
	}

	public void AdStarted(AdType type, string location)
	{
		foreach (var s in _analyticsServices)
		{
			if (Debug.isDebugBuild) Debug.Log("Sending Event - AdStarted - to - " + s.GetType());
			s.AdStarted(type, location);
		}
	}

	public void AdViewed(AdType type, string location, string reward)
	{
		foreach (var s in _analyticsServices)
		{
			if (Debug.isDebugBuild) Debug.Log("Sending Event - AdViewed - to - " + s.GetType());
			s.AdViewed(type, location, reward);
		}
	}

	public void Payment(PaymentType type, string productId, float valueInUsd, float valueInUsedCurrency, string currencyUsed)
	{
		foreach (var s in _analyticsServices)
		{
			if (Debug.isDebugBuild) Debug.Log("Sending Event - Payment - to - " + s.GetType());
			s.Payment(type, productId, valueInUsd, valueInUsedCurrency, currencyUsed);
		}
	}

	public void Reward(RewardType type, string name, int amount, string rewardSource, string rewardSourceProductId, bool wasDuplicate)
	{
		foreach (var s in _analyticsServices)
		{
			if (Debug.isDebugBuild) Debug.Log("Sending Event - Reward - to - " + s.GetType());
			s.Reward(type, name, amount, rewardSource, rewardSourceProductId, wasDuplicate);
		}
	}

	public void TutorialStep(string stepName, int stepNumber, int groupNumber)
	{
		foreach (var s in _analyticsServices)
		{
            if (Debug.isDebugBuild) Debug.Log($"Sending Event - TutorialStep - to - {s.GetType()}");
			s.TutorialStep(stepName, stepNumber, groupNumber);
		}
	}

	public void SetABTestGroup(string experimentName, string variant, bool wasOnline)
	{
		foreach (var iAnalyticsWrapperV2 in _analyticsServices)
		{
            if (Debug.isDebugBuild) Debug.Log($"SetABTestGroup - to - {iAnalyticsWrapperV2.GetType()}");
			iAnalyticsWrapperV2.SetABTestGroup(experimentName, variant, wasOnline);
		}
	}
}
