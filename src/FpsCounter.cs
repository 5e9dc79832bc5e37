/*
 * Shows frames per second on a Text label in debug builds only and destroys its object in any
 * other build. It averages over an interval that defaults to half a second.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class FpsCounter : MonoBehaviour
{
    public float measureInterval;

    Text label;

    void Awake()
    {
        if (!Debug.isDebugBuild)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        label = GetComponent<Text>();
        previousMeasureTime = Time.realtimeSinceStartup;

        if (measureInterval <= 0)
            measureInterval = 0.5f;
    }

    int frames;
    float accumulatedTime;
    float previousMeasureTime;
    void Update()
    {
        frames += 1;
        // realtimeSinceStartup is unaffected by time scale, so slowed or paused gameplay doesn't
        // skew the reading.
        accumulatedTime += Time.realtimeSinceStartup - previousMeasureTime;
        previousMeasureTime = Time.realtimeSinceStartup;

        if (accumulatedTime >= measureInterval)
        {
            // Frames divided by elapsed real time, truncated: 31 frames over 0.52 s gives 59.6,
            // shown as 59.
            int fps = (int)(frames / accumulatedTime);
            label.text = "Fps " + fps;

            accumulatedTime = 0f;
            frames = 0;
        }
    }
}
