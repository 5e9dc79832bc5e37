/*
 * Full-screen transition overlay that animates a list of elements with per-element delays and
 * shows a localized tip while it covers the screen. Both public entry points build a coroutine
 * through the Get…Routine methods. Those methods stop any earlier animation first, so only one
 * transition runs at a time. TransitionRoutine counts element completion callbacks to know when to
 * finish. Start plays the "in" transition automatically only if InitIsDone was called before it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class TransitionScreen : MonoBehaviour 
{
	/// <summary>
	/// The routine most recently handed out, kept so that a new transition can stop it first.
	/// </summary>
	private IEnumerator _animationRoutine;

	[Serializable]
	private struct TransitionElements
	{
		public AnimatedElement AnimatedElement;
        
		/// <summary>
		/// Seconds each element waits before its in or out animation; the value is passed straight
		/// to AnimatedElement.
		/// </summary>
		public float InDelay;
		public float OutDelay;
	}
	
	[SerializeField] private Text _tipLabel;
	[SerializeField] private string[] _tips;
	
	[SerializeField] private TransitionElements[] _transitionElements;
	
	private bool initDone = false;
	
    /// <summary>
    /// Runs once when the component starts. If InitIsDone has not been called by then, nothing
    /// plays and a caller must start a transition itself.
    /// </summary>
    private void Start()
    {
        if (initDone) {
            TransitionIn();
        }
    }
    
    public void InitIsDone()
    {
        initDone = true;
    }

    public void DoTransitionIn()
    {
        TransitionIn();
    }
    

    public void TransitionIn(Action OnAnimationStart = null, Action OnAnimationStep = null, Action OnAnimationComplete = null)
    {
	    if(gameObject.activeInHierarchy == false)
		    gameObject.SetActive(true);
	    StartCoroutine(GetTransitionInRoutine(OnAnimationStart, OnAnimationStep, OnAnimationComplete));
    }

	public void TransitionOut(Action OnAnimationStart = null, Action OnAnimationStep = null, Action OnAnimationComplete = null)
    {
	    if(gameObject.activeInHierarchy == false)
		    gameObject.SetActive(true);
	    StartCoroutine(GetTransitionOutRoutine(OnAnimationStart, OnAnimationStep, OnAnimationComplete));
    }

	public IEnumerator GetTransitionInRoutine(Action OnAnimationStart = null, Action OnAnimationStep = null, Action OnAnimationComplete = null)
	{
		if(gameObject.activeInHierarchy == false)
			gameObject.SetActive(true);
     
		if(_animationRoutine != null)
			StopCoroutine(_animationRoutine);
		_animationRoutine = TransitionRoutine(transitionDirection: 0, OnAnimationStart:	OnAnimationStart, OnAnimationStep: OnAnimationStep, OnAnimationComplete: OnAnimationComplete);
		return _animationRoutine;
	}

	public IEnumerator GetTransitionOutRoutine(Action OnAnimationStart = null, Action OnAnimationStep = null, Action OnAnimationComplete = null)
	{

    
     
		// On either side of a commercial break, fixed continuation text replaces the tip.
		// Otherwise a random tip key is localized, which needs _tips to be non-empty, because
		// Random.Range(0, 0) returns index 0.
		if(SingletonBase<SceneController>.Instance.NextScene == "CommercialBreak" || SingletonBase<SceneController>.Instance.CurrentScene == "CommercialBreak")
			_tipLabel.text = SingletonBase<LocalizationManager>.Instance.GetString("to_be_continued");
		else
			_tipLabel.text = SingletonBase<LocalizationManager>.Instance.GetString(_tips[UnityEngine.Random.Range(0, _tips.Length)]);
     
		if(gameObject.activeInHierarchy == false)
			gameObject.SetActive(true);
     
		if(_animationRoutine != null)
			StopCoroutine(_animationRoutine);
		_animationRoutine = TransitionRoutine(transitionDirection: 1, OnAnimationStart: OnAnimationStart, OnAnimationStep: OnAnimationStep, OnAnimationComplete: OnAnimationComplete);
		return _animationRoutine;
	}


	/// <summary>
	/// Direction 1 starts every element's in-animation at once, in array order. Direction 0 waits a
	/// quarter second of unscaled time, plays the out-animations in reverse order, and then
	/// deactivates the overlay. Each completion callback bumps a shared counter, and run clears
	/// when all elements have reported; with three elements, for example, the routine finishes
	/// after the third callback.
	/// </summary>
	private IEnumerator TransitionRoutine(float transitionDirection, float delay = 0, Action OnAnimationStart = null, Action OnAnimationStep = null, Action OnAnimationComplete = null)
	{
   
		int finishedElements = 0;
		// With no elements, run starts false, so the wait loop is skipped and the routine ends at
		// once.
		bool run = _transitionElements.Length > 0; 
     
		if(transitionDirection > 0.1f)
		{
			for (int i = 0; i < _transitionElements.Length; i++)
			{
				StartCoroutine(_transitionElements[i].AnimatedElement.GetInAnimation(_transitionElements[i].InDelay, OnAnimationComplete: delegate {
					finishedElements++;
					if(finishedElements >= _transitionElements.Length) run = false;
				}));
			}
		}
		else
		{
			// A realtime wait keeps counting even when Time.timeScale is zero.
			yield return new WaitForSecondsRealtime(0.25f);
         
			for (int i = _transitionElements.Length - 1; i >= 0; i--)
			{
				StartCoroutine(_transitionElements[i].AnimatedElement.GetOutAnimation(_transitionElements[i].OutDelay,OnAnimationComplete: delegate {
					finishedElements++;
					if(finishedElements >= _transitionElements.Length) run = false;
				}));
			}	
		}

		while(run)
			yield return null;

		if(transitionDirection < 0.1f) 
			gameObject.SetActive(false);
	}
	
	
	
	
}
