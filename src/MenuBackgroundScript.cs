/*
 * Cross-fades the menu background between two layered UI sets when the sport or themed event
 * changes. SetBackground copies the current front sprites onto the back layer, loads the new
 * background into the front at zero opacity, then fades the front in and the back out over about a
 * second. The very first change snaps straight to the new background instead. While enabled, the
 * script listens for theme change events, and Instance returns the last awakened instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuBackgroundScript : MonoBehaviour, IDDEventObserver {
    public static MenuBackgroundScript Instance { get { return instance; } }

    [ArrayTitle("sType")]
    [SerializeField]
    private List<SportsBackground> Backgrounds;
    [ArrayTitle("eType")]
    [SerializeField]
    private List<SportsBackground> SpecialBackgrounds;

    [SerializeField]
    private SportsBackgroundUI FrontUI;

    [SerializeField]
    private SportsBackgroundUI BackUI;

    private Sprite NewSprite;

    private static MenuBackgroundScript instance = null;
    /// <summary>
    /// Counts changes and doubles as an id for fades: a newer SetBackground increments it, which
    /// stops any older Switch coroutine before it touches the layers again.
    /// </summary>
    private int backgroundsChanged = 0;


    private void Awake() {
        instance = this;
    }

    private void OnEnable() {
        DDEventManager<DDSportsEventManager>.AddObserver(this, DDUIEvents.ThemeChanged);
    }

    private void OnDisable() {
        DDEventManager<DDSportsEventManager>.RemoveObserver(this, DDUIEvents.ThemeChanged);
    }

    public void SetBackground(Utils.SportsType type, Utils.SpecialEventType eType) {
        // The eType argument is replaced by the theme manager's current event type, so the
        // caller's value has no effect.
        eType = SingletonBase<ThemeManager>.Instance.GetThemeEventType();
        SportsBackground newSB = FindNewUI(type, eType);
        // Returns with no change when nothing matches or when the match is already in front.
        if (newSB == null || FrontUI.SB == newSB) {
            return;
        }

        // Set the BackUI to be the FrontUI
        SetBackUIasFrontUI();
        BackUI.Enable();
        BackUI.SetOpacity(1.0f, false, false);

        // Set the FrontUI to be the new UI
        SetFrontUIasNewUI(newSB);
        FrontUI.Enable();
        FrontUI.SetOpacity(0.0f, false, false);


        // Fade in and out
        if (backgroundsChanged > 0) {
            backgroundsChanged++;
            StartCoroutine(Switch(backgroundsChanged));
        }
        else {
            backgroundsChanged++;
            BackUI.Disable();
            FrontUI.SetOpacity(1.0f, false, false);
        }
    }

    private System.Collections.IEnumerator Switch(int id) {
        float t = 0.0f, tmax = 1.0f;
        // Opacity follows elapsed time: with tmax 1, after 0.25 s the front is at 0.25 and the
        // back at 0.75.
        while (id == backgroundsChanged && t < 1.0f) {
            t += Time.deltaTime;
            FrontUI.SetOpacity(t / tmax, false, false);
            BackUI.SetOpacity(1.0f - (t / tmax), true, false);
            yield return null;
        }

        if (id == backgroundsChanged) {
            BackUI.Disable();
        }
    }

    private void SetBackUIasFrontUI() {
        BackUI.Background.sprite = FrontUI.Background.sprite;
        BackUI.ArenaLeft.sprite = FrontUI.ArenaLeft.sprite;
        BackUI.ArenaRight.sprite = FrontUI.ArenaRight.sprite;
        BackUI.ArenaRepeatable.sprite = FrontUI.ArenaRepeatable.sprite;
        BackUI.SB = FrontUI.SB;
    }

    private void SetFrontUIasNewUI(SportsBackground newUI) {
        FrontUI.Background.sprite = newUI.Background;
        FrontUI.ArenaLeft.sprite = newUI.ArenaLeft;
        FrontUI.ArenaRight.sprite = newUI.ArenaRight;
        FrontUI.ArenaRepeatable.sprite = newUI.ArenaRepeatable;
        FrontUI.SB = newUI;
    }

    private SportsBackground FindNewUI(Utils.SportsType type, Utils.SpecialEventType eType) {

        // Themed backgrounds matched by event type win over sport ones; within each list the first
        // match is used.
        if (eType != Utils.SpecialEventType.None) {
            foreach (SportsBackground sb in SpecialBackgrounds) {
                if (sb.eType == eType) {
                    return sb;
                }
            }
        }

        foreach (SportsBackground sb in Backgrounds) {
            if (sb.sType == type) {
                return sb;
            }
        }

        return null;
    }

    public void EventHappened(DDEvent se) {
        if (se.EventName.Equals(DDUIEvents.ThemeChanged.ToString())) {
            // Only themes with a special event redraw the background, and they always pass
            // Football as the sport.
            if (SingletonBase<ThemeManager>.Instance.LoadedTheme.ThemeEventType != Utils.SpecialEventType.None)
                SetBackground(Utils.SportsType.Football, Utils.SpecialEventType.None);
        }

    }

    public string ObserverId() {
        return "BackgroundManager";
    }
}
