/*
 * One store product as an editor asset: its number, its SKU (the enum value, or the free-form
 * SKU string when the enum is sku_custom), the store ids for the App Store and Google Play,
 * whether it can be bought only once, what it grants (its IAPContent assets), the localization
 * key of its title, how many minutes a timed offer lasts once seen (0 = not timed) and the cars
 * the player must own before it is offered. The properties hand out the stored values.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "IAPInfo", menuName = "SportsObjects/IAPInfo")]
public class IAPInfo : ScriptableObject
{
	[SerializeField] private int _id;
	[SerializeField] private SKUEnum _skuEnum = SKUEnum.sku_custom;
	[SerializeField] private string _sku = string.Empty;
	[SerializeField] private string _iOSStoreId = string.Empty;
	[SerializeField] private string _androidStoreId = string.Empty;
	[SerializeField] private bool _nonConsumable;
	[SerializeField] private List<IAPContent> _contentPackage = new List<IAPContent>();
	[SerializeField] private string _localizationKey = string.Empty;
	[SerializeField] private int _minutesTheOfferLasts;
	[SerializeField] private CarID[] _requiredCharacters;

	public int Id
	{
		get { return _id; }
	}

	public SKUEnum SkuEnum
	{
		get { return _skuEnum; }
	}

	public string SKU
	{
		get { return _sku; }
	}

	public string iOSStoreId
	{
		get { return _iOSStoreId; }
	}

	public string AndroidStoreId
	{
		get { return _androidStoreId; }
	}

	public bool NonConsumable
	{
		get { return _nonConsumable; }
	}

	public List<IAPContent> ContentPackage
	{
		get { return _contentPackage; }
	}

	public string LocalizationKey
	{
		get { return _localizationKey; }
	}

	public int MinutesTheOfferLasts
	{
		get { return _minutesTheOfferLasts; }
	}

	public CarID[] RequiredCharacters
	{
		get { return _requiredCharacters; }
	}
}
