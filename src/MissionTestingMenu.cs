/*
 * A debug panel that binds its buttons to numbered actions in OnClick, which change league,
 * season, onboarding and clock values held on GameManager.Instance and its PlayerData. Update
 * copies those values into the panel's text labels every frame and rebuilds
 * GameManager.Instance.currentTime from the year, month and day fields, so the clock buttons take
 * effect on the next frame.
 */
using UnityEngine;

using UnityEngine.UI;

public class MissionTestingMenu : MonoBehaviour
{
	public Button AddStars;

	public Button ResetStars;

	public Button EndSeason;

	public Button ResetSeasons;

	public Button ResetLeagueSystemOnboarding;

	public Button ResetRankSeen;

	public Button Year;

	public Button Month;

	public Button Day;

	public Button ClaimRewards;

	public Button ChallengeAI;

	public Button StarOnboardingButton;

	public Button SuperstarOnboardingButton;

	/// <summary>
	/// Root of the panel's controls; code 15 toggles it by reading activeInHierarchy, so it is set
	/// active whenever it or one of its parents is inactive.
	/// </summary>
	public GameObject AllContainer;

	public Text YearText;

	public Text MonthText;

	public Text DayText;

	public Button ResetTime;

	public Button CustomTime;

	public Text ShowOnBoarding;

	public Text Stars;

	public Text Rank;

	public Text CurrentSeasonNumber;

	public Text CurrentSeasonEnd;

	public Text UnclaimedRewardText;

	public Text AIDiff;

	public Text StarOnboarding;

	public Text SuperstarOnboarding;

	public Button UseNotifications;
	/// <summary>
	/// Binds each button to a fixed action code; the codes are not consecutive, and no button here
	/// sends 5, 11 or 15.
	/// </summary>
	public void Start()
	{
		AddStars.onClick.AddListener(delegate
		{
			OnClick(0);
		});
		ResetStars.onClick.AddListener(delegate
		{
			OnClick(1);
		});
		EndSeason.onClick.AddListener(delegate
		{
			OnClick(2);
		});
		ResetSeasons.onClick.AddListener(delegate
		{
			OnClick(3);
		});
		ResetLeagueSystemOnboarding.onClick.AddListener(delegate
		{
			OnClick(4);
		});
		Year.onClick.AddListener(delegate
		{
			OnClick(6);
		});
		Month.onClick.AddListener(delegate
		{
			OnClick(7);
		});
		Day.onClick.AddListener(delegate
		{
			OnClick(8);
		});
		ResetTime.onClick.AddListener(delegate
		{
			OnClick(9);
		});
		ClaimRewards.onClick.AddListener(delegate
		{
			OnClick(10);
		});
		ChallengeAI.onClick.AddListener(delegate
		{
			OnClick(12);
		});
		StarOnboardingButton.onClick.AddListener(delegate
		{
			OnClick(13);
		});
		SuperstarOnboardingButton.onClick.AddListener(delegate
		{
			OnClick(14);
		});
		UseNotifications.onClick.AddListener(delegate
		{
			OnClick(16);
		});
		CustomTime.onClick.AddListener(delegate
		{
			OnClick(17);
		});
	}
	/// <summary>
	/// Applies the action for one code; codes with no case, or an empty case, change nothing. Each
	/// case edits shared GameManager state directly, and Update reads it back on the next frame.
	/// </summary>
	public void OnClick(int btn)
	{
		switch (btn)
		{
			case 0:
				break;
			case 1:
				GameManager.Instance.PlayerData.currentLeagueStars = 0;
				break;
			case 2:
				break;
			case 3:
				// Full season reset: clears the stars, marks the rank as unseen with -1, moves the
				// season start back to the league start date and recomputes currentTime at once
				// rather than waiting for Update.
				GameManager.Instance.PlayerData.currentLeagueStars = 0;
				GameManager.Instance.PlayerData.lastSeenStars = -1;
				GameManager.Instance.PlayerData.seasonStartDate = GameManager.Instance.LeagueSystemStartDate;
				GameManager.Instance.currentTime = new System.DateTime(GameManager.Instance.currentYear, GameManager.Instance.currentMonth, GameManager.Instance.currentDay);
				break;
			case 4:
				GameManager.Instance.PlayerData.showLeagueOnBoarding = true;
				break;
			case 5:
				GameManager.Instance.PlayerData.lastSeenStars = -1;
				break;
			case 6:
				GameManager.Instance.currentYear++;
				break;
			case 7:
				// The month wraps from 12 to 1 without changing the year, and the next case wraps
				// the day to 1 after the last day of the current month.
				GameManager.Instance.currentMonth++;
				if (GameManager.Instance.currentMonth > 12)
				{
					GameManager.Instance.currentMonth = 1;
				}
				break;
			case 8:
				GameManager.Instance.currentDay++;
				if (GameManager.Instance.currentDay > System.DateTime.DaysInMonth(GameManager.Instance.currentYear, GameManager.Instance.currentMonth))
				{
					GameManager.Instance.currentDay = 1;
				}
				break;
			case 9:
				GameManager.Instance.currentYear = 2017;
				GameManager.Instance.currentMonth = 1;
				GameManager.Instance.currentDay = 1;
				break;
			case 10:
				break;
			case 11:
				gameObject.SetActive(false);
				break;
			case 12:
				// Cycles the AI challenge difficulty through 0 to 30: from 30 the increment gives
				// 31, which wraps to 0.
				GameManager.Instance.PlayerData.AIDifficultyChallenges++;
				if(GameManager.Instance.PlayerData.AIDifficultyChallenges > 30)
				{
					GameManager.Instance.PlayerData.AIDifficultyChallenges = 0;
				}
				break;
			case 13:
				// Codes 13, 14, 16 and 17 each flip a boolean, so pressing the same button twice
				// restores the value.
				GameManager.Instance.PlayerData.showStarOnboarding = !GameManager.Instance.PlayerData.showStarOnboarding;
				break;
			case 14:
				GameManager.Instance.PlayerData.showSuperstarOnboarding = !GameManager.Instance.PlayerData.showSuperstarOnboarding;
				break;
			case 15:
				AllContainer.SetActive(!AllContainer.activeInHierarchy);
				break;
			case 16:
				GameManager.Instance.PlayerData.pushNotificationPermissionAsked = !GameManager.Instance.PlayerData.pushNotificationPermissionAsked;
				break;
			case 17:
				GameManager.Instance.CustomTime = !GameManager.Instance.CustomTime;
				break;
		}
	}

	// Update is called once per frame
	void Update()
	{
		ShowOnBoarding.text = GameManager.Instance.PlayerData.showLeagueOnBoarding.ToString();
		// The season end is seasonStartDate plus SeasonLength days, computed here on every frame.
		CurrentSeasonEnd.text = GameManager.Instance.PlayerData.seasonStartDate.AddDays(GameManager.Instance.SeasonLength).ToString();
		YearText.text = GameManager.Instance.currentYear.ToString();
		MonthText.text = GameManager.Instance.currentMonth.ToString();
		DayText.text = GameManager.Instance.currentDay.ToString();


		// A negative unclaimedReward means there is nothing to claim; zero and above are shown as
		// the number.
		if (GameManager.Instance.PlayerData.unclaimedReward < 0) {
			UnclaimedRewardText.text = "No rewards";
		}
		else
		{
			UnclaimedRewardText.text = GameManager.Instance.PlayerData.unclaimedReward.ToString();
		}

		// Done every frame, so while this panel is active currentTime always follows the debug
		// year, month and day fields.
		GameManager.Instance.currentTime = new System.DateTime(GameManager.Instance.currentYear, GameManager.Instance.currentMonth, GameManager.Instance.currentDay);

		AIDiff.text = GameManager.Instance.PlayerData.AIDifficultyChallenges.ToString();

		SuperstarOnboarding.text = GameManager.Instance.PlayerData.showSuperstarOnboarding.ToString();
		StarOnboarding.text = GameManager.Instance.PlayerData.showStarOnboarding.ToString();

		// The first Text under each button is looked up every frame and rewritten with the current
		// flag.
		UseNotifications.GetComponentInChildren<Text>().text = "Push Notifications Asked (iOS): " + GameManager.Instance.PlayerData.pushNotificationPermissionAsked.ToString();

		CustomTime.GetComponentInChildren<Text>().text = "Use Custom Time: " + GameManager.Instance.CustomTime.ToString();
	}
}
