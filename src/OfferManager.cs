/*
 * Chooses which offer is active and rotates it on a timer. It saves the active offer id as a
 * string and the rotation time as an int, both under the OfferData Id key in GameManager. Init
 * starts a once-a-second loop that calls CheckOfferState when the interval has passed.
 * CheckOfferState then raises OfferChanged so OfferRotator can redraw.
 */
using System.Collections;
using UnityEngine;

public class OfferManager : SingletonBase<OfferManager>, IDDEventObserver
{
	private bool checkTimeOnlyOnLoad;
	private OfferBase activeOffer;
	private bool holdCheck;

	public IEnumerator Init()
	{
		DDSportsEventManager.AddObserver(this, DDSportsOfferEvents.OfferOpened);
		DDSportsEventManager.AddObserver(this, DDSportsOfferEvents.OfferClosed);
		DDSportsEventManager.AddObserver(this, DDSportsOfferEvents.OfferAccepted);
		StartCoroutine(UpdateOfferStateConstantly());

		yield return null;
	}

	/// <summary>
	/// Resolves the saved id against the list on the first call and caches the result; returns null
	/// when no offer matches.
	/// </summary>
	public OfferBase GetActiveOffer()
	{
		if (activeOffer == null)
		{
			foreach (var offer in DDDatabase.Instance.OfferData.ListOfOffers)
			{
				if (offer.Id == GameManager.Instance.GetString(DDDatabase.Instance.OfferData.Id))
				{
					activeOffer = offer;
				}
			}
		}

		return activeOffer;
	}

	private IEnumerator UpdateOfferStateConstantly()
	{
		while (true)
		{
			yield return new WaitForSeconds(1);
			if (holdCheck)
			{
				continue;
			}

			// Time.time counts from app start, so a time saved in an earlier run can be later than
			// now; a negative delta is treated as expired too.
			var delta = (int)Time.time - GameManager.Instance.GetInt(DDDatabase.Instance.OfferData.Id);
			if (delta > DDDatabase.Instance.OfferData.SecondsBetweenRotations || delta < 0)
			{
				CheckOfferState(DDDatabase.Instance.OfferData);
			}
		}
	}

	private void CheckOfferState(OfferData data)
	{
		var delta = (int)Time.time - GameManager.Instance.GetInt(DDDatabase.Instance.OfferData.Id);
		if (data == null || data.ListOfOffers == null || data.ListOfOffers.Count <= 0)
		{
			return;
		}

		// With an empty saved id the first offer is shown, without saving an id or a time.
		if (GameManager.Instance.GetString(DDDatabase.Instance.OfferData.Id) == string.Empty)
		{
			activeOffer = data.ListOfOffers[0];
		}
		else if (delta > data.SecondsBetweenRotations || delta < 0)
		{
			//time has passed, we should now update to the most recent state, unless we've just dismissed the offer
			var index = -1;
			for (int i = 0; i < data.ListOfOffers.Count; i++)
			{
				if (data.ListOfOffers[i].Id == GameManager.Instance.GetString(DDDatabase.Instance.OfferData.Id))
				{
					//oldState has been found
					index = i;
					break;
				}
			}

			// An id that is last in the list, or not found at all, leads to index -1, so the first
			// offer comes next; with three offers and the saved id at index 2, index 0 is chosen.
			if (index == data.ListOfOffers.Count - 1)
			{
				index = -1;
			}

			activeOffer = data.ListOfOffers[index+1];

			GameManager.Instance.SetString(DDDatabase.Instance.OfferData.Id, data.ListOfOffers[index + 1].Id);
			// Records the rotation time, which restarts the interval.
			GameManager.Instance.SetInt(DDDatabase.Instance.OfferData.Id, (int)Time.time);


		}
		else
		{
			// The interval has not passed, so the saved offer stays active.
			foreach (var offer in data.ListOfOffers)
			{
				if (offer.Id == GameManager.Instance.GetString(DDDatabase.Instance.OfferData.Id))
				{
					activeOffer = offer;
				}
			}
		}

		DDSportsEventManager.AddSportsEvent(DDSportsOfferEvents.OfferChanged);
	}

	public void EventHappened(DDEvent se)
	{
		if (se.EventName == DDSportsOfferEvents.OfferOpened.ToString())
		{
			holdCheck = true;
		}
		else if (se.EventName == DDSportsOfferEvents.OfferClosed.ToString())
		{
			holdCheck = false;
		}
		else if (se.EventName == DDSportsOfferEvents.OfferAccepted.ToString())
		{
			// A saved time of 0 makes the next check expire as soon as Time.time exceeds
			// SecondsBetweenRotations, so accepting an offer moves on to the next one.
			GameManager.Instance.SetInt(DDDatabase.Instance.OfferData.Id, 0);
		}
		else if (se.EventName == DDSportsOfferEvents.OfferDeclined.ToString())
		{
			
		}
	}

	public string ObserverId()
	{
		return "OfferManager";
	}
}
