/*
 * Asset types that describe the rotating offers. OfferBase is one offer: its prefab and the anchor
 * rectangle it fills. OfferData holds the ordered list that OfferManager cycles through and the
 * seconds between rotations.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "OfferBase", menuName = "Offers/OfferBase")]
public class OfferBase : ScriptableObject
{
	[SerializeField]
	private string _id;
	[SerializeField]
	private GameObject _offerPrefab;
	[SerializeField]
	private RectTransformAnchors _canvasAnchors;

	public string Id { get { return _id; } }
	public GameObject OfferPrefab { get { return _offerPrefab; } }
	public RectTransformAnchors CanvasAnchors { get { return _canvasAnchors; } }
}

[CreateAssetMenuAttribute(fileName = "OfferData", menuName = "Data/OfferData")]
public class OfferData : ScriptableObject
{
	[SerializeField]
	private string _id;
	/// <summary>
	/// Compared against the whole seconds of Time.time elapsed since the last rotation.
	/// </summary>
	[SerializeField]
	private float _secondsBetweenRotations;
	[SerializeField]
	[Tooltip("If not checked, offer will rotate immediately after time runs out")]
	private bool _checkTimeOnlyOnLoad;
	/// <summary>
	/// Order matters: rotation moves to the next entry and wraps back to the first.
	/// </summary>
	[SerializeField]
	private List<OfferBase> _listOfOffers;

	public string Id { get { return _id; } }
	public float SecondsBetweenRotations { get { return _secondsBetweenRotations; } }
	public bool CheckTimeOnlyOnLoad { get { return _checkTimeOnlyOnLoad; } }
	public List<OfferBase> ListOfOffers { get { return _listOfOffers; } }
	
}
