/*
 * One speech bubble of the old bobblehead character (SportsBobbleHeadManager): which layout it is
 * (the match reward bubble, with a wider variant for tablets) and the title and message texts it
 * shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class SportsBobbleHeadBubble : MonoBehaviour
{
	public enum SpeechBubble
	{
		Reward,
		RewardIpad
	}

	[SerializeField] private SpeechBubble _bubbleType;
	[SerializeField] private Text _title;
	[SerializeField] private Text _message;

	public SpeechBubble BubbleType
	{
		get { return _bubbleType; }
	}

	public void SetTexts(string title, string message)
	{
		if (_title != null)
		{
			_title.text = title;
		}
		if (_message != null)
		{
			_message.text = message;
		}
	}
}
