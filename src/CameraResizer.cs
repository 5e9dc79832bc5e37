/*
 * Sets the camera's orthographic size once at Start so that the level's full width fits the
 * screen. The size is capped so that the visible height never exceeds the level height.
 */
using UnityEngine;
using Utils;

public class CameraResizer : MonoBehaviour
{
    private float editorAspectRatio = 0f;

    // Use this for initialization
    void Start()
    {
        ResizeCamera();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public float TargetOrthoHeight()
    {
        Camera c = GetComponent<Camera>();

        float halfLevelWidth = GlobalConstants.LevelWidthInPixels / 2f;
        float aspect = (float)Screen.width / (float)Screen.height;


        float camWidth = c.orthographicSize * aspect;

        // This reduces to halfLevelWidth / aspect. Example: size 5 and aspect 2 give camWidth 10;
        // with a half level width of 20, the new size is 5 / (10 / 20) = 10.
        float newOrthoHeight = c.orthographicSize / (camWidth / halfLevelWidth);

        // On narrow screens the width fit would show more than the level's height, so the view is
        // clamped to half the level height.
        if (newOrthoHeight * 2 > GlobalConstants.LevelHeightInPixels)
        {
            newOrthoHeight = GlobalConstants.LevelHeightInPixels / 2f;
        }


        return newOrthoHeight;
    }

    private void ResizeCamera()
    {

        Camera c = GetComponent<Camera>();
        c.orthographicSize = TargetOrthoHeight();
    }
}
