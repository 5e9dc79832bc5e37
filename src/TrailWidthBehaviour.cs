/*
 * Sets the start width of this object's trail every physics step from the parent body's motion.
 * The width is 12 below speed 70; above that it widens the more sideways the car moves relative to
 * the way it faces.
 */
using UnityEngine;

public class TrailWidthBehaviour : MonoBehaviour
{

    TrailRenderer trail;
    Rigidbody2D parentBody;
    float twentyByNinety = 20f/90f;//0.22222222
    float velocityMagnitude;
    float width;
    Vector2 normalizedVector = Vector2.zero;
    Vector2 right = Vector2.right;

    void Start()
    {
        trail = transform.GetComponent<TrailRenderer>();
        parentBody = transform.parent.GetComponent<Rigidbody2D>();
        
    }

    void FixedUpdate()
    {
        velocityMagnitude = parentBody.velocity.magnitude;

        if(velocityMagnitude < 70f)
        {
            trail.startWidth = 12f;
            return;
        }
        
        normalizedVector = parentBody.velocity.normalized;
        right = transform.parent.right;

        float angle = Vector2.Angle(right, normalizedVector);

        // Angles from 0 to 180 fold into 0 to 90, so the width runs from 12 when moving straight
        // to 32 when moving sideways. For example, 45° gives 12 + 45 × 20/90 = 22.
        if(angle >= 0 && angle <= 90)
        {
            width = 12 + angle * twentyByNinety;
        }
        else
        {
            width = 12 + (180 - angle) * twentyByNinety;
        }

        trail.startWidth = width;


    }

}
