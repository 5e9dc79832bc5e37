/*
 * Pops up a "+amount" (or negative amount) label that grows from scale 1 to maxSize and fades out
 * near the end. Awake caches the Text, its CircleOutline and both colors, so both components must
 * be on the same object. Show restarts the single ShowCounter coroutine, so a new amount cuts a
 * running pop short. Reset stops it and leaves the label invisible at normal scale.
 */
using System.Collections;
using UnityEngine;

public class ShowCoinUpdate : MonoBehaviour 
{
    public float maxSize = 2f;
    public float secondsToScaleSize = 2f;
    public float secondsToFade = 1f;
    public float startFadingAtSize = 1.5f;

    UnityEngine.UI.Text _text;
    CircleOutline _circleOutline;
    Color _color;
    Color _outlineColor;

    void Awake()
    {
        _text = GetComponent<UnityEngine.UI.Text>();
        _circleOutline = GetComponent<CircleOutline>();
        _color = _text.color;
        _outlineColor = _circleOutline.effectColor;
    }

    public void Show(int amount = 0)
    {
        // Zero shows nothing and leaves any running pop untouched.
        if(amount == 0)
            return;

        if(amount > 0)
        {
            _text.text = "+" + amount;
        }
        else
        {
            _text.text = string.Empty + amount;;
        }

        // Starting the coroutine by its string name is what lets StopCoroutine("ShowCounter") here
        // and in Reset find it.
        StopCoroutine("ShowCounter");
        StartCoroutine("ShowCounter");
    }

    public void Reset()
    {
        StopCoroutine("ShowCounter");
        Vector3 originalSize =  Vector3.one;
        
        _text.rectTransform.localScale = originalSize;
        _color.a = 0;
        _outlineColor.a = 0;
        _text.color = _color;
        _circleOutline.effectColor = _outlineColor;
    }

    IEnumerator ShowCounter()
    {
         _color = _text.color;
        _outlineColor = _circleOutline.effectColor;
        _color.a = 1f;
        _outlineColor.a = 1f;
        _text.color = _color;
        _circleOutline.effectColor = _outlineColor;

        float size = _text.transform.localScale.x;
        Vector3 originalSize =  Vector3.one;
        _text.rectTransform.localScale = originalSize;
        size = 1f;
        // With the defaults, scale grows 0.5 per second, so 1 to 2 takes 2 seconds. Fading starts
        // past 1.5, about 1 second in, and alpha drops 1 per second, reaching 0 about when the
        // scale hits 2.
        while(size < maxSize)
        {
            size += Time.deltaTime * (1 / secondsToScaleSize);
            originalSize.x=originalSize.y=originalSize.z = size;
            _text.rectTransform.localScale = originalSize;

            if(size > startFadingAtSize)
            {
                _color = _text.color;
                _outlineColor = _circleOutline.effectColor;
                _color.a -= Time.deltaTime * (1 / secondsToFade);
                _outlineColor.a -= Time.deltaTime * (1 / secondsToFade);
                _text.color = _color;
                _circleOutline.effectColor = _outlineColor;
            }

            yield return null;
        }

        // Frame steps overshoot maxSize, so the final scale and zero alpha are set exactly here.
        originalSize.x=originalSize.y=originalSize.z = maxSize;
        _text.rectTransform.localScale = originalSize;
        _color.a = 0;
        _outlineColor.a = 0;
        _text.color = _color;
        _circleOutline.effectColor = _outlineColor;
    }
}
