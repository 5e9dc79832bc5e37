/*
 * One row of the tournament points dialog: a label on the left and its points on the right.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrizePointItem : MonoBehaviour
{
	[SerializeField] private Text _label;
	[SerializeField] private Text _points;

	public void SetTexts(string label, string points)
	{
		_label.text = label;
		_points.text = points;
	}
}
