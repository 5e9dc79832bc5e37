/*
 * When its Button is clicked, closes the current dialog and logs a PurchaseCanceled product event.
 * The event carries the serialized SKU and the location string, which other code can replace
 * through Location.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CloseSpecialOfferButton : MonoBehaviour {
	[SerializeField]
	private SKUEnum SKU;

	[SerializeField]
	private string location;

	public CloseSpecialOfferButton()
	{
	}

	public string Location
	{
		get
		{
			return this.location;
		}
		set
		{
			this.location = value;
		}
	}

	protected virtual void Awake()
	{
		base.GetComponent<Button>().onClick.AddListener(() => this.OnCloseDialogButtonOnClick());
	}

	protected virtual void OnCloseDialogButtonOnClick()
	{
		SingletonBase<DialogManager>.Instance.CloseDialog();
		SingletonBase<AnalyticsManager>.Instance.LogEventProduct(this.location, AnalyticsManager.ProductStateEnum.PurchaseCanceled, this.SKU.ToString());
	}
}
