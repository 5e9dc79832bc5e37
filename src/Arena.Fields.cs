/*
 * Where cars and the light spawn in this arena, gathered from its children.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class Arena
{
	private List<Vector3> _spawnPositions = new List<Vector3>();
	private Vector3 _lightSpawnPosition;
}
