/*
 * Singleton that hands out the Camera on its own object.
 */
using UnityEngine;

using Utils;

public class UICamera : SingletonBase<UICamera>
{
    #region Methods

    public Camera GetUICamera()
    {
        return GetComponent<Camera>();
    }

    #endregion
}
