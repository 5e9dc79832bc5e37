/*
 * Compares velocity against world right rather than the parent's facing, and uses MinWidth below
 * speed 20. In debug builds a coroutine picks up MaxWidth edits made at runtime.
 */
using UnityEngine;

public class TrailWidthBehaviour2 : MonoBehaviour
{

    TrailRenderer trail;
    Rigidbody2D parentBody;
    public float MinWidth = 5f;
    public float MaxWidth = 25f;
    float MaxWithPrivate;
    float angle;
    float MaxWidthBy90;
    Vector2 DirectionToCompaire = Vector2.right;
    float velocityMagnitude;
    float width;
    Vector3 normalizedVector = Vector3.zero;
    Vector3 right = Vector3.right;

    void Start()
    {
        // The width grows by MaxWidth/90 per degree, so the fully sideways width is MinWidth +
        // MaxWidth, which is 5 + 25 = 30 with the defaults, not MaxWidth itself.
        MaxWidthBy90 = MaxWidth / 90;
        trail = transform.GetComponent<TrailRenderer>();
        parentBody = transform.parent.GetComponent<Rigidbody2D>();

        if (Debug.isDebugBuild)
        {
            StartCoroutine(CalculateMaxWithContinuously());
        }
    }

    void FixedUpdate()
    {
        velocityMagnitude = parentBody.velocity.magnitude;

        if (velocityMagnitude < 20f)
        {
            trail.startWidth = MinWidth;
            return;
        }

        normalizedVector = parentBody.velocity.normalized;

        // The angle from world right is folded into 0 to 90. Moving left or right gives MinWidth,
        // and moving straight up or down gives the widest trail.
        angle = Vector2.Angle(DirectionToCompaire, normalizedVector);

        if (angle >= 0 && angle <= 90)
        {
            width = MinWidth + angle * MaxWidthBy90;
        }
        else
        {
            width = MinWidth + (180 - angle) * MaxWidthBy90;
        }

        trail.startWidth = width;
    }

    private System.Collections.IEnumerator CalculateMaxWithContinuously()
    {
        while (true)
        {
            // Recomputes the per-degree step only when MaxWidth has changed since the last frame.
            if (MaxWithPrivate != MaxWidth)
            {
                MaxWithPrivate = MaxWidth;
                MaxWidthBy90 = MaxWidth / 90;
            }
            yield return null;
        }
    }
}
