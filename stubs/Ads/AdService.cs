// Stand-in for an outside rewarded-video ad SDK with network mediation (the ad SDK the game's AdsHelper talks to),
// not the real thing: there are no ad servers or videos. It keeps the order of the ad networks it is sent and
// answers from it: ads are ready once it is initialised, and a
// shown ad plays to its end at once, reported as watched (Finished) by the first network of the order.
using System;
using System.Collections.Generic;

namespace AdService
{
	/// <summary>How a shown ad ended.</summary>
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public static class Ads
	{
		/// <summary>The network that serves ads while no order has been set.</summary>
		public const string DefaultNetwork = "default";

		static readonly List<string> networkOrder = new List<string>();

		public static bool IsInitialized { get; private set; }

		/// <summary>
		/// Starts the SDK for the app; allowPersonalizedAds is the user's consent to targeted ads. With no ad servers
		/// here, neither changes which ads are shown.
		/// </summary>
		public static void Initialize(string applicationId, bool allowPersonalizedAds)
		{
			IsInitialized = true;
		}

		/// <summary>The networks to ask for an ad, first to last; a later call replaces the order.</summary>
		public static void SetNetworkOrder(IList<string> networks)
		{
			networkOrder.Clear();
			if (networks != null) networkOrder.AddRange(networks);
		}

		/// <summary>An ad can be shown for any placement once the SDK is initialised.</summary>
		public static bool IsReady(string placementId)
		{
			return IsInitialized;
		}

		/// <summary>
		/// Shows an ad of the placement. Before initialisation the ad fails; otherwise it is watched to its end, and
		/// onFinished gets Finished and the network that served it. onFinished is called before Show returns.
		/// </summary>
		public static void Show(string placementId, Action<ShowResult, string> onFinished)
		{
			if (!IsReady(placementId))
			{
				if (onFinished != null) onFinished(ShowResult.Failed, null);
				return;
			}

			string network = networkOrder.Count > 0 ? networkOrder[0] : DefaultNetwork;
			if (onFinished != null) onFinished(ShowResult.Finished, network);
		}
	}
}
