/*
 * A hazard zone that spawns mines ahead of the leading car for a limited time once any car part
 * enters its trigger. OnTriggerEnter2D records each car that enters and starts SpawnMines only on
 * the first entry. Before each mine, SpawnMines asks GetTarget for the car furthest along x and
 * places the mine near that car's body.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     Represents a disaster zone that spawns mines around the target.
/// </summary>
public class Minefield : MonoBehaviour
{
    /// <summary>
    ///     The mine's prefab.
    /// </summary>
    public GameObject Mine;

    /// <summary>
    ///     Script handling the siren animation.
    /// </summary>
    public SimpleFrameAnimation SirenAnimation;

    /// <summary>
    ///     Is the trigger invoked?
    /// </summary>
    private bool triggered;

    /// <summary>
    ///     Mines currently present in the scene.
    /// </summary>
    private List<GameObject> spawnedMines;

    /// <summary>
    ///     Cars in the scene.
    /// </summary>
    private List<CarBehavior> cars;

    /// <summary>
    ///     Stops the corotune after a while so the mines stop spawning.
    /// </summary>
    private float spawnMinesForThisLong = 30.0f;

    /// <summary>
    ///     Initialise lists for storing relative data. 
    /// </summary>
    private void Awake()
    {
        spawnedMines = new List<GameObject>();
        cars = new List<CarBehavior>();
    }

    /// <summary>
    ///     Initialise the minefield.
    /// </summary>
    /// <param name="other">Car that entered the SOD zone.</param>
    private void OnTriggerEnter2D(Collider2D other)
    {
        // Only colliders tagged as car parts count; several parts of one car resolve to the same
        // CarBehavior, and the Contains check keeps one entry per car.
        if (other.tag == "Body" || other.tag == "Helmet" || other.tag == "Tyre" || other.tag == "Part")
        {
            CarBehavior car = other.GetComponentInParent<CarBehavior>();
            if (!cars.Contains(car))
            {
                cars.Add(car);
            }

            if (!triggered)
            {
                // The flag is never cleared, so the spawn coroutine starts once per zone.
                triggered = true;
                StartCoroutine(SpawnMines());
            }
        }
    }

    /// <summary>
    /// Destroys tracked mines that are still alive; entries already destroyed compare equal to null
    /// and are skipped.
    /// </summary>
    private void OnDisable()
    {
        for(int i = 0; i < spawnedMines.Count; i++)
        {
            if(spawnedMines[i] != null)
            {
                Destroy(spawnedMines[i]);
            }
        }
        spawnedMines.Clear();
    }
    /// <summary>
    ///     Get the most appropriate target for the mines.
    /// </summary>
    /// <returns>Car who fell into the minefield, the car which is ahead of each other.</returns>
    private CarBehavior GetTarget()
    {
        if (cars.Count > 0)
        {
            if(cars.Count > 1)
            {
                CarBehavior ret = cars[0];
                for(int i = 1; i < cars.Count; i++)
                {
                    // The car with the largest x wins; on a tie the earlier entry stays.
                    if(ret.Body.transform.position.x < cars[i].Body.transform.position.x)
                    {
                        ret = cars[i];
                    }
                }
                return ret;
            }
            return cars[0];
        }
        return null;
    }

    /// <summary>
    ///     Spawns the mines around the targeted car.
    /// </summary>
    /// <returns>Waits a random interval between mines.</returns>
    private IEnumerator SpawnMines()
    {
        float time = 0;
        // Start the siren animation.
        SirenAnimation.enabled = true;
        // The 30 second budget is used up by this loop and never restored, so a zone spawns mines
        // for at most that long.
        while (spawnMinesForThisLong > 0)
        {
            if (time <= 0)
            {
                GameObject mine = Instantiate(Mine);
                mine.transform.SetParent(transform);
                CarBehavior target = GetTarget();
                if (target != null)
                {
                    // The mine goes 150 units from the body, adjusted by velocity.x: velocity.x 20
                    // gives x + 170, velocity.x -20 gives x - 130, and zero gives x - 150. Height
                    // is an int from 300 to 449 and rotation is 0 to 179 degrees.
                    mine.transform.position = new Vector3(target.Body.transform.position.x + (target.Body.velocity.x > 0 ? 150.0f + (1) * target.Body.velocity.x : -150.0f - (1) * target.Body.velocity.x), Random.Range(300, 450), 0.0f);
                    mine.transform.Rotate(0.0f, 0.0f, Random.Range(0, 180));
                    spawnedMines.Add(mine);
                }
                // The next mine comes after a random 0.5 to 1.5 seconds.
                time = Random.Range(0.5f, 1.5f);
            }
            time -= Time.deltaTime;
            spawnMinesForThisLong -= Time.deltaTime;
            yield return null;
        }
    }
}
