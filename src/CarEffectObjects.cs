/*
 * The effect objects inside a car prefab (head lights, the star and super star effects and trails,
 * the tyre effects), which the scene hands on to the car's CarBehavior when it spawns the car.
 */
using UnityEngine;

public class CarEffectObjects : MonoBehaviour
{
	public GameObject HeadLights;
	public GameObject starEffect;
	public GameObject superStarEffect;
	public GameObject starTrail;
	public GameObject superStarTrail;
	public GameObject[] tyreEffects;
}
