/*
 * One tutorial placed in a scene. It announces itself to TutorialManager through static events:
 * available while enabled, unavailable when disabled, destroyed when it goes. TutorialManager
 * shows it when its triggering event (an event name, often the name of the tutorial before it) is
 * raised. Showing turns on its content and waits for the content's button; a press hides the
 * content and reports the tutorial completed. DestroyTutorial removes a tutorial that is already
 * done.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
	public static event Action<Tutorial> OnTutorialAvailable;
	public static event Action<Tutorial> OnTutorialUnavailable;
	public static event Action<Tutorial> OnTutorialCompleted;
	public static event Action<Tutorial> OnTutorialDestroyed;

	[SerializeField] private string _tutorialName = string.Empty;
	[SerializeField] private string _triggeringEvent = string.Empty;
	/// <summary>
	/// The step and group numbers under which analytics reports the completed tutorial.
	/// </summary>
	[SerializeField] private int _tutorialStep;
	[SerializeField] private int _tutorialGroup;

	/// <summary>
	/// What the tutorial shows; hidden until ShowTutorial.
	/// </summary>
	[SerializeField] private GameObject _content;
	/// <summary>
	/// The press that finishes the tutorial.
	/// </summary>
	[SerializeField] private Button _completeButton;

	private bool _showing;

	public string TutorialName
	{
		get { return _tutorialName; }
	}

	public string TriggeringEvent
	{
		get { return _triggeringEvent; }
	}

	public int TutorialStep
	{
		get { return _tutorialStep; }
	}

	public int TutorialGroup
	{
		get { return _tutorialGroup; }
	}

	private void Awake()
	{
		if (_content != null)
		{
			_content.SetActive(false);
		}
	}

	private void OnEnable()
	{
		Raise(OnTutorialAvailable);
	}

	private void OnDisable()
	{
		Raise(OnTutorialUnavailable);
	}

	private void OnDestroy()
	{
		if (_completeButton != null)
		{
			_completeButton.onClick.RemoveListener(Complete);
		}
		Raise(OnTutorialDestroyed);
	}

	public void ShowTutorial()
	{
		if (_showing)
		{
			return;
		}

		_showing = true;
		if (_content != null)
		{
			_content.SetActive(true);
		}
		if (_completeButton != null)
		{
			_completeButton.onClick.AddListener(Complete);
		}
	}

	public void DestroyTutorial()
	{
		Destroy(gameObject);
	}

	private void Complete()
	{
		if (!_showing)
		{
			return;
		}

		_showing = false;
		if (_completeButton != null)
		{
			_completeButton.onClick.RemoveListener(Complete);
		}
		if (_content != null)
		{
			_content.SetActive(false);
		}
		Raise(OnTutorialCompleted);
	}

	private void Raise(Action<Tutorial> tutorialEvent)
	{
		if (tutorialEvent != null)
		{
			tutorialEvent(this);
		}
	}
}
