/*
 * A card of the main menu carousel: the sport and the event it opens. Its button passes the card
 * to MainMenu2.OnClickCard.
 */
using UnityEngine;

public class CardCarouselItem : MonoBehaviour
{
	[SerializeField]
	private Utils.SportsType sType;

	[SerializeField]
	private Utils.SpecialEventType eType;

	public Utils.SportsType SType
	{
		get { return sType; }
	}

	public Utils.SpecialEventType EType
	{
		get { return eType; }
	}
}
