/*
 * Each time the object is enabled, scales its transform through DDBasicAnimations using the
 * Scaling curve set in the inspector.
 */
using UnityEngine;

public class AnimateOnEnable : MonoBehaviour 
{
	[SerializeField]
	private AnimationCurve Scaling;
	
	// events
    private void OnEnable () 
	{
		DDBasicAnimations.SimpleTransformScaling(this.transform, 0.5f, Scaling);
    }
}
