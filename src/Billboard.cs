/*
 * Each LateUpdate points the object's forward axis opposite the camera's forward, turning it
 * toward the camera; nothing happens until CameraTransform is set.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    private Transform _myTransform;

    private Transform _cameraTransform;
    public Transform CameraTransform
    {
        get { return _cameraTransform; }
        set { _cameraTransform = value; }
    }

	// Use this for initialization
	void Start ()
    {
        _myTransform = transform;	
	}

    private void LateUpdate()
    {
        if(_cameraTransform != null)
            _myTransform.forward = -_cameraTransform.forward;
    }

}
