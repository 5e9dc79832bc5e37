/*
 * Shows the daily challenge reward popup and pays the rewards out when it is dismissed. OnEnable
 * reads the manager's three award flags, picks the one, two or three item layout to match, and
 * hands the rewards to the item slots in random order. SetItem fills each slot's icons and amount
 * and adds to the running totals. OnClickOK credits those totals to the player data, clears the
 * award flags and saves, so it relies on OnEnable having filled the totals first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class KothRewardPopupScript : MonoBehaviour
{
    public GameObject Layout1Item;
    public GameObject Layout2Items;
    public GameObject Layout3Items;
    public Sprite Gold;
    public Sprite Tickets;
    public Sprite SmallGold;
    public Sprite SmallTickets;
    public Sprite SmallUpgrade;
    public GameObject Item1;
    public GameObject Item2;
    public GameObject Item3;
    public Text kothText;
    public Image Trophy;

    /// <summary>
    /// Totals built up by SetItem and paid out only in OnClickOK; upgradeChar is the character id
    /// whose points are granted.
    /// </summary>
    int coinsGiven;
    int upgradePointsGiven;
    int upgradeChar;
    int ticketsGiven;

    private void OnEnable()
    {
        // Totals are reset on every enable, so a reopened popup does not pay out the previous
        // showing's rewards.
        coinsGiven = 0;
        upgradePointsGiven = 0;
        upgradeChar = 0;
        ticketsGiven = 0;

        int rewardsGiven = 0;
        // Reward codes used by SetItem: 1 is gold, 2 is tickets and 3 is upgrade points.
        List<int> rewards = new List<int>();

        if (SingletonBase<GameManager>.Instance.kothChallengeManager.AwardCoins)
        {
            rewardsGiven++;
            rewards.Add(1);
        }
        if (SingletonBase<GameManager>.Instance.kothChallengeManager.AwardTickets)
        {
            rewardsGiven++;
            rewards.Add(2);
        }
        if (SingletonBase<GameManager>.Instance.kothChallengeManager.AwardUpgradePoints)
        {
            rewardsGiven++;
            rewards.Add(3);
        }

        if (rewardsGiven == 1)
        {
            // Each item is moved under a slot of the chosen layout, and its scale and local
            // position are reset so it sits centred at full size.
            Item1.transform.parent = Layout1Item.transform.GetChild(0);
            Item1.transform.localScale = Vector3.one;
            Item1.transform.localPosition = Vector3.zero;
            Item1.SetActive(true);
            Item2.SetActive(false);
            Item3.SetActive(false);
        }
        else if(rewardsGiven == 2)
        {
            Item1.transform.parent = Layout2Items.transform.GetChild(0);
            Item2.transform.parent = Layout2Items.transform.GetChild(1);
            Item1.transform.localScale = Vector3.one;
            Item2.transform.localScale = Vector3.one;
            Item1.transform.localPosition = Vector3.zero;
            Item2.transform.localPosition = Vector3.zero;
            Item1.SetActive(true);
            Item2.SetActive(true);
            Item3.SetActive(false);
        }
        else
        {
            // Any count other than one or two, including zero, uses the three item layout.
            Item1.transform.parent = Layout3Items.transform.GetChild(0);
            Item2.transform.parent = Layout3Items.transform.GetChild(1);
            Item3.transform.parent = Layout3Items.transform.GetChild(2);
            Item1.transform.localScale = Vector3.one;
            Item2.transform.localScale = Vector3.one;
            Item3.transform.localScale = Vector3.one;
            Item1.transform.localPosition = Vector3.zero;
            Item2.transform.localPosition = Vector3.zero;
            Item3.transform.localPosition = Vector3.zero;
            Item1.SetActive(true);
            Item2.SetActive(true);
            Item3.SetActive(true);
        }

        if (SingletonBase<GameManager>.Instance.isOnline)
        {
            kothText.transform.parent.localScale = Vector3.zero;
            kothText.transform.parent.gameObject.SetActive(true);
            Trophy.gameObject.SetActive(false);
        }
        else
        {
            kothText.gameObject.SetActive(false);
            Trophy.gameObject.SetActive(false);
        }

        int itemUp = 1;
        while (rewards.Count > 0)
        {
            // Picks a random remaining reward for each slot in turn, which shuffles the order:
            // with rewards [1, 3], a draw of 1 puts upgrade points in Item1 and gold in Item2.
            int random = UnityEngine.Random.Range(0, rewards.Count);
            SetItem(itemUp, rewards[random]);
            rewards.RemoveAt(random);
            itemUp++;
        }

    }

    /// <summary>
    /// Fills slot n (1 to 3) with reward code data and adds the granted amount to the matching
    /// total; any code other than 1 or 2 is treated as upgrade points.
    /// </summary>
    void SetItem(int n, int data)
    {
        GameObject g = null;
        if(n == 1)
        {
            g = Item1;
        }
        if(n == 2)
        {
            g = Item2;
        }
        if(n == 3)
        {
            g = Item3;
        }

        Sprite s = null;
        Sprite ss = null;

        string amount = string.Empty;

        //GOLD
        if (data == 1)
        {
            s = Gold;
            ss = SmallGold;
            amount = 75.ToString();
            coinsGiven += 75;
        }

        //TICKETS
        else if(data == 2)
        {
            s = Tickets;
            ss = SmallTickets;
            amount = 2.ToString();
            ticketsGiven += 2;
        }

        //UPGRADES
        else
        {
            int amountToUpgrade = 0;

            // Upgrade points go to the player one car first, capped at three: 5 missing points
            // give 3, 2 missing give 2, and none missing sends the choice to GetCharIdForUpgrades
            // below.
            int charId = SingletonBase<GameManager>.Instance.matchSettings.p1Car;
            if (charId > 0)
            {
                int missingpoints = SingletonBase<GameManager>.Instance.MissingUpgradePointsForCar(charId);
                if (missingpoints <= 0)
                    charId = 0;
                else if (missingpoints < 3)
                    amountToUpgrade = missingpoints;
                else
                    amountToUpgrade = 3;
            }
            if(charId == 0)
            {
                charId = SingletonBase<GameManager>.Instance.GetCharIdForUpgrades(3, out amountToUpgrade);
            }

            // When no character id comes back (-1), the slot grants two tickets instead.
            if (charId != -1)
            {
                s = Resources.Load<Sprite>("Character Portraits/character_portrait_" + charId + "_blue");
                amount = amountToUpgrade.ToString();
                ss = SmallUpgrade;
                upgradePointsGiven += amountToUpgrade;
                upgradeChar = charId;
            }
            else
            {
                s = Tickets;
                amount = 2.ToString();
                ss = SmallTickets;
                ticketsGiven += 2;
            }
        }

        // The slot's children are addressed by index: 1 holds the amount text, 2 the small icon
        // and 3 the large icon, so the item prefab must keep that order.
        g.transform.GetChild(2).GetComponent<Image>().sprite = ss; g.transform.GetChild(2).GetComponent<Image>().SetNativeSize();
        g.transform.GetChild(1).GetComponent<Text>().text = "x " + amount;
        g.transform.GetChild(3).GetComponent<Image>().sprite = s; g.transform.GetChild(3).GetComponent<Image>().SetNativeSize();
    }

    /// <summary>
    /// Credits the totals gathered since the last enable. It then clears all three award flags so
    /// KothStarsEnding.ShowAwards will not open the popup again, and saves.
    /// </summary>
    public void OnClickOK()
    {
        gameObject.SetActive(false);
        
        if(ticketsGiven > 0)
        {
            SingletonBase<GameManager>.Instance.PlayerData.tickets += ticketsGiven;
            SingletonBase<GameManager>.Instance.PlayerData.kothTickets = true;
        }

        if(coinsGiven > 0)
        {
            SingletonBase<GameManager>.Instance.PlayerData.coins += coinsGiven;
            SingletonBase<GameManager>.Instance.AddCoins(coinsGiven);
            SingletonBase<GameManager>.Instance.PlayerData.kothCoins = true;
        }

        if(upgradePointsGiven > 0)
        {
            if (upgradeChar != -1)
            {
                // Upgrade points are stored under the character id minus one, so character 2 goes
                // under key 1; the entry is created when missing.
                if (SingletonBase<GameManager>.Instance.PlayerData.characterUpgradePoints.ContainsKey(upgradeChar - 1))
                {
                    SingletonBase<GameManager>.Instance.PlayerData.characterUpgradePoints[upgradeChar - 1] += upgradePointsGiven;
                }
                else
                {
                    SingletonBase<GameManager>.Instance.PlayerData.characterUpgradePoints.Add(upgradeChar - 1, upgradePointsGiven);
                }
            }
            SingletonBase<GameManager>.Instance.PlayerData.kothUpgradePoints = true;
        }

        SingletonBase<GameManager>.Instance.kothChallengeManager.AwardCoins = false;
        SingletonBase<GameManager>.Instance.kothChallengeManager.AwardTickets = false;
        SingletonBase<GameManager>.Instance.kothChallengeManager.AwardUpgradePoints = false;
        SingletonBase<GameManager>.Instance.SaveGame();
    }

    public void Flash()
    {
        // Only items active in the hierarchy are flashed; child 3 is the large icon.
        if (Item1.activeInHierarchy)
        {
            Item1.transform.GetChild(3).GetComponentInChildren<FlashWhite>().Flash();
        }
        if (Item2.activeInHierarchy)
        {
            Item2.transform.GetChild(3).GetComponentInChildren<FlashWhite>().Flash();
        }
        if (Item3.activeInHierarchy)
        {
            Item3.transform.GetChild(3).GetComponentInChildren<FlashWhite>().Flash();
        }
    }

    public void FlashTrophy()
    {
        if (Trophy.gameObject.activeInHierarchy)
        {
            Trophy.GetComponentInChildren<FlashWhite>().Flash();
        }
    }
}
