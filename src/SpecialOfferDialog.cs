/*
 * Presents a special offer: the caller passes in the offer's visual object, the price text and
 * yes/no callbacks. Show places the object into the offer area, wires the buttons and queues the
 * dialog. A button press or the back button calls the matching callback and closes the dialog, and
 * DestroyDialog unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialOfferDialog : Dialog<SpecialOfferDialog>
{
	[SerializeField]
	GameObject SpecialOfferArea;
	[SerializeField]
	Text PriceText;
	
	SKUEnum _sku;
	
	public delegate void OnClickYes();
	public delegate void OnClickNo();
	OnClickYes DoOnClickYes = null;
	OnClickNo DoOnClickNo = null;
	bool inputGivenAlready = false;
	
	//Show, open the popup
	public void Show(GameObject specialOfferObject, SKUEnum sku, OnClickYes onYes, OnClickNo onNo, string price)
	{
		// false resets the local placement relative to the new parent instead of keeping the world
		// position.
		specialOfferObject.transform.SetParent(SpecialOfferArea.transform, false);
		// After reparenting, root is the top of this dialog's hierarchy, so this moves that whole
		// hierarchy to the world origin.
		specialOfferObject.transform.root.position = new Vector3(0f,0f,0f);
		// Zero offsets put the edges on the anchors, which fills SpecialOfferArea when the anchors
		// stretch. The object must have a RectTransform.
		specialOfferObject.GetComponent<RectTransform>().offsetMax = new Vector2(0,0f);
		specialOfferObject.GetComponent<RectTransform>().offsetMin = new Vector2(0,0f);

		SubscribeToButtons(true);
		DoOnClickYes = onYes;
		DoOnClickNo = onNo;
		_sku = sku;
		PriceText.text = price;
		
		SingletonBase<DialogManager>.Instance.QueueDialog(this);
	}
	
	//Subscribe to the buttons
	private void SubscribeToButtons(bool subscribe)
	{
		// Removing before adding keeps one subscription per button. Passing false only removes.
		BooleanDialogButton[] buttons = GetComponentsInChildren<BooleanDialogButton>();
		foreach(BooleanDialogButton button in buttons)
		{
			button.OnBooleanDialogButtonOnClick -= OnBooleanButtonOnClick;

			if (subscribe)
				button.OnBooleanDialogButtonOnClick += OnBooleanButtonOnClick;
		}
	}

	//OK or Cancel buttons, close the dialog
	protected void OnBooleanButtonOnClick(bool buttonValue)
	{	
		if (inputGivenAlready)
			return;
		inputGivenAlready = true;
		if (buttonValue)
		{
			if (DoOnClickYes != null)
				DoOnClickYes();
		}
		// Cancel was pressed
		else
		{
			if (DoOnClickNo != null)
				DoOnClickNo();
		}
		
		SingletonBase<DialogManager>.Instance.CloseDialog();
	}

	//destroy the popup
	protected override void DestroyDialog()
	{
		SubscribeToButtons(false);
		base.DestroyDialog();
	}

	//android back button
	public override void CloseDialogWithBackButton()
	{
		// The back button is treated as declining the offer.
		OnBooleanButtonOnClick(false);
	}
}
