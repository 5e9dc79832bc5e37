/*
 * Pulses this object's Image alpha between minOpacity and maxOpacity, starting midway and flipping
 * the sign of the per-frame step once alpha leaves the range, so it overshoots by up to one step.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlinkOpacity : MonoBehaviour {

	public float minOpacity;
	public float maxOpacity;
	public float blinkSpeed;

	Image img;
	float opacity;

	// Use this for initialization
	void Start () {
		img = GetComponent<Image> ();
		opacity = (minOpacity + maxOpacity) / 2.0f;

	}
	
	// Update is called once per frame
	void Update () {
		if (opacity < minOpacity || opacity > maxOpacity) {
			blinkSpeed *= -1;
		}

		opacity += blinkSpeed;

		img.color = new Color (img.color.r, img.color.g, img.color.b, opacity);
	}
}
