/*
 * Plays a random effect from effectsToPlay through AudioManager again and again, waiting a random
 * or a fixed number of seconds before each one. The loop starts in Start only when the list is
 * non-empty, and it stops after OnDestroy clears doSounds.
 */
using UnityEngine;
using System.Collections;

public class AudioScript : MonoBehaviour {


	void Start()
	{
		if( effectsToPlay != null && effectsToPlay.Length > 0)
		{
			StartCoroutine(PlaySFX());
		}
	}

	void OnDestroy()
	{
		doSounds = false;
	}
    public bool UseRandomTiming = true;

    public float RandomTimeMinInSeconds = 5;
    public float RandomTimeMaxInSeconds = 10;
    public float ExactTime;
    public string[] effectsToPlay;

    float currentTime;

    bool doSounds = true;

    IEnumerator PlaySFX()
    {
         
        if(UseRandomTiming)
        {
            // The float Range includes both ends, so limits of 5 and 10 give a wait of 5 to 10
            // seconds.
            currentTime = UnityEngine.Random.Range(RandomTimeMinInSeconds, RandomTimeMaxInSeconds);
        }
        else
        {
            currentTime = ExactTime;
        }
        while(doSounds)
        {
            yield return new WaitForSeconds(currentTime);
            SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(effectsToPlay);
            if (UseRandomTiming)
            {
                currentTime = UnityEngine.Random.Range(RandomTimeMinInSeconds, RandomTimeMaxInSeconds);
            }
            else
            {
                currentTime = ExactTime;
            }
        }
    }
}
