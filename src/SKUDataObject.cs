/*
 * One line of the player's purchase record (PlayerData.PurchasedProducts): a product id and how
 * many times it was bought. IAPManager raises Amount for each repeat purchase of a consumable and
 * reads Amount > 0 as "already owned" for non-consumables. Saved with the player data.
 */
using System;

[Serializable]
public class SKUDataObject
{
	public string SKU;
	public int Amount;

	public SKUDataObject(string sku, int amount)
	{
		SKU = sku;
		Amount = amount;
	}
}
