/*
 * Bobs a UI coin up and down around the local position it had in Awake. Each frame an animation
 * curve, sampled at Time.time times shakeSpeed, sets the offset. StartShaking runs the bob for
 * shakeTime seconds and then StopShaking snaps the coin back; SetShaking turns it on or off with
 * no time limit.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class CoinAnimation : MonoBehaviour
{
    public AnimationCurve scaleEasing;

    private RectTransform _transform;
    private Image _image;

    public float shakeSpeed = 10;
    public float jumpSize = 50;
    public float shakeTime = 2.5f;
    public bool isAnimating = true;

    // Use this for initialization
    void Awake ()
    {
        _transform = GetComponent<RectTransform>();
        _defaultPosition = _transform.localPosition;

        _image = GetComponent<Image>();

        _origSize = _transform.rect.size;
    }
	
    public void SetShaking(bool toggle)
    {
        isAnimating = toggle;

        if (!isAnimating)
            _transform.localPosition = _defaultPosition;
    }

	// Update is called once per frame
	void Update () {
	    if (isAnimating)
	    {
	        float scaleValue = scaleEasing.Evaluate(Time.time * shakeSpeed);

	        // Each frame starts again from the rest position, so offsets never accumulate. A curve
	        // value of 1.2 with jumpSize 50 puts the coin 10 units above rest; a value of 1 leaves
	        // it at rest.
	        _animationPosition = _defaultPosition;
	        _animationPosition.y += (scaleValue - 1) * jumpSize;

	        _transform.localPosition = _animationPosition;
	    }
	}

    public void StartShaking()
    {
        isAnimating = true;
        // Invoke finds the method by its name string, so renaming StopShaking silently breaks the
        // timed stop.
        Invoke("StopShaking", shakeTime);
    }

    public void StopShaking()
    {
        isAnimating = false;
        _transform.localPosition = _defaultPosition;
    }
}
