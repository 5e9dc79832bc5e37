/*
 * Each time the UI element is enabled, it is pushed 600 units off its resting anchored position
 * toward the chosen side. It then glides back at slideSpeed units per second. Disabling snaps it
 * back to rest, so the next enable measures from the correct place.
 */
using UnityEngine;

/// <summary>
/// slide in an item
/// </summary>
public partial class SlideInEffect : MonoBehaviour
{
    #region Properties

    public enum FromDirection { Left, Right, Top, Bottom }
    public FromDirection from;
    public float slideSpeed;

    private RectTransform myTransform;

    private float step = 0;
    private bool targetPosReached = false;

    #endregion

    #region Methods

    void Awake()
    {
        myTransform = GetComponent<RectTransform>();
    }

    void Update()
    {
        if(targetPosReached)
        {
            return;
        }

        // The step is scaled by frame time; for example, slideSpeed 1200 covers the 600-unit
        // offset in half a second.
        step = slideSpeed * Time.deltaTime;
        myTransform.anchoredPosition = Vector3.MoveTowards(myTransform.anchoredPosition, targetPos, step);
        // MoveTowards never overshoots the target, so exact equality is reached and updates then
        // stop.
        if(myTransform.anchoredPosition.Equals((Vector2)targetPos))
        {
            targetPosReached = true;
        }
    }

    void OnEnable()
    {
        // The current position is taken as the resting target. Without the restore in OnDisable,
        // disabling mid-slide would make an offset position the next target.
        targetPos = myTransform.anchoredPosition;
        switch (from)
        {
            case FromDirection.Left:
                myTransform.anchoredPosition = new Vector3(targetPos.x - 600, targetPos.y, 0);
                break;

            case FromDirection.Right:
                myTransform.anchoredPosition = new Vector3(targetPos.x + 600, targetPos.y, 0);
                break;

            case FromDirection.Top:
                myTransform.anchoredPosition = new Vector3(targetPos.x, targetPos.y + 600, 0);
                break;

            case FromDirection.Bottom:
                myTransform.anchoredPosition = new Vector3(targetPos.x, targetPos.y - 600, 0);
                break;
        }
        targetPosReached = false;
    }

    void OnDisable()
    {
        // Restores the resting position so an interrupted slide leaves no offset behind.
        myTransform.anchoredPosition = targetPos;
    }
    #endregion
}
