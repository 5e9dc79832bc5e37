/*
 * One entry of SpecialOfferManager's inspector list: which offer it answers, the store product it
 * sells and the object shown inside the offer dialog (a copy is made each time it is shown).
 */
using System;
using UnityEngine;

[Serializable]
public class SpecialOffer
{
	public SpecialOffers Offer;
	public IAPInfo Info;
	public GameObject OfferObject;
}
