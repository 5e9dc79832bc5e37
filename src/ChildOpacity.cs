/*
 * Collects the SpriteRenderers of the direct children once at Start and sets their alpha together,
 * remembering the last value for GetOpacity.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChildOpacity : MonoBehaviour
{
    #region Fields

    List<SpriteRenderer> _childRenderers = new List<SpriteRenderer>();
    float _opacity = 1f;

    #endregion

    #region Methods

    void Start()
    {
        // Only direct children present at Start are collected; deeper descendants and children
        // added later are not.
        foreach (Transform child in transform)
        {
            SpriteRenderer sr = child.GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                _childRenderers.Add(sr);
            }
        }
        _opacity = 1f;
    }

    /// <summary>
    /// If called before Start, no renderers are affected, and Start then resets the stored value to
    /// 1.
    /// </summary>
    public void SetOpacity(float newOpacity)
    {
        for (int i = 0; i < _childRenderers.Count; i++)
        {
            SpriteRenderer sr = _childRenderers[i];
            // Color is a struct, so it is copied, changed and written back.
            Color col = sr.color;
            col.a = newOpacity;
            _childRenderers[i].color = col;
        }
        _opacity = newOpacity;
    }

    public float GetOpacity()
    {
        return _opacity;
    }
    #endregion
}
