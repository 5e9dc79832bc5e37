/*
 * The row of sport cards on the main menu. The cards are this object's children in display order
 * (SetCardAsFirst moves one to the front); they sit side by side around the selected card, which
 * SetStart makes the first one. Minimize shrinks the whole carousel, for instance while the
 * bobblehead talks, and Maximize brings it back to full size. touchEnabled says whether the
 * player may swipe through the cards.
 */
using UnityEngine;

public class CardCarousel : MonoBehaviour
{
	public bool touchEnabled = true;

	[SerializeField]
	private float _cardSpacing = 400f;

	[SerializeField]
	private float _minimizedScale = 0.8f;

	/// <summary>
	/// Share of the way to the new scale covered per second.
	/// </summary>
	[SerializeField]
	private float _scaleSpeed = 4f;

	/// <summary>
	/// Cards passed per second while sliding to the selected one.
	/// </summary>
	[SerializeField]
	private float _scrollSpeed = 6f;

	private Vector3 _fullScale = Vector3.one;
	private bool _fullScaleKnown;
	private float _scale = 1f;
	private float _targetScale = 1f;
	private int _selected;
	private float _position;

	public void SetCardAsFirst(Utils.SportsType sport)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			CardCarouselItem card = transform.GetChild(i).GetComponent<CardCarouselItem>();
			if (card != null && card.SType == sport)
			{
				card.transform.SetAsFirstSibling();
				break;
			}
		}
		PlaceCards();
	}

	/// <summary>
	/// Selects the first card at once, without sliding.
	/// </summary>
	public void SetStart()
	{
		_selected = 0;
		_position = 0f;
		PlaceCards();
	}

	/// <summary>
	/// Points the first-time-flow highlight at the selected card.
	/// </summary>
	public void HighlightSelected()
	{
		if (_selected < transform.childCount)
		{
			SingletonBase<FirstTimeFlowHighlighter>.Instance.Highlight(transform.GetChild(_selected).gameObject);
		}
	}

	public void Minimize()
	{
		RememberFullScale();
		_targetScale = _minimizedScale;
	}

	public void Maximize()
	{
		RememberFullScale();
		_targetScale = 1f;
	}

	private void Update()
	{
		if (_scale != _targetScale)
		{
			_scale = StepTowards(_scale, _targetScale, _scaleSpeed * Time.unscaledDeltaTime);
			transform.localScale = _fullScale * _scale;
		}

		if (_position != _selected)
		{
			_position = StepTowards(_position, _selected, _scrollSpeed * Time.unscaledDeltaTime);
			PlaceCards();
		}
	}

	private void RememberFullScale()
	{
		if (!_fullScaleKnown)
		{
			_fullScale = transform.localScale;
			_fullScaleKnown = true;
		}
	}

	private void PlaceCards()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform card = transform.GetChild(i);
			Vector3 position = card.localPosition;
			position.x = (i - _position) * _cardSpacing;
			card.localPosition = position;
		}
	}

	/// <summary>
	/// value moved towards target by at most maxStep, landing exactly on it.
	/// </summary>
	private static float StepTowards(float value, float target, float maxStep)
	{
		float delta = target - value;
		return Mathf.Abs(delta) <= maxStep ? target : value + Mathf.Sign(delta) * maxStep;
	}
}
