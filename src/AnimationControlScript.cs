/*
 * Exposes a FlashWhite reference in the inspector and a public method that can be called by name.
 */
using UnityEngine;

public class AnimationControlScript : MonoBehaviour 
{

    public FlashWhite WhiteFlashScript;

	 public void FlashWhiteRedirect() {
	}
}
