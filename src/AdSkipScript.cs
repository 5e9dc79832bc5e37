/*
 * Shows the player's ad-skip count in a text label, rewriting it only when the GameManager value
 * differs from the one last shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdSkipScript : MonoBehaviour {

	public Button SkipButton;
	public Text SkipNumber;
	/// <summary>
	/// Starts at -1 so the first Update always differs from any real count and fills the label.
	/// </summary>
	private int adskipcount = -1;

	void Update () 
	{
		if (adskipcount != SingletonBase<GameManager>.Instance.PlayerData.skipWithAd)
			UpdateText ();
	}

	void UpdateText() 
	{
		adskipcount = SingletonBase<GameManager>.Instance.PlayerData.skipWithAd;
		if (SkipNumber != null)
			SkipNumber.text = adskipcount.ToString ();
	}
}
