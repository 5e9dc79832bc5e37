/*
 * Displays the active offer inside OfferContainer and swaps it whenever OfferManager raises
 * OfferChanged. Start shows the current offer. On a change, OfferChanged shrinks and destroys the
 * old instance before SetOffer instantiates the new one, so two offers never show at once.
 */
using System.Collections;
using UnityEngine;

public class OfferRotator : MonoBehaviour, IDDEventObserver
{
	[SerializeField]
	private Transform OfferContainer;

	private GameObject activeOffer;

	private Coroutine offerChangeRoutine;

	private void Start()
	{
		StartCoroutine(SetOffer(SingletonBase<OfferManager>.Instance.GetActiveOffer()));
	}

	private void OnEnable()
	{
		DDSportsEventManager.AddObserver(this, DDSportsOfferEvents.OfferChanged);
	}

	private void OnDisable()
	{
		DDSportsEventManager.RemoveObserver(this, DDSportsOfferEvents.OfferChanged);
	}

	private IEnumerator OfferChanged()
	{
		if (activeOffer != null)
		{
			yield return DestroyOldOffer();
		}

		yield return StartCoroutine(SetOffer(SingletonBase<OfferManager>.Instance.GetActiveOffer()));
	}

	public void EventHappened(DDEvent se)
	{
		if (se.EventName == DDSportsOfferEvents.OfferChanged.ToString())
		{
			if (offerChangeRoutine != null)
			{
				StopCoroutine(offerChangeRoutine);
			}
			offerChangeRoutine = StartCoroutine(OfferChanged());
		}
	}

	public string ObserverId()
	{
		return "OfferRotator";
	}

	/// <summary>
	/// Does nothing when there is no offer or no prefab. Zero offsets after the anchors are set
	/// make the instance fill exactly the rectangle given by CanvasAnchors.
	/// </summary>
	IEnumerator SetOffer(OfferBase offer)
	{
		if (offer != null && offer.OfferPrefab != null)
		{
			activeOffer = Instantiate(offer.OfferPrefab);
			activeOffer.transform.SetParent(OfferContainer);
			activeOffer.transform.localScale = Vector3.one;


			var newRT = activeOffer.GetComponent<RectTransform>();
			newRT.anchorMin = new Vector2(offer.CanvasAnchors.xMin, offer.CanvasAnchors.yMin);
			newRT.anchorMax = new Vector2(offer.CanvasAnchors.xMax, offer.CanvasAnchors.yMax);
			newRT.sizeDelta = Vector2.zero;
			newRT.offsetMax = Vector2.zero;
			newRT.offsetMin = Vector2.zero;

			yield return null;
		}
	}

	IEnumerator DestroyOldOffer()
	{
		yield return null;

		// Scale drops by Time.deltaTime each frame starting from 1, so the shrink takes about one
		// second before the object is destroyed.
		float scale = 1;

		while (scale > 0)
		{
			scale -= Time.deltaTime;
			activeOffer.transform.localScale = new Vector3(scale, scale, 1);

			yield return null;
		}

		Destroy(activeOffer);
	}
}
