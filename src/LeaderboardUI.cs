/*
 * LeaderboardItemData orders entries by descending score and puts the local player ahead of an
 * opponent on an equal score. LeaderboardUI adds the player's season rank points to the given
 * list, sorts it and removes the last entry. It then instantiates one row per remaining entry
 * under the layout container and sets the container height to fit them. The list passed in is
 * modified in place.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class LeaderboardItemData : System.IComparable<LeaderboardItemData>
{
    public string name;
    public int score;
    public bool isPlayer;

    public LeaderboardItemData()
    {
        name = "TestName";
        score = 0;
        isPlayer = false;
    }

    public LeaderboardItemData(string name, int score, bool player)
    {
        this.name = name;
        this.score = score;
        this.isPlayer = player;
    }

    public int CompareTo(LeaderboardItemData other)
    {
        // A null other compares as smaller, so this entry sorts after it.
        if (other == null)
        {
            return 1;
        }

        if (score > other.score)
        {
            return -1;
        }
        else if (score < other.score)
        {
            return 1;
        }
        else if (isPlayer && other.isPlayer)
        {
            return 0;
        }
        else if (isPlayer && !other.isPlayer)
        {
            return -1;
        }
        else if (!isPlayer && other.isPlayer)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }
}

public class LeaderboardUI : MonoBehaviour
{
    [SerializeField]
    Text LeaderboardName;

    [SerializeField]
    LeaderboardUIItem ItemTemplate;

    [SerializeField]
    VerticalLayoutGroup Container;

    [SerializeField]
    Text You;

    [SerializeField]
    Text YourScore;

    [SerializeField]
    Text YourPlacement;


    List<LeaderboardUIItem> Items;

    public void CreateTop20List(List<LeaderboardItemData> listOfItems)
    {
        if (Items == null) Items = new List<LeaderboardUIItem>();
        else if (Items.Count > 0)
            ClearItems();

        int playerScore = SingletonBase<TournamentRankManager>.Instance.GetSeasonRankPoints();

        LeaderboardName.text = SingletonBase<LocalizationManager>.Instance.GetString("leaderboard_name");
        You.text = SingletonBase<LocalizationManager>.Instance.GetString("you");
        YourScore.text = playerScore.ToString();

        // Player, at the very end
        LeaderboardItemData playerItem = new LeaderboardItemData(You.text, playerScore, true);
        // The player joins the list before sorting and the last entry is then removed, so the row
        // count equals the number of opponents given. With opponents 300, 200 and 100 and a player
        // on 150, the rows are 300, 200 and 150 and the player is placed 3.; a player scoring 50
        // ends last, is removed and shows "-".
        listOfItems.Add(playerItem);
        listOfItems.Sort();

        if (listOfItems[listOfItems.Count - 1].isPlayer == true)
        {
            // Can't place
            YourPlacement.text = "-";
        }
        listOfItems.RemoveAt(listOfItems.Count - 1);

        float height = 0;
        height += Container.padding.top;
        int i = 1;
        foreach (LeaderboardItemData item in listOfItems)
        {
            LeaderboardUIItem lbItem = Instantiate(ItemTemplate.gameObject).GetComponent<LeaderboardUIItem>();
            lbItem.transform.SetParent(Container.transform);
            lbItem.SetTexts(i.ToString() + ".", item.name, item.score.ToString(), item.isPlayer);
            height += lbItem.GetComponent<RectTransform>().rect.height;
            height += Container.spacing;
            Items.Add(lbItem);

            if (item.isPlayer)
            {
                YourPlacement.text = i.ToString() + ".";
            }

            i++;

            // SetParent keeps the world transform by default, so local z and scale are reset to
            // keep rows flat and unscaled inside the container.
            Vector3 pos = lbItem.transform.localPosition;
            pos.z = 0f;
            lbItem.transform.localPosition = pos;

            lbItem.transform.localScale = Vector3.one;      // It get's screwed sometimes
        }

        // Height is the top padding plus every row height and spacing, minus the spacing after the
        // last row, plus the bottom padding; three rows of 40 with spacing 5 and padding 10 give
        // 10 + 135 - 5 + 10 = 150.
        height -= Container.spacing;
        height += Container.padding.bottom;

        Container.GetComponent<RectTransform>().sizeDelta = new Vector2(0, height);
    }

    public void CreateList(List<LeaderboardItemData> listOfItems)
    {
        CreateTop20List(listOfItems);
    }

    private void ClearItems()
    {
        if (Items != null)
        {
            foreach (LeaderboardUIItem item in Items)
            {
                Destroy(item.gameObject);
            }
            Items.Clear();
        }
        else
        {
            Items = new List<LeaderboardUIItem>();
        }
    }
}
