/*
 * Pop plays a half-second scale animation that samples the curve from 0 to 1 and sets x and y
 * scale together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ButtonPop : MonoBehaviour {

	public AnimationCurve curve;

	public void Pop() {
		StartCoroutine (PopIt ());
	}

	IEnumerator PopIt() {
		float delta = 0;
		while (delta < 0.5f) {
			transform.localScale = new Vector3(curve.Evaluate(delta * 2), curve.Evaluate(delta * 2), 1);
			delta += Time.deltaTime;
			yield return null;
		}
		transform.localScale = new Vector3(curve.Evaluate(1), curve.Evaluate(1), 1);
	}
}
