/*
 * On every enable, stretches this RectTransform's width and/or height to a canvas's size. The
 * canvas used is the assigned one, otherwise the nearest parent canvas, otherwise any canvas in
 * the scene. The axis that isn't filled keeps its current size.
 */
using UnityEngine;

public class UIScaler : MonoBehaviour
{
    public Canvas canvas;
    public bool fillWidth;
    public bool fillHeight;

    private RectTransform _rectTransform;
    private float _canvasHeight;
    private float _canvasWidth;

    private void Awake()
    {
        _rectTransform = gameObject.GetComponent<RectTransform>();
    }

    private void OnEnable()
    {
        // The fallbacks fill in the field, so a canvas found once is reused on later enables.
        if (canvas == null)
        {
            canvas = GetComponentInParent<Canvas>();
        }

        if (canvas == null)
        {
            canvas = FindObjectOfType<Canvas>();
        }

        // Absolute values ensure a negative sizeDelta still yields a positive size.
        _canvasHeight = Mathf.Abs(canvas.GetComponent<RectTransform>().sizeDelta.y);
        _canvasWidth = Mathf.Abs(canvas.GetComponent<RectTransform>().sizeDelta.x);

        if (fillHeight)
        {
            FillCanvasHeight();
        }
        if (fillWidth)
        {
            FillCanvasWidth();
        }
    }

    private void FillCanvasWidth()
    {
        Vector2 newSize = new Vector2(_canvasWidth, _rectTransform.sizeDelta.y);
        _rectTransform.sizeDelta = newSize;
    }

    private void FillCanvasHeight()
    {
        Vector2 newSize = new Vector2(_rectTransform.sizeDelta.x, _canvasHeight);
        _rectTransform.sizeDelta = newSize;
    }
}
