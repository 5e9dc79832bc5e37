/*
 * Handles whatever leaves the field: the match ball goes back through the scene's BallOutOfBounds,
 * other balls are destroyed, and a car, found as the parent of its Helmet, goes to CarOutOfBounds.
 */
using UnityEngine;

/// <summary>
/// OOB
/// </summary>
public class FootballOB : MonoBehaviour
{
    /// <summary>
    /// The game.
    /// </summary>
    public ScoreCounter game;
    private FootballScene sceneScript;

	// Use this for initialization
	void Awake ()
    {

	}

    void Start()
    {
        sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<FootballScene>();
    }
    
	void OnTriggerEnter2D(Collider2D other)
    {
        // Triggers are ignored while no FootballScene was found.
        if(sceneScript == null)
            return;

        //Ball Out Of Bounds
        if (other.CompareTag("Football") || other.CompareTag("UntaggedBall"))
        {
            if (other.gameObject == game.ball)
            {
                sceneScript.BallOutOfBounds();
            }
            else
            {
                GameObject.Destroy(other.gameObject);
            }
        }
        else if(other.gameObject.tag.Equals("Helmet"))
        {
            sceneScript.CarOutOfBounds(other.transform.parent);
        }
    }
}
