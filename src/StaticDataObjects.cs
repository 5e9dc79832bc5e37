/*
 * The game's fixed tables, read once at start (GameManager.LoadData): every car prefab (Resources
 * "Cars/", by its CarBehavior) and every arena prefab (Resources "Levels/", by its Arena), each
 * sorted by id so that Cars[id - 1] is the car with that id, and the coin prices of the cars that
 * can be bought (the store's table, keyed by car id).
 */
using System.Collections.Generic;
using UnityEngine;

public static class StaticDataObjects
{
	public static CarBehavior[] Cars = new CarBehavior[0];
	public static Arena[] Levels = new Arena[0];

	public static Dictionary<int, int> CHARACTERPRIZES
	{
		get { return DriveAheadStoreAssets.CHARACTERPRIZES; }
	}

	public static void LoadCarData()
	{
		List<CarBehavior> cars = new List<CarBehavior>();
		foreach (GameObject prefab in Resources.LoadAll<GameObject>("Cars"))
		{
			CarBehavior car = prefab.GetComponent<CarBehavior>();
			if (car != null)
			{
				cars.Add(car);
			}
		}
		cars.Sort((a, b) => a.id.CompareTo(b.id));
		Cars = cars.ToArray();
	}

	public static void LoadLevelData()
	{
		List<Arena> levels = new List<Arena>();
		foreach (GameObject prefab in Resources.LoadAll<GameObject>("Levels"))
		{
			Arena level = prefab.GetComponent<Arena>();
			if (level != null)
			{
				levels.Add(level);
			}
		}
		levels.Sort((a, b) => a.id.CompareTo(b.id));
		Levels = levels.ToArray();
	}
}
