/*
 * The store products the game knows by name. A value's name is the product id sent to the store
 * (IAPManager registers info.SkuEnum.ToString()), except sku_custom, which marks an IAPInfo whose
 * product id is its free-form SKU string instead.
 */
public enum SKUEnum
{
	sku_custom,
	sku_refresh_tickets,
	sku_character_fox,
	sku_starter_pack_2,
	sku_starter_pack3,
	sku_energy_pack
}
