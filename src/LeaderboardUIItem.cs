/*
 * Writes the placement, name and score into one leaderboard row; the background image shows only
 * on the highlighted row, which LeaderboardUI uses for the player.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardUIItem : MonoBehaviour
{
    public Text PlacementText;
    public Text NameText;
    public Text ScoreText;
    public Image BG;

    public void SetTexts(string placement, string name, string score, bool highlighted)
    {
        PlacementText.text = placement;
        this.NameText.text = name;
        this.ScoreText.text = score;
        BG.enabled = highlighted;
    }
}
