/*
 * Identifies one pack of the IAP shop, so an IAPSlot can be matched with the
 * IAPShopPackPrefabsScriptable that describes the same pack. No pack is named in code: the ids
 * are the numbers set on the assets and slots in the inspector.
 */
public enum IAPPackID
{
}
