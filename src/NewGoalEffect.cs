/*
 * Plays a child fireworks particle object for three seconds when a goal is shown.
 */
using UnityEngine;


public partial class NewGoalEffect : MonoBehaviour
{
	private ParticleSystem goalEffect;
	private bool disableInvoked = false;

    int minX = -15;
    int maxX = 15;
    int minY = -20;
    int maxY = 20;


    /// <summary>
    /// Finds GoalExplosion on the first call. disableInvoked stops repeat calls from rescheduling
    /// Disable while the effect is still playing.
    /// </summary>
    public void ShowFireworks()
	{
		if (goalEffect == null)
		{
			goalEffect = transform.Find("GoalExplosion").GetComponent<ParticleSystem>();
            origPos = goalEffect.gameObject.transform.localPosition;
        }
		if (goalEffect != null && !disableInvoked)
		{
			goalEffect.gameObject.SetActive(true);
			this.Invoke("Disable", 3);
			disableInvoked = true;
		}
	}

	private void Disable()
	{
		disableInvoked = false;
		goalEffect.gameObject.SetActive(false);
	}
}
