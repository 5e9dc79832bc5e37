/*
 * The booster container's anchored position being laid out.
 */
using UnityEngine;

public partial class BoosterUIManager
{
	private Vector2 aPos;
}
