/*
 * Each time it is enabled, sets x and y scale to startScale. Every frame after that, it grows by
 * zoomSpeed until both reach 1, then snaps to exactly one. Growth is per frame, not per second.
 */
using UnityEngine;

/// <summary>
/// zoom in an item
/// </summary>
public partial class ZoomInEffect : MonoBehaviour {

	#region Properties
	public float startScale;
	public float zoomSpeed;

	private Transform myTransform;

    private bool targetScaleReached = false;
	#endregion

	#region Methods

	void Awake()
	{
		myTransform = transform;
		// The step is computed once in Awake, so changing zoomSpeed afterwards has no effect; for
		// example, startScale 0.5 and zoomSpeed 0.1 reach full size in five frames.
		step = new Vector3(zoomSpeed, zoomSpeed, 0);
	}

	void Update()
	{
        if (targetScaleReached)
        {
            return;
        }

        myTransform.localScale += step;
        if (myTransform.localScale.x >= 1.0f)
        {
            if (myTransform.localScale.y >= 1.0f)
            {
                // Vector3.one also sets z to 1, although OnEnable sets z to 0.
                myTransform.localScale = Vector3.one;
                targetScaleReached = true;
            }
        }
	}

	void OnEnable()
	{
        myTransform.localScale = new Vector3(startScale, startScale, 0);
        targetScaleReached = false;
	}
	#endregion
}
