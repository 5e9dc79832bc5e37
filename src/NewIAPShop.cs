/*
 * The expandable IAP shop screen. Its IAPSlots report themselves here as ActiveSlot once they have
 * opened and clear it once they have closed, so at most the last opened slot is kept. The back
 * button asks CloseActiveSlot first: an open slot is closed and the back press ends there.
 */
using UnityEngine;

public class NewIAPShop : MonoBehaviour
{
	private IAPSlot _activeSlot;

	public IAPSlot ActiveSlot
	{
		get { return _activeSlot; }
		set { _activeSlot = value; }
	}

	/// <summary>
	/// Closes the open slot, if there is one, and reports whether it did. The slot clears
	/// ActiveSlot itself when its close animation ends.
	/// </summary>
	public bool CloseActiveSlot()
	{
		if (_activeSlot == null || !_activeSlot.IsSlotActive)
		{
			return false;
		}

		_activeSlot.CloseIAPSlot();
		return true;
	}
}
