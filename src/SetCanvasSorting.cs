/*
 * Forces this object's Canvas to use its own sorting layer and order at Start.
 */
using UnityEngine;

public class SetCanvasSorting : MonoBehaviour
{
	[SerializeField]
	private int _sortingOrder;

	[SerializeField]
	private string _sortingLayer = "UI";

	private void Start()
	{
		Canvas canvas = GetComponent<Canvas>();
		canvas.overrideSorting = true;
		canvas.sortingLayerName = _sortingLayer;
		canvas.sortingOrder = _sortingOrder;
	}
}
