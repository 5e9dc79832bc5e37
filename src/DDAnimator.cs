/*
 * What the game's code animations report to whoever started them: AnimationFinished when an
 * animation has run to its end (FinishAnimating is the same event under the name some callers
 * use), AnimationCancelled when it was stopped or replaced before its end.
 */

public static class DDAnimator
{
	public enum AnimationEventType
	{
		AnimationCancelled,
		AnimationFinished,
		FinishAnimating = AnimationFinished
	}

	public delegate void DDAnimationEvent(AnimationEventType type);
}
