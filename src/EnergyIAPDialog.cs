/*
 * Opens a purchase offer for the energy product set in the inspector. The title and body text come
 * from the product info, and the calling location is passed on to the buy and close buttons and to
 * analytics.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnergyIAPDialog : Dialog<EnergyIAPDialog>
{
	[SerializeField]
	private SKUEnum EnergyProduct;
	[SerializeField] Text IAPTitle;
	[SerializeField] Text IAPText;
	
	[SerializeField] private IAPSlotDirectBuy DirectBuy;
	[SerializeField] private CloseSpecialOfferButton CloseBuy;
	
	public void Show(string location)
	{
		// The same location string tags the buy button, the close button and the analytics event.
		DirectBuy.Location = location;
		CloseBuy.Location = location;
		
		var info = SingletonBase<NewIAPSetup.IAPManager>.Instance.GetIapInfo(EnergyProduct);
		IAPTitle.text = SingletonBase<LocalizationManager>.Instance.GetString(info.LocalizationKey);
		
		// Uses the first content entry with positive Energy. If no entry has positive Energy,
		// IAPText keeps whatever text it already had.
		foreach (var content in info.ContentPackage)
		{
			if (content.Energy > 0)
			{
				IAPText.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("Get_x_energy_with_this_pack", content.Energy.ToString());
				break;
			}
		}
		
		SingletonBase<AnalyticsManager>.Instance.LogEventProduct(location, AnalyticsManager.ProductStateEnum.PurchaseOpened, EnergyProduct.ToString());

		SingletonBase<DialogManager>.Instance.QueueDialog(this);
	}
}
