/*
 * Flashes its sprite white: Flash turns the sprite white and fades it back to its own colour.
 */
using System.Collections;
using UnityEngine;

public class FlashWhite : MonoBehaviour
{
	[SerializeField] private float _duration = 0.25f;

	public void Flash()
	{
		SpriteRenderer sprite = GetComponent<SpriteRenderer>();
		if (sprite == null)
		{
			return;
		}
		StopAllCoroutines();
		StartCoroutine(FlashRoutine(sprite, sprite.color));
	}

	private IEnumerator FlashRoutine(SpriteRenderer sprite, Color color)
	{
		for (float t = 0f; t < _duration; t += Time.deltaTime)
		{
			sprite.color = Color.Lerp(Color.white, color, t / _duration);
			yield return null;
		}
		sprite.color = color;
	}
}
