/*
 * Sits on each button of the scrolling IAP shop list and keeps the pack's flavor text, which
 * IAPShopMenu shows in its description box when that button is the one in focus.
 */
using UnityEngine;

public class IAPButtonHandler : MonoBehaviour
{
	public string flavorText;
}
