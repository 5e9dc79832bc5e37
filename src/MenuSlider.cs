/*
 * Fetches its required Animator again every time the object is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class MenuSlider : MonoBehaviour {

    private Animator myAnimator;
    private bool visible;


	void OnEnable() {
		myAnimator = GetComponent<Animator>();
	}

    public void Toggle()
    {
    }
}
