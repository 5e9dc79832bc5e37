/*
 * Rolls a coin text up to the current balance. When animating, PlayAnimation first shows the balance minus number.
 * A coroutine then adds a fixed step every 0.05 seconds for about 2 seconds and finally writes the
 * exact balance.
 */
using UnityEngine;
using System.Collections;

public class NumberAdditionCounterAnimation : MonoBehaviour {

    public UnityEngine.UI.Text text;
    private float time;

    private int tempValue = 0;

	public void PlayAnimation(int number, bool animate = true)
	{
		if (!animate)
		{
			text.text = SingletonBase<GameManager>.Instance.PlayerData.coins.ToString();
			return;
		}
		tempValue = (SingletonBase<GameManager>.Instance.PlayerData.coins - number);
        text.text = tempValue.ToString();

        StartCoroutine(NumberAnimation(number));
	}


    private IEnumerator NumberAnimation(int coins)
    {
        time = 2f;

        int steps = 40;
        // Integer division: 100 coins gives steps of 2 (about 80 shown), and under 40 coins the
        // step is 0, so only the final line changes the text.
        int incr = coins / steps;

        while (time > 0)
        {
            tempValue += incr;
            text.text = tempValue.ToString();

            time -= 0.05f;

            yield return new WaitForSeconds(0.05f);
        }

        text.text = SingletonBase<GameManager>.Instance.PlayerData.coins.ToString();
    }
}
