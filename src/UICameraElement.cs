/*
 * Reconfigures the Canvas on this object once, at Start.
 */
using UnityEngine;

/// <summary>
/// hook up this component to objects using a ui canvas. The canvas is
/// switched to rendermode ScreenSpaceCamera and rendered by the ui camera
/// with the configured sorting order. This script relies on
/// the existence of an object of type UICamera to work properly.
/// </summary>
public class UICameraElement : MonoBehaviour
{
	#region Properties

    [SerializeField]
    private int _sortingOrder;

	#endregion

	#region Messages

	void Start()
	{
		Canvas cvs = GetComponent<Canvas>();
		cvs.renderMode = RenderMode.ScreenSpaceCamera;
		// UICamera.Instance must be available by the time Start runs.
		cvs.worldCamera = UICamera.Instance.GetUICamera();
        cvs.sortingOrder = _sortingOrder;
        // Scale is forced back to one after the render mode switch.
        GetComponent<Transform>().localScale = new Vector3(1,1,1);
	}

	#endregion
}
