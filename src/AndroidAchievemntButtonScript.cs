/*
 * Sets the achievement button's sprite from the social state. It shows the loading sprite and
 * animation while GameManager is loading; otherwise it shows online or offline by authentication.
 */
using UnityEngine;
using UnityEngine.UI;

public class AndroidAchievemntButtonScript : MonoBehaviour {

	public Sprite offline;
	public Sprite online;
	public Sprite loading;
	public GameObject loadingAnimationObject;
	public Sprite iOSImage;
	public Image target;

	void Update () 
	{
		if (SingletonBase<GameManager>.Instance.loadingSocial)
		{
			loadingAnimationObject.SetActive (true);
			target.sprite = loading;
		}
		else
		{
			loadingAnimationObject.SetActive (false);
			if (Social.localUser.authenticated)
				target.sprite = online;
			else
				target.sprite = offline;
		}
	}
}
