/*
 * Where each car of the secret soccer scene spawns.
 */
using UnityEngine;

public partial class SecretSoccerScene
{
	private partial class carsettings
	{
		public Vector3 spawn;
	}
}
