/*
 * The shop area of the match-end screen: the shop offers and the prize machine beside them.
 * HideShopAndShowJustPrizeMachine leaves only the prize machine showing.
 */
using UnityEngine;

public class ShopMenuHandler : MonoBehaviour
{
	[SerializeField]
	private GameObject[] _shopElements;

	[SerializeField]
	private GameObject _prizeMachine;

	public void HideShopAndShowJustPrizeMachine()
	{
		if (_shopElements != null)
		{
			foreach (GameObject element in _shopElements)
			{
				if (element != null)
				{
					element.SetActive(false);
				}
			}
		}

		if (_prizeMachine != null)
		{
			_prizeMachine.SetActive(true);
		}
	}
}
