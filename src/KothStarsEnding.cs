/*
 * Drives the end-of-match star display for the daily challenge. ShowStars must be called first to
 * record which stars are earned and which are new. The public ShowStar methods then activate
 * earned stars and flash new ones, and ShowAwards opens the reward popup when any award flag is
 * pending.
 */
using UnityEngine;

public class KothStarsEnding : MonoBehaviour
{
    public GameObject Star1;
    public GameObject Star2;
    public GameObject Star3;
    public GameObject RewardPopup;

    bool star1active;
    bool star2active;
    bool star3active;
    bool star1new;
    bool star2new;
    bool star3new;

    public void ShowStars(int stars, int newStars)
    {
        star1active = false;
        star2active = false;
        star3active = false;
        star1new = false;
        star2new = false;
        star3new = false;

        // A star is earned once stars reaches its number, so stars 2 earns stars 1 and 2.
        if(stars < 1)
        {
            star1active = false;
        }
        else
        {
            star1active = true;
        }
        if(stars < 2)
        {
            star2active = false;
        }
        else
        {
            star2active = true;
        }
        if(stars < 3)
        {
            star3active = false;
        }
        else
        {
            star3active = true;
        }

        //NEW
        if (newStars == 3)
        {
            // The top earned stars are marked new: stars 3 with newStars 2 flags stars 2 and 3,
            // while stars 2 with newStars 2 flags stars 1 and 2.
            star1new = true;
            star2new = true;
            star3new = true;
        }
        else if(newStars == 2)
        {
            if (star3active)
            {
                star2new = true;
                star3new = true;
            }
            else
            {
                star1new = true;
                star2new = true;
            }
        }
        else
        {
            // Any other newStars value, including 0 or 1, marks exactly one star: the highest
            // earned one, or none when none is earned.
            if (star3active)
            {
                star3new = true;
            }
            else if (star2active)
            {
                star2new = true;
            }
            else if (star1active)
            {
                star1new = true;
            }
        }
    }

    public void ShowStar1()
    {
        if (star1active)
        {
            Star1.SetActive(true);
        }
        if (star1new)
        {
            Star1.GetComponentInChildren<FlashWhite>().Flash();
        }
    }

    public void ShowStar2()
    {
        if (star2active)
        {
            Star2.SetActive(true);
        }
        if (star2new)
        {
            Star2.GetComponentInChildren<FlashWhite>().Flash();
        }
    }

    public void ShowStar3()
    {
        if (star3active)
        {
            Star3.SetActive(true);
        }
        if (star3new)
        {
            Star3.GetComponentInChildren<FlashWhite>().Flash();
        }
    }

    public void ShowAwards()
    {
        if (SingletonBase<GameManager>.Instance.kothChallengeManager.AwardCoins ||
            SingletonBase<GameManager>.Instance.kothChallengeManager.AwardTickets ||
            SingletonBase<GameManager>.Instance.kothChallengeManager.AwardUpgradePoints)
        {
            RewardPopup.SetActive(true);
        }
    }

}
