/*
 * Delays scene changes until menu animations settle. Each animation start pushes onto a stack and
 * each completion pops, so the stack size is the number of animations still running. A transition
 * button click starts a coroutine that raises OnLoadingScene and checks the stack every frame. The
 * scene named by the button is loaded through SceneController once the stack is empty or the time
 * limit has passed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneLoadHelper : MonoBehaviour {

	public delegate void DoOnSceneLoadHelperEvent();
	public static event DoOnSceneLoadHelperEvent OnLoadingScene = delegate() {};

	[SerializeField] private float _maxWaitTime = 5.0f;
	private bool _isLoadingScene = false;
	/// <summary>
	/// Only the count matters; the pushed values are never read.
	/// </summary>
	private Stack<bool> _waitingFlags = new Stack<bool>();
	
	//  Subscriptions

	void OnEnable() {
		SubscribeToAnimatedMenuElementsEvents(true);
		SubscribeToTransitionMenuButtonEvents(true);
	}

	void OnDisable() {
		SubscribeToAnimatedMenuElementsEvents(false);
		SubscribeToTransitionMenuButtonEvents(false);
	}

	void Wait() { _waitingFlags.Push(true); }

	void MarkReady() { _waitingFlags.Pop(); }
	
	void SubscribeToAnimatedMenuElementsEvents(bool subscribe) {

		// Removing before adding means repeated enables never register a handler twice.
		AnimatedMenuElement.OnAnimatedMenuElementAnimatingStart -= OnAnimatedMenuElementAnimatingStart;
		AnimatedMenuElement.OnAnimatedMenuElementAnimatingComplete -= OnAnimatedMenuElementAnimatingComplete;

		if (subscribe) {
			AnimatedMenuElement.OnAnimatedMenuElementAnimatingStart += OnAnimatedMenuElementAnimatingStart;
			AnimatedMenuElement.OnAnimatedMenuElementAnimatingComplete += OnAnimatedMenuElementAnimatingComplete;
		}

	}

	void SubscribeToTransitionMenuButtonEvents(bool subscribe) {
		
		TransitionMenuButton.OnTransitionMenuButtonOnClick -= OnTransitionMenuButtonOnClick;
		
		if (subscribe)
			TransitionMenuButton.OnTransitionMenuButtonOnClick += OnTransitionMenuButtonOnClick;
	}
	
	//  Event Handlers
	
	void OnAnimatedMenuElementAnimatingStart(AnimatedMenuElement animatedMenuElement) {
		Wait();
	}

	void OnAnimatedMenuElementAnimatingComplete(AnimatedMenuElement animatedMenuElement) {
		MarkReady();
	}

	void OnTransitionMenuButtonOnClick(string menuName) {
		// Clicks while a load is pending are ignored, so only one coroutine waits at a time.
		if (!_isLoadingScene) 
			StartCoroutine(WaitForSceneLoad(menuName));
	}
	
	//  Implementation

	IEnumerator WaitForSceneLoad(string sceneToLoad) {
		_isLoadingScene = true;
		// Listeners run before the first count check, so any animation start they raise during
		// this call is waited for.
		OnLoadingScene();

		float time = 0;
		while (_waitingFlags.Count > 0) {
			time += Time.unscaledDeltaTime;
			// Caps the wait: with the default 5 seconds, a stack that never empties still loads
			// after about 5 seconds of frame time.
			if (time >= _maxWaitTime)
				break;
			yield return null;
		}
		
		_isLoadingScene = false;
		SingletonBase<SceneController>.Instance.LoadScene(sceneToLoad, false, false); 
	}
}
