/*
 * Keeps a tutorial arrow bobbing beside a target object. InitArrow turns the arrow toward a
 * direction, stores the target and offset, and starts AnimateArrow. Each frame, AnimateArrow moves
 * this object onto the target and slides the arrow along the direction by a looping curve. When
 * the target is destroyed or deactivated, the loop ends and FirstTimeFlowHighlighter is asked to
 * reset this highlight.
 */
using System.Collections;
using UnityEngine;

public class ArrowHighlight : MonoBehaviour
{
    [SerializeField]
    private Transform ArrowTransform;
    [SerializeField]
    private AnimationCurve ArrowAnimation;
    [SerializeField]
    private float AnimationAplifier = 2;

    public Transform Target;

    private float Angle;

    private Vector2 Direction = Vector2.zero;

    private float Offset = 1f;

    public void InitArrow(Vector2 direction, Transform target, float offset = 0)
    {
        Angle = Vector2.SignedAngle(Vector2.right, direction);

        ArrowTransform.Rotate(0, 0, Angle);
        Target = target;

        Direction = direction;
        Offset = offset;

        StartCoroutine(AnimateArrow());
    }

    Vector2 Vector2FromAngle(float a)
    {
        a *= Mathf.Deg2Rad;
        return new Vector2(Mathf.Cos(a), Mathf.Sin(a));
    }

    IEnumerator AnimateArrow()
    {
        float time = 0;
        // This is the fixed part of the arrow's shift: for example, direction (1,0) with offset 2
        // gives (2,0,0).
        Vector3 OffsetPos = Direction * Offset;
        Vector3 ArrowPos;

        while (Target != null && Target.gameObject.activeInHierarchy)
        {
            transform.position = Target.position;
            ArrowTransform.localPosition = Vector3.zero;
            ArrowPos = Direction * ArrowAnimation.Evaluate(time) * AnimationAplifier;
            ArrowPos += OffsetPos;
            ArrowTransform.localPosition = ArrowPos;

            time += Time.deltaTime;
            // Wrapping at 1 replays the curve's first second in a loop, whatever the curve's full
            // length.
            if (time > 1f)
            {
                time = 0;
            }
            yield return null;
        }

        if(Target == null || !(Target.gameObject.activeInHierarchy))
        {
            SingletonBase<FirstTimeFlowHighlighter>.Instance.ResetHighlight(gameObject);
        }
    }
}
