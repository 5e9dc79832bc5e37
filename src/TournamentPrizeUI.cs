/*
 * A single tier marker: it holds its required points and an optional click callback, and switches
 * its icon and background between a greyed look and a gained look.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TournamentPrizeUI : MonoBehaviour
{
    [SerializeField]
    private GameObject GainedSlice;
    [SerializeField]
    private GameObject GainedSprite;
    [SerializeField]
    private Image Icon;
    [SerializeField]
    private Image Background;

    [SerializeField]
    private List<Sprite> PossibleIcons;

    /// <summary>
    /// Stays -1 until the manager assigns the tier's required points.
    /// </summary>
    private int points = -1;

    private OnClickTierPrize _onClickDel;

    public delegate void OnClickTierPrize();

    public Image BG
    {
        get
        {
            return Background;
        }
    }

    public void OnClick()
    {
        // Clicks do nothing until SetOnClickEvent has supplied a callback.
        if (_onClickDel != null)
            _onClickDel.Invoke();
    }

    public void SetOnClickEvent(OnClickTierPrize del)
    {
        _onClickDel = del;
    }

    public int Points
    {
        get
        {
            return points;
        }
        set
        {
            points = value;

        }
    }

    public void Gained()
    {
        Icon.color = Color.white;
        Background.color = Color.white;
        GainedSlice.SetActive(true);
        GainedSprite.SetActive(true);
    }

    public void Pending()
    {
        // Grey at 80% opacity; Gained restores white and shows the gained slice and sprite.
        var color = Color.gray;
        color.a = 0.8f;
        Icon.color = color;
        Background.color = color;
    }

    public void SetIcon(PrizeIcon icon, string name = "")
    {
        if (icon == PrizeIcon.Custom)
        {
            // Custom icons load by the given name and others by the enum's name, both from the
            // same Resources folder. SetNativeSize then resizes the image to fit the sprite.
            Icon.sprite = Resources.Load<Sprite>("Tournament/Icons/" + name);
        }
        else
        {
            Icon.sprite =
               Resources.Load<Sprite>("Tournament/Icons/" + icon.ToString());
        }
        Icon.SetNativeSize();
    }
}
