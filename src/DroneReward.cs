/*
 * Post-match reward drone. It shows and pays either a normal coin reward or a larger one paid
 * through a rewarded ad. Both rise when player one reached the match length against the AI.
 * Claiming either hides the reward drones and shows the end-game menu. The big-reward button is
 * then locked for two seconds against double taps.
 */
using UnityEngine;
using UnityEngine.UI;

public class DroneReward : MonoBehaviour {


	public Text normalRewardAmountText;
	public Text adRewardAmountText;
	public Button claimBigRewardButton;

	private float doubleTapDelay = 0;

	public void UpdateCoinTexts()
	{
		if (normalRewardAmountText != null) {
			// The normal reward is 5 coins, or 10 when footballScore1 is at least matchLength with
			// the AI as player 2. The ad reward is 45 or 60 under the same test.
			int normalReward = 5;
				
			if(SingletonBase<GameManager>.Instance.footballScore1 >= SingletonBase<GameManager>.Instance.matchLength && SingletonBase<GameManager>.Instance.matchSettings.p2AIOn)
			{
				normalReward = 10;
			}

			normalRewardAmountText.text = normalReward.ToString();
		}

		if(adRewardAmountText != null)
		{
			int adReward = 45;

			if(SingletonBase<GameManager>.Instance.footballScore1 >= SingletonBase<GameManager>.Instance.matchLength && SingletonBase<GameManager>.Instance.matchSettings.p2AIOn)
			{
				adReward = 60;
			}

			adRewardAmountText.text = adReward.ToString();
		}
	
	}

	public void claimNormalReward()
	{
		int normalReward = 5;

		if(SingletonBase<GameManager>.Instance.footballScore1 >= SingletonBase<GameManager>.Instance.matchLength && SingletonBase<GameManager>.Instance.matchSettings.p2AIOn)
		{
			normalReward = 10;
		}

		// The credited amount is the base reward times GetRewardMultiplier, so 10 x 2 = 20 coins,
		// while the label shows only the base value.
		SingletonBase<GameManager>.Instance.PlayerData.coins += normalReward * SingletonBase<GameManager>.Instance.GetRewardMultiplier ();
		SingletonBase<GameManager>.Instance.GotIncomeFromSource(normalReward * SingletonBase<GameManager>.Instance.GetRewardMultiplier(), "game reward");
        SingletonBase<GameManager>.Instance.SaveGame();

		CoinCountUpdater.CoinsAddedFrom (normalRewardAmountText.transform.position);
		hideRewardDronesAndShowEndGameMenu ();


        if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.FootballMission)
        {
            SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.MissionModeNormalReward, null);
        }
        else
        {
            SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.MatchModeNormalReward, null);
        }
	}

	public void claimBigReward()
	{
		int bigReward = 45;

        if (SingletonBase<GameManager>.Instance.footballScore1 >= SingletonBase<GameManager>.Instance.matchLength && SingletonBase<GameManager>.Instance.matchSettings.p2AIOn)
        {
            bigReward = 60;
        }

		SingletonBase<GameManager>.Instance.delayCoins = 0;
		// The ad request label differs only by whether player 2 is AI, separating one- and
		// two-player matches.
		if (SingletonBase<GameManager>.Instance.matchSettings.p2AIOn ) {
			SingletonBase<AdsHelper>.Instance.ShowRewardedAd ("coins", Utils.AdRewardType.Coins, "Big reward 1p", bigReward, null, null, string.Empty, null);
		} else {
			SingletonBase<AdsHelper>.Instance.ShowRewardedAd ("coins", Utils.AdRewardType.Coins, "Big reward 2p", bigReward, null, null, string.Empty, null);
		}
		SingletonBase<GameManager>.Instance.delayCoins = 0.5f;
		hideRewardDronesAndShowEndGameMenu ();
		CoinCountUpdater.CoinsAddedFrom (claimBigRewardButton.transform.position);


		if (claimBigRewardButton != null) {
			claimBigRewardButton.interactable = false;
			// Update re-enables the button once doubleTapDelay has counted down from 2 to zero or
			// below.
			doubleTapDelay = 2;
		}
	}

	public void hideRewardDronesAndShowEndGameMenu()
	{
		GameObject.FindObjectOfType<GameUI>().hideRewardDronesAndShowEndGameMenu();
	}

	void Update()
	{
		if (claimBigRewardButton != null && claimBigRewardButton.IsInteractable() == false && doubleTapDelay <= 0) {
			claimBigRewardButton.interactable = true;
		}
		// The delay keeps decreasing every frame even while the button is enabled; it matters only
		// right after a claim has set it.
		doubleTapDelay -= Time.deltaTime;
	}

}
