/*
 * Mirrors this camera's image left to right by scaling its projection by flipVector each frame,
 * and inverts culling while it renders because mirroring reverses triangle winding.
 */
using UnityEngine;

public partial class CameraFlipper : MonoBehaviour
{
    private Camera camera;
    // Use this for initialization
    void Awake()
    {
        flipVector = new Vector3(-1, 1, 1);
        camera = GetComponent<Camera>();
    }

    void OnPreCull()
    {
        // Resetting the matrices first stops the flip from compounding from frame to frame.
        camera.ResetWorldToCameraMatrix();
        camera.ResetProjectionMatrix();
        camera.projectionMatrix = camera.projectionMatrix * Matrix4x4.Scale(flipVector);
    }

    void OnPreRender()
    {
        GL.invertCulling = true;
    }
    void OnPostRender()
    {
        GL.invertCulling = false;
    }
}
