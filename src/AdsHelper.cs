/*
 * The game's access to video ads, over the outside ad SDK (AdService). Initialize starts the SDK
 * with the player's consent to targeted ads and puts the player's ad network (PlayerData.
 * adNetworkId, an AdNetworkIds value) first in the mediation order; UpdateNetworkOrder redoes
 * that order after the id changed. ShowRewardedAd plays an ad and reports it to both analytics
 * managers: a watched ad pays out coin rewards itself (every other reward is the caller's
 * onWatched callback), stamps the time of the last video for SceneController's commercial
 * breaks, and calls onWatched; a skipped ad calls onSkipped, and an ad that is not ready or fails
 * calls onFailed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AdService;
using UnityEngine;

public class AdsHelper : SingletonBase<AdsHelper>
{
	/// <summary>
	/// The ad networks the mediation can put first; the numbers are the values of
	/// PlayerData.adNetworkId.
	/// </summary>
	public enum AdNetworkIds
	{
		Network1 = 1,
		Network2 = 2,
		Network3 = 3,
		Network4 = 4
	}

	/// <summary>
	/// The SDK's placement of rewarded videos, used when a caller names no placement. The
	/// placement "video" is the skippable interstitial.
	/// </summary>
	private const string RewardedPlacement = "rewardedVideo";
	private const string InterstitialPlacement = "video";

	[SerializeField] private string _appId = string.Empty;

	/// <summary>
	/// Frames Initialize waits at most for the SDK to report itself initialised.
	/// </summary>
	[SerializeField] private int _initializeFrameLimit = 120;

	public IEnumerator Initialize()
	{
		Ads.Initialize(_appId, DataCollectionSettings.IsAllowedToShowTargetedAds);
		UpdateNetworkOrder();

		int frames = 0;
		while (!Ads.IsInitialized && frames < _initializeFrameLimit)
		{
			frames++;
			yield return null;
		}

		if (!Ads.IsInitialized)
		{
			Debug.LogWarning("AdsHelper: the ad SDK did not initialise");
		}
	}

	/// <summary>
	/// Puts the player's network first and the others after it in id order. An id outside the
	/// known networks leaves the order as the other networks alone.
	/// </summary>
	public void UpdateNetworkOrder()
	{
		int playerNetwork = SingletonBase<GameManager>.Instance.PlayerData.adNetworkId;
		List<string> order = new List<string>();

		if (Enum.IsDefined(typeof(AdNetworkIds), playerNetwork))
		{
			order.Add(((AdNetworkIds)playerNetwork).ToString());
		}

		foreach (AdNetworkIds network in Enum.GetValues(typeof(AdNetworkIds)))
		{
			if ((int)network != playerNetwork)
			{
				order.Add(network.ToString());
			}
		}

		Ads.SetNetworkOrder(order);
		Debug.Log("AdsHelper: network order " + string.Join(", ", order.ToArray()));
	}

	public bool IsAdReady()
	{
		return Ads.IsReady(RewardedPlacement);
	}

	/// <summary>
	/// reward names what the ad is watched for and location where it was offered (both go to
	/// analytics); rewardAmount is the coins a Coins reward pays. An empty placementId shows a
	/// rewarded video.
	/// </summary>
	public void ShowRewardedAd(string reward, Utils.AdRewardType rewardType, string location, int rewardAmount,
		Action onWatched = null, Action onSkipped = null, string placementId = "", Action onFailed = null)
	{
		string placement = string.IsNullOrEmpty(placementId) ? RewardedPlacement : placementId;
		AnalyticsManagerV2.AdType adType = placement == InterstitialPlacement
			? AnalyticsManagerV2.AdType.Interstitial
			: AnalyticsManagerV2.AdType.RewardedVideo;

		if (!Ads.IsReady(placement))
		{
			SingletonBase<AnalyticsManager>.Instance.LogEventAdAnalytics(AnalyticsManager.AdAnalytics.AdUnavailable, location);
			if (onFailed != null)
			{
				onFailed();
			}
			return;
		}

		SingletonBase<AnalyticsManager>.Instance.LogEventAdAnalytics(AnalyticsManager.AdAnalytics.AdStarted, location);
		SingletonBase<AnalyticsManagerV2>.Instance.AdStarted(adType, location);

		Ads.Show(placement, (result, network) =>
		{
			switch (result)
			{
				case ShowResult.Finished:
					Debug.Log("AdsHelper: ad watched (" + network + ") at " + location);
					GiveReward(rewardType, rewardAmount);
					SceneController sceneController = FindObjectOfType<SceneController>();
					if (sceneController != null)
					{
						sceneController.LastVideoTime = Time.time;
					}
					SingletonBase<AnalyticsManager>.Instance.LogEventAdAnalytics(AnalyticsManager.AdAnalytics.AdWatched, location);
					SingletonBase<AnalyticsManagerV2>.Instance.AdViewed(adType, location, reward);
					if (onWatched != null)
					{
						onWatched();
					}
					break;

				case ShowResult.Skipped:
					SingletonBase<AnalyticsManager>.Instance.LogEventAdAnalytics(AnalyticsManager.AdAnalytics.AdSkipped, location);
					if (onSkipped != null)
					{
						onSkipped();
					}
					break;

				default:
					SingletonBase<AnalyticsManager>.Instance.LogEventAdAnalytics(AnalyticsManager.AdAnalytics.AdUnavailable, location);
					if (onFailed != null)
					{
						onFailed();
					}
					break;
			}
		});
	}

	/// <summary>
	/// Coins are the one reward paid here; the other reward types are what the caller does in
	/// its watched callback.
	/// </summary>
	private void GiveReward(Utils.AdRewardType rewardType, int rewardAmount)
	{
		if (rewardType == Utils.AdRewardType.Coins && rewardAmount > 0)
		{
			GameManager gameManager = SingletonBase<GameManager>.Instance;
			gameManager.PlayerData.coins += rewardAmount;
			gameManager.GotIncomeFromSource(rewardAmount, "Ad");
			gameManager.SaveGame();
		}
	}
}
