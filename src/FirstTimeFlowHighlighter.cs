/*
 * Points the player at the next thing to press during the first-time flow: Highlight puts an
 * animated arrow (a copy of the arrow prefab) beside a target, offset along a direction, and
 * ResetHighlight removes every arrow, or one arrow whose target has gone. Arrows are made beside
 * the target, under its parent, and drawn over its siblings.
 */
using System.Collections.Generic;
using UnityEngine;

public class FirstTimeFlowHighlighter : SingletonBase<FirstTimeFlowHighlighter>
{
	[SerializeField] private ArrowHighlight _arrowPrefab;

	private readonly List<ArrowHighlight> _arrows = new List<ArrowHighlight>();

	/// <summary>
	/// Without a direction the arrow sits to the left of the target, at no extra offset.
	/// </summary>
	public void Highlight(GameObject target)
	{
		Highlight(target, Vector2.left, 0f);
	}

	public void Highlight(GameObject target, Vector2 direction, float offset)
	{
		if (target == null)
		{
			return;
		}

		if (_arrowPrefab == null)
		{
			Debug.LogWarning("FirstTimeFlowHighlighter: no arrow prefab to highlight " + target.name);
			return;
		}

		Transform parent = target.transform.parent != null ? target.transform.parent : target.transform;
		ArrowHighlight arrow = Instantiate(_arrowPrefab, parent);
		arrow.gameObject.SetActive(true);
		arrow.transform.SetAsLastSibling();
		arrow.InitArrow(direction, target.transform, offset);
		_arrows.Add(arrow);
	}

	public void ResetHighlight()
	{
		foreach (ArrowHighlight arrow in _arrows)
		{
			if (arrow != null)
			{
				Destroy(arrow.gameObject);
			}
		}
		_arrows.Clear();
	}

	/// <summary>
	/// Removes the one arrow on the given object; an arrow calls this when its target is gone.
	/// </summary>
	public void ResetHighlight(GameObject arrowObject)
	{
		for (int i = _arrows.Count - 1; i >= 0; i--)
		{
			if (_arrows[i] == null)
			{
				_arrows.RemoveAt(i);
			}
			else if (_arrows[i].gameObject == arrowObject)
			{
				_arrows.RemoveAt(i);
				Destroy(arrowObject);
			}
		}
	}
}
