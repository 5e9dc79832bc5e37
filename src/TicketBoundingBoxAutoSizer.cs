/*
 * Every frame, moves six points of the PolygonCollider2D to fractions of the CanvasScaler
 * reference height, so the collider needs at least ten points.
 */
using UnityEngine;
using UnityEngine.UI;

public class TicketBoundingBoxAutoSizer : MonoBehaviour
{
    [SerializeField]
    CanvasScaler scaler;
    [SerializeField]
    int[] tuning;

    void Update()
    {
        float y = scaler.referenceResolution.y;
        Vector2[] colli = this.GetComponent<PolygonCollider2D>().points;
        // Example: a reference height of 1920 puts points 0 and 1 at 768, points 4 and 5 at 960,
        // and points 8 and 9 at -480.
        colli[0].y = y * 0.4f;
        colli[1].y = y * 0.4f;
        colli[5].y = y * 0.5f;
        colli[4].y = y * 0.5f;
        colli[8].y = y * -0.25f;
        colli[9].y = y * -0.25f;
        this.GetComponent<PolygonCollider2D>().points = colli;
    }
}
