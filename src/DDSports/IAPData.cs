/*
 * The IAP settings asset that DDDatabase hands out (a release and a debug copy). Nothing reads a
 * value from it yet; the products themselves are the IAPInfo assets on IAPManager.
 */
using UnityEngine;

namespace DDSports
{
	[CreateAssetMenu(fileName = "IAPData", menuName = "GameData/IAPData")]
	public class IAPData : ScriptableObject
	{
	}
}
