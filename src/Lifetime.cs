/*
 * Destroys its GameObject once LifetimeAfterEnable seconds of scaled frame time have counted down
 * after an enable; each enable starts a fresh countdown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Lifetime : MonoBehaviour
{

    float time = 0;
    public float LifetimeAfterEnable = 1.0f;

    void OnEnable()
    {
        StartCoroutine(DieAfterTime(LifetimeAfterEnable));
    }

    IEnumerator DieAfterTime(float givenTime)
    {
        time = givenTime;
        while (time > 0)
        {
            time -= Time.deltaTime;
            yield return null;
        }
        Destroy(gameObject);
    }

}
