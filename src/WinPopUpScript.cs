/*
 * The casino's prize popup. isCarOrLevel says whether the prize is a car or an arena; the popup's
 * animator gets it as its "isCarOrLevel" parameter to play the bigger reveal. SpeedUp plays the
 * popup's animation five times as fast while the player holds the spin sped up, like the reels.
 */
using UnityEngine;

public class WinPopUpScript : MonoBehaviour
{
	private const float FastSpeed = 5f;

	public bool isCarOrLevel;

	private Animator _animator;

	public void SpeedUp(bool speedUp)
	{
		if (GetAnimator() != null)
		{
			_animator.speed = speedUp ? FastSpeed : 1f;
		}
	}

	private void Update()
	{
		if (GetAnimator() != null)
		{
			_animator.SetBool("isCarOrLevel", isCarOrLevel);
		}
	}

	private Animator GetAnimator()
	{
		if (_animator == null)
		{
			_animator = GetComponent<Animator>();
		}
		return _animator;
	}
}
