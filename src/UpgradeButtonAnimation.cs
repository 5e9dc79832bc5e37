/*
 * Loops a three-arrow fade on the upgrade button. The arrows fade in one after another from bottom
 * to top, hold for waitTime, fade out in the same order, hold again, and repeat. fadeIn and
 * fadeOut act as a two-state switch, with exactly one of them true at a time.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeButtonAnimation : MonoBehaviour
{

    public Image arrowTop;
    public Image arrowMid;
    public Image arrowBottom;

    /// <summary>
    /// Alpha step applied every frame rather than scaled by time; at 0.05 each arrow needs 20
    /// frames to go from 0 to 1.
    /// </summary>
    public float fadeSpeed = 0.05f;
    public float waitTime = 0.3f;

    private float waitTimer = 0;
    private bool fadeIn = true;
    private bool fadeOut = false;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (fadeIn)
        {
            // The bottom arrow must be opaque before the middle one starts, and the middle before
            // the top. The hold timer only runs once the top arrow is opaque.
            arrowBottom.color = new Vector4(1, 1, 1, arrowBottom.color.a + fadeSpeed);
            if (arrowBottom.color.a >= 1)
            {
                arrowMid.color = new Vector4(1, 1, 1, arrowMid.color.a + fadeSpeed);
                if (arrowMid.color.a >= 1)
                {
                    arrowTop.color = new Vector4(1, 1, 1, arrowTop.color.a + fadeSpeed);
                    if (arrowTop.color.a >= 1)
                    {
                        waitTimer += Time.deltaTime;
                        if(waitTimer >= waitTime)
                        {
                            fadeIn = false;
                            fadeOut = true;
                            // Sets all three arrows to exactly opaque so that fade-out begins from
                            // the same point every cycle.
                            arrowBottom.color = new Vector4(1, 1, 1, 1);
                            arrowMid.color = new Vector4(1, 1, 1, 1);
                            arrowTop.color = new Vector4(1, 1, 1, 1);
                            waitTimer = 0;
                        }
                    }

                    
                }
            }
        }

        if (fadeOut)
        {
            // Fade-out mirrors fade-in, bottom arrow first. It ends by setting all alphas to
            // exactly 0 before fading in again.
            arrowBottom.color = new Vector4(1, 1, 1, arrowBottom.color.a - fadeSpeed);
            if (arrowBottom.color.a <= 0)
            {
                arrowMid.color = new Vector4(1, 1, 1, arrowMid.color.a - fadeSpeed);
                if (arrowMid.color.a <= 0)
                {
                    arrowTop.color = new Vector4(1, 1, 1, arrowTop.color.a - fadeSpeed);
                    if (arrowTop.color.a <= 0)
                    {
                        waitTimer += Time.deltaTime;
                        if (waitTimer >= waitTime)
                        {
                            fadeIn = true;
                            fadeOut = false;
                            arrowBottom.color = new Vector4(1, 1, 1, 0);
                            arrowMid.color = new Vector4(1, 1, 1, 0);
                            arrowTop.color = new Vector4(1, 1, 1, 0);
                            waitTimer = 0;
                        }
                    }
                }
            }
        }
    }


}
