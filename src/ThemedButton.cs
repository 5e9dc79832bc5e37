/*
 * Gives a button themed normal and pressed sprites, and toggles groups of objects, while the
 * current day falls inside an event range. The range comes from the delegates set through
 * ThemeDateDelegates, or from FirstDay and LastDay when a delegate is null. Init applies the state
 * once. Update checks it again every frame and uses EventIsOn so it acts only when the day crosses
 * an edge of the range. The delegates must be set before Init if Init is to use them.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ThemedButton : MonoBehaviour
{
    [SerializeField]
    Button Button;
    [SerializeField]
    Sprite ThemedButtonUp;
    [SerializeField]
    Sprite ThemedButtonDown;
    [SerializeField]
    SerializableDate FirstDay;
    [SerializeField]
    SerializableDate LastDay;
    /// <summary>
    /// Example: FirstDay on the 10th with 3 here hides DisableAfterEvent on the 6th (6+3 &lt; 10)
    /// but leaves it alone from the 7th on.
    /// </summary>
    [SerializeField]
    int TeaseEventDaysBefore;
    [SerializeField]
    GameObject[] EnableObjectsDuringEvent;
    [SerializeField]
    GameObject[] DisableObjectsDuringEvent;
    [SerializeField]
    GameObject[] DisableAfterEvent;

    /// <summary>
    /// True while the themed sprites are applied, so capturing and restoring the originals happens
    /// once per change.
    /// </summary>
    private bool EventIsOn = false;
    /// <summary>
    /// Taken from the button when the theme turns on and put back when it ends.
    /// </summary>
    private Sprite originalUp;
    private Sprite originalDown;
    private ThemeDateDelegate startDateDel = null;
    private ThemeDateDelegate endDateDel = null;
    /// <summary>
    /// True while DisableAfterEvent is hidden ahead of the tease window.
    /// </summary>
    private bool teaseHidden = false;

    public delegate DateTime ThemeDateDelegate();

    public void Init()
    {
        DateTime date = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
        // Drops the time of day so the check below compares whole days, inclusive at both ends.
        date = new DateTime(date.Year,date.Month,date.Day);


        DateTime dayFirst;
        if (this.startDateDel != null)
        {
            dayFirst = this.startDateDel();
        } else
        {
            dayFirst = FirstDay.GetDate(0, 0, 0, 0);
        }

        DateTime dayLast;
        if (this.endDateDel != null)
        {
            dayLast = this.endDateDel();
        } else
        {
            dayLast = LastDay.GetDate(0, 0, 0, 0);
        }

        // A new SpriteState leaves the highlighted, selected and disabled sprites unset, so only
        // the pressed sprite is themed.
        SpriteState spriteState = new SpriteState();
        if (date >= dayFirst && date <= dayLast)
        {
            originalDown = Button.spriteState.pressedSprite;
            originalUp = Button.image.sprite;
            spriteState.pressedSprite = ThemedButtonDown;
            Button.spriteState = spriteState;
            Button.image.sprite = ThemedButtonUp;
            if (EnableObjectsDuringEvent != null && EnableObjectsDuringEvent.Length > 0)
            {
                foreach (GameObject g in EnableObjectsDuringEvent)
                {
                    g.SetActive(true);
                }
            }
            if (DisableObjectsDuringEvent != null && DisableObjectsDuringEvent.Length > 0)
            {
                foreach (GameObject g in DisableObjectsDuringEvent)
                {
                    g.SetActive(false);
                }
            }
            EventIsOn = true;
        } else if (date.AddDays(TeaseEventDaysBefore) < dayFirst)
        {
            // Reached only outside the range. After LastDay, date plus a non-negative tease count
            // is never before dayFirst, so these objects are hidden only ahead of the tease
            // window.
            teaseHidden = true;
            if (DisableAfterEvent != null && DisableAfterEvent.Length > 0)
            {
                foreach (GameObject g in DisableAfterEvent)
                {
                    g.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Repeats Init's day truncation and delegate fallback every frame.
    /// </summary>
    void Update()
    {
        DateTime date = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
        date = new DateTime(date.Year, date.Month, date.Day);

        DateTime dayFirst;
        if (this.startDateDel != null)
        {
            dayFirst = this.startDateDel();
        }
        else
        {
            dayFirst = FirstDay.GetDate(0, 0, 0, 0);
        }

        DateTime dayLast;
        if (this.endDateDel != null)
        {
            dayLast = this.endDateDel();
        }
        else
        {
            dayLast = LastDay.GetDate(0, 0, 0, 0);
        }


        SpriteState spriteState = new SpriteState();
        if (EventIsOn)
        {
            // The day has left the range, so the captured sprites are restored and both object
            // toggles are reversed.
            if (!(date >= dayFirst && date <= dayLast))
            {
                spriteState.pressedSprite = originalDown;
                Button.spriteState = spriteState;
                Button.image.sprite = originalUp;
                if (EnableObjectsDuringEvent != null && EnableObjectsDuringEvent.Length > 0)
                {
                    foreach (GameObject g in EnableObjectsDuringEvent)
                    {
                        g.SetActive(false);
                    }
                }
                if (DisableObjectsDuringEvent != null && DisableObjectsDuringEvent.Length > 0)
                {
                    foreach (GameObject g in DisableObjectsDuringEvent)
                    {
                        g.SetActive(true);
                    }
                }
                EventIsOn = false;
                if (date.AddDays(TeaseEventDaysBefore) < dayFirst)
                {
                    teaseHidden = true;
                    if (DisableAfterEvent != null && DisableAfterEvent.Length > 0)
                    {
                        foreach (GameObject g in DisableAfterEvent)
                        {
                            g.SetActive(false);
                        }
                    }
                }
            }
        } else
        {
            // While the theme is off and the event is still more than TeaseEventDaysBefore days
            // away, nothing can change, so Update returns early.
            if (date.AddDays(TeaseEventDaysBefore) < dayFirst) return;
            if (teaseHidden)
            {
                teaseHidden = false;
                if (DisableAfterEvent != null && DisableAfterEvent.Length > 0)
                {
                    foreach (GameObject g in DisableAfterEvent)
                    {
                        g.SetActive(true);
                    }
                }
            }
            if (date >= dayFirst && date <= dayLast)
            {
                // The originals are captured again at this moment, so the later revert restores
                // the sprites the button had when the theme turned on.
                originalDown = Button.spriteState.pressedSprite;
                originalUp = Button.image.sprite;
                spriteState.pressedSprite = ThemedButtonDown;
                Button.spriteState = spriteState;
                Button.image.sprite = ThemedButtonUp;
                if (EnableObjectsDuringEvent != null && EnableObjectsDuringEvent.Length > 0)
                {
                    foreach (GameObject g in EnableObjectsDuringEvent)
                    {
                        g.SetActive(true);
                    }
                }
                if (DisableObjectsDuringEvent != null && DisableObjectsDuringEvent.Length > 0)
                {
                    foreach (GameObject g in DisableObjectsDuringEvent)
                    {
                        g.SetActive(false);
                    }
                }
                EventIsOn = true;
            }
        }
    }

    /// <summary>
    /// Either argument may be null, and that end of the range then falls back to its serialized
    /// date.
    /// </summary>
    public void ThemeDateDelegates(ThemeDateDelegate startDate, ThemeDateDelegate endDate)
    {
        startDateDel = startDate;
        endDateDel = endDate;
    }
}
