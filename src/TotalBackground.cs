/*
 * Keeps a six-piece sprite background centred horizontally on the main camera. Every frame it
 * resizes each piece so the background reaches past every car in the scene. Start loads the
 * sprites from a Resources folder named by BackgroundName, and Update measures how far the cars
 * spread from the background's position in each direction.
 */
using UnityEngine;
using UnityEngine.UI;

public class TotalBackground : MonoBehaviour
{
    public string BackgroundName;
    public SpriteRenderer topRight;
    public SpriteRenderer topLeft;
    public SpriteRenderer bottomRight;
    public SpriteRenderer bottomLeft;
    public SpriteRenderer left;
    public SpriteRenderer right;

    public BaseScene scene;

    private float maxX;
    private float minX;
    private float maxY;
    private float minY;

    private float width;
    private float height;
    // Use this for initialization
    void Start()
    {
        scene = FindObjectOfType<BaseScene>();
        // Relies on the folder holding at least six sprites, in the order top-left, top-right,
        // left, right, bottom-left, bottom-right.
        var sprites = Resources.LoadAll<Sprite>("Images/FlexibleBackground/" + BackgroundName);
        topLeft.sprite = sprites[0];
        topRight.sprite = sprites[1];
        left.sprite = sprites[2];
        right.sprite = sprites[3];
        bottomLeft.sprite = sprites[4];
        bottomRight.sprite = sprites[5];
    }

    void Update()
    {

        float width1 = Camera.main.rect.width;
        float height = Camera.main.rect.height;
        float j = Camera.main.orthographicSize;
        width1 = j * width1;
        height = j * height;

        Vector3 newPos = gameObject.transform.position;
        newPos.x = Camera.main.transform.position.x;
        gameObject.transform.position = newPos;

        // Bounds start at the background's own position, so every distance below is zero or more,
        // even when there are no cars.
        maxX = newPos.x;
        minX = newPos.x;
        maxY = newPos.y;
        minY = newPos.y;

        for (int i = 0; i < scene.cars.Count; i++)
        {
            if (scene.cars[i] != null)
            {
                if (scene.cars[i].Body.transform.position.x > maxX)
                    maxX = scene.cars[i].Body.transform.position.x;
                if (scene.cars[i].Body.transform.position.x < minX)
                    minX = scene.cars[i].Body.transform.position.x;
                if (scene.cars[i].Body.transform.position.y > maxY)
                    maxY = scene.cars[i].Body.transform.position.y;
                if (scene.cars[i].Body.transform.position.y < minY)
                    minY = scene.cars[i].Body.transform.position.y;
            }
        }

        // Turns the bounds into distances from the centre. For example, cars at x = -300 and x =
        // 200 around a centre at 0 give minX 300 and maxX 200.
        minY = Mathf.Abs(minY - newPos.y);
        minX = Mathf.Abs(minX - newPos.x);
        maxY = Mathf.Abs(maxY - newPos.y);
        maxX = Mathf.Abs(maxX - newPos.x);


        // Each side gets a fixed 750-unit margin beyond the farthest car, so the example's left
        // width is 1050. Left pieces use the left distance and right pieces the right distance;
        // corner heights use the upward and downward distances.
        var size = left.size;
        size.x = minX + 750;
        left.size = size;
        topLeft.size = new Vector2(size.x, maxY + 750);
        bottomLeft.size = new Vector2(size.x, minY + 750);

        size.x = maxX + 750;
        right.size = size;
        topRight.size = new Vector2(size.x, maxY + 750);
        bottomRight.size = new Vector2(size.x, minY + 750);
    }
}
