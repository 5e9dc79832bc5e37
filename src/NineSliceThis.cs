/*
 * Sizes four corner RectTransforms so together they cover SliceToThis plus per-side padding. Each
 * corner gets half the target's width and height, plus the paddings of its own sides. Update
 * recomputes only when the target's sizeDelta differs from the cached width and height.
 */
using UnityEngine;
using UnityEngine.UI;

public class NineSliceThis : MonoBehaviour
{
    public RectTransform UpperLeft;
    public RectTransform UpperRight;
    public RectTransform LowerRight;
    public RectTransform LowerLeft;

    public RectTransform SliceToThis;

    public float paddingUp;
    public float paddingRight;
    public float paddingDown;
    public float paddingLeft;


    public bool lockDown = false;
    public bool lockUp = false;

    private float width;
    private float height;

    void Update()
    {
        if(width != SliceToThis.sizeDelta.x || height != SliceToThis.sizeDelta.y)
        {
            width = SliceToThis.sizeDelta.x;
            height = SliceToThis.sizeDelta.y;

            // With a lock, the locked side's corners keep only their padding as height, and the
            // doubled height gives the other side the full height. Example: height 100 with lockUp
            // makes the lower corners 100 + paddingDown tall.
            if (lockDown || lockUp)
            {
                height = height * 2;
            }

            if (lockUp)
            {
                UpperLeft.sizeDelta = new Vector2(width / 2 + paddingLeft, paddingUp);
                UpperRight.sizeDelta = new Vector2(width / 2 + paddingRight, paddingUp);
            }
            else
            {
                // Example: width 200, height 100, paddingLeft 10, paddingUp 5 gives UpperLeft a
                // size of 110 × 55.
                UpperLeft.sizeDelta = new Vector2(width / 2 + paddingLeft, height / 2 + paddingUp);
                UpperRight.sizeDelta = new Vector2(width / 2 + paddingRight, height / 2 + paddingUp);
            }

            if (lockDown)
            {
                LowerRight.sizeDelta = new Vector2(width / 2 + paddingRight, paddingDown);
                LowerLeft.sizeDelta = new Vector2(width / 2 + paddingLeft, paddingDown);
            }
            else
            {
                LowerRight.sizeDelta = new Vector2(width / 2 + paddingRight, height / 2 + paddingDown);
                LowerLeft.sizeDelta = new Vector2(width / 2 + paddingLeft, height / 2 + paddingDown);
            }

        }
    }
}
