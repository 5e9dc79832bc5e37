/*
 * Shows one prize tier tile in one of three looks: locked shows the fade overlay, unlocked shows
 * the unlocked icon, and ongoing shows neither. CreateSlot picks the look once, and ongoing takes
 * precedence over unlocked. UnlockSlot later turns a slot unlocked and plays a scale-in animation
 * of the icon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PrizeSlot : MonoBehaviour
{
    public TournamentPrizeTier tier;
    public bool isUnlocked;

    [SerializeField]
    private Image PrizeSprite;
    [SerializeField]
    private Image UnlockedIcon;
    [SerializeField]
    private Text TierText;
    [SerializeField]
    private Image FadeScreen;

    private void SetLocked()
    {
        FadeScreen.enabled = true;
        UnlockedIcon.enabled = false;
    }

    private void SetUnlocked()
    {
        UnlockedIcon.enabled = true;
        FadeScreen.enabled = false;
    }

    public void CreateSlot(TournamentPrizeTier tier, bool unlocked, string tierText, bool ongoing)
    {
        this.tier = tier;
        this.isUnlocked = unlocked;

        PrizeSprite.sprite = GetIcon();
        TierText.text = tierText;
        if (ongoing)
        {
            this.SetAsOngoing();
        }
        else if (unlocked)
        {
            this.SetUnlocked();
        }
        else
        {
            this.SetLocked();
        }
    }

    public void UnlockSlot()
    {
        this.isUnlocked = true;
        FadeScreen.enabled = false;
        StartCoroutine(ScaleUp(0.25f));
    }

    private Sprite GetIcon()
    {
        if (tier.Icon == PrizeIcon.Custom)
        {
            // Custom tiers load the sprite by their own name, and other tiers by the enum value's
            // name, both from Tournament/Icons in Resources; a missing sprite loads as null.
            return Resources.Load<Sprite>("Tournament/Icons/" + tier.CustomIconName);
        }
        else
        {
            return Resources.Load<Sprite>("Tournament/Icons/" + tier.Icon);
        }
    }

    public void SetAsOngoing()
    {
        FadeScreen.enabled = false;
        UnlockedIcon.enabled = false;
    }

    /// <summary>
    /// Grows the icon from zero to full size over time seconds. The counter can pass time on the
    /// last frame, so the scale is set to exactly one at the end.
    /// </summary>
    IEnumerator ScaleUp(float time)
    {
        float counter = 0;
        UnlockedIcon.enabled = isUnlocked;
        UnlockedIcon.transform.localScale = Vector3.zero;
        while (counter < time)
        {
            counter += Time.deltaTime;
            UnlockedIcon.transform.localScale = (counter / time) * Vector3.one;
            yield return null;
        }
        UnlockedIcon.transform.localScale = Vector3.one;
    }

}
