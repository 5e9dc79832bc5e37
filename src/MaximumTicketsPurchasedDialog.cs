/*
 * Queues a notice about the ticket purchase limit and opens it by animating its elements, with the
 * close button disabled until every element animation has reported completion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MaximumTicketsPurchasedDialog : Dialog<MaximumTicketsPurchasedDialog>
{
	[SerializeField] protected Button _closeButton;

	public void Show(int TicketAmount)
	{
		SingletonBase<DialogManager>.Instance.QueueDialog(this);
	}

	protected override IEnumerator ShowRoutine()
	{
		// Kept non-interactable until the last element callback below enables it.
		_closeButton.interactable = false;

		AnimatedElement[] animatedElements = GetComponentsInChildren<AnimatedElement>(true);
		foreach (AnimatedElement animatedElement in animatedElements)
			animatedElement.gameObject.SetActive(false);

		if (!gameObject.activeInHierarchy)
			gameObject.SetActive(true);

		if (_inAnimation != null)
			yield return StartCoroutine(_inAnimation.AnimationRoutine(GetComponentInChildren<DialogElement>().transform));

		int completedAnimations = 0;
		// Started in parallel, not awaited, with staggered delays of i * 0.08, so element 3 starts
		// at 0.24 s. Each completion callback adds to the shared counter.
		for (int i = 0; i < animatedElements.Length; i += 1)
			StartCoroutine(animatedElements[i].GetInAnimation(i * 0.08f, null, null, () =>
			{
				completedAnimations += 1;
				if (completedAnimations >= animatedElements.Length)
					_closeButton.interactable = true;
			}));

		yield return null;
	}
}
