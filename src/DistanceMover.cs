/*
 * Each frame, places this object along a fixed direction at a distance proportional to the
 * target's distance from the target's anchor point. Both distances are measured against values
 * recorded in Start.
 */
using UnityEngine;

public partial class DistanceMover : MonoBehaviour
{
    public GameObject target;
    float _direction;
    float _defaultDistance;
    float _targetDefaultDistance;

    void Start()
    {
        Vector2 localPosition = (Vector2)transform.localPosition;
        _direction = Mathf.Atan2(-anchor.y, -anchor.x);
        _defaultDistance = anchor.magnitude;
        _anchorLocalPosition = localPosition + anchor;
        _targetAnchorLocalPosition = (Vector2)target.transform.localPosition + targetAnchor;
        _targetDefaultDistance = targetAnchor.magnitude;


        _unit = (-anchor).normalized;
    }

    void Update()
    {
        float distance = (new Vector2(target.transform.localPosition.x, target.transform.localPosition.y) - _targetAnchorLocalPosition).magnitude;
        // targetAnchor must be non-zero, since its length divides here. If the target sits at
        // twice its default distance, mult is 2 and this object moves to twice its own default
        // distance along _unit.
        float mult = distance / _targetDefaultDistance;
        float myDis = _defaultDistance * mult;

        Vector2 offset = _unit * myDis;
        transform.localPosition = _anchorLocalPosition + offset;
    }
}
