/*
 * Plays a car's jump effect: ShowJumpAnimation triggers the Jump animation and shows the particle
 * object for a fixed time, OnJump moves this object onto the particle object's spot, and
 * SetRedStream picks the particle start colour.
 */
using UnityEngine;
using System.Collections;

public class JumpController : MonoBehaviour
{
    public GameObject _particleSystem;
    public Color redColor;
    public Color blueColor;
    private GameObject body;

    // Use this for initialization
    void Start()
    {
        // body stays null until Start runs, and OnJump does nothing while it is null.
        if (body == null)
        {
            body = _particleSystem.transform.parent.gameObject;
        }
    }

    public void ShowJumpAnimation()
    {
        GetComponent<Animator>().SetTrigger("Jump");

        StartCoroutine(ParticleEffect(1.5f));
    }

    private IEnumerator ParticleEffect(float time)
    {
        float timer = time;

        if (_particleSystem != null)
        {
            _particleSystem.SetActive(true);
        }

        // Waits in 0.2 s steps until the budget runs out; a budget of 1.5 takes eight steps, about
        // 1.6 s.
        while (timer > 0.0f)
        {
            timer -= 0.2f;
            yield return new WaitForSeconds(0.2f);
        }

        if (_particleSystem != null)
        {
            _particleSystem.SetActive(false);
        }
    }


    public void OnJump()
    {
        if (body != null)
        {
            transform.rotation = _particleSystem.transform.rotation;
            transform.position = _particleSystem.transform.position;
            // Offsets three units opposite the particle object's up direction, then flips 180
            // degrees about Z.
            transform.transform.position += transform.up * -3;
            transform.Rotate(0, 0, 180);
        }
    }

    public void SetRedStream(bool isRed)
    {
        if (isRed == true)
        {
            _particleSystem.GetComponent<ParticleSystem>().startColor = redColor;
        }
        else
        {
            _particleSystem.GetComponent<ParticleSystem>().startColor = blueColor;
        }
    }

}
