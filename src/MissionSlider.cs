/*
 * Switches a panel between big and small with Animator triggers on each Toggle and plays a cog
 * sound. Disabling resets it, so the next Toggle enlarges.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class MissionSlider : MonoBehaviour {
	private bool heighten;
	Animator animator;

	void OnEnable() {
		if (animator == null) {
			animator = GetComponent<Animator>();
		}
	}

	void OnDisable () {
		heighten = false;
	}


	public void Toggle () {
		heighten = !heighten;
		if (heighten) {
			animator.SetTrigger("MakeBig");
		} else {
			animator.SetTrigger("MakeSmall");
		}

		SingletonBase<AudioManager>.Instance.FXPlayOneShot("CogWheel", true);
	}
}
