// Stand-in for UnityEngine.LayerMask (Unity engine), not the real thing: layer numbers by name, and a mask that converts to and from int.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		// Unity's built-in layers, then the game's own layers (from the names the game asks for,
		// as the project's layer settings are not here) from 8 on.
		static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
		{
			{ "Default", 0 },
			{ "TransparentFX", 1 },
			{ "Ignore Raycast", 2 },
			{ "Water", 4 },
			{ "UI", 5 },
			{ "Level", 8 },
			{ "Cars", 9 },
			{ "Helmets", 10 },
			{ "Football", 11 },
			{ "NoFootball", 12 },
			{ "GolfBall", 13 },
			{ "FloatingVehicle", 14 },
			{ "Asteroids", 15 },
			{ "Ufo", 16 },
			{ "Tournament", 17 },
		};

		int m_Mask;

		public static implicit operator int(LayerMask mask) => mask.m_Mask;

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}

		// The layer's number, or -1 for a name that is no layer, as in Unity.
		public static int NameToLayer(string layerName)
		{
			if (layerName != null && s_Layers.TryGetValue(layerName, out int layer))
				return layer;
			return -1;
		}
	}
}
