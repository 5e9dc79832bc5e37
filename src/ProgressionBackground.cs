/*
 * The backdrop behind the sports tree. InitProgressionBackground ties it to the tree's ScrollRect;
 * from then on the backdrop follows the scrolled content at _parallax of its movement (0 stays
 * put, 1 moves with the tree), measured from where the content was when it was tied.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressionBackground : MonoBehaviour
{
	[SerializeField] private float _parallax = 0.5f;

	private ScrollRect _scrollRect;
	private Vector3 _contentStart;
	private Vector3 _backgroundStart;

	public void InitProgressionBackground(ScrollRect scrollRect)
	{
		_scrollRect = scrollRect;
		_backgroundStart = transform.localPosition;
		if (_scrollRect != null && _scrollRect.content != null)
		{
			_contentStart = _scrollRect.content.localPosition;
		}
	}

	private void LateUpdate()
	{
		if (_scrollRect == null || _scrollRect.content == null)
		{
			return;
		}
		Vector3 moved = _scrollRect.content.localPosition - _contentStart;
		transform.localPosition = _backgroundStart + moved * _parallax;
	}
}
