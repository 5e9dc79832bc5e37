/*
 * The input names SportsInputManager polls, as an editor asset: each player's horizontal axis and
 * jump button in the cross-platform input. The axis names default to the ones GameUI registers;
 * the jump buttons are named on the asset.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "InputSettings", menuName = "Data/Input Settings")]
public class InputSettings : ScriptableObject
{
	[SerializeField] private string _p1HorizontalAxisName = "HorizontalP1";
	[SerializeField] private string _p1JumpButtonName = string.Empty;
	[SerializeField] private string _p2HorizontalAxisName = "HorizontalP2";
	[SerializeField] private string _p2JumpButtonName = string.Empty;

	public string P1HorizontalAxisName
	{
		get { return _p1HorizontalAxisName; }
	}

	public string P1JumpButtonName
	{
		get { return _p1JumpButtonName; }
	}

	public string P2HorizontalAxisName
	{
		get { return _p2HorizontalAxisName; }
	}

	public string P2JumpButtonName
	{
		get { return _p2JumpButtonName; }
	}
}
