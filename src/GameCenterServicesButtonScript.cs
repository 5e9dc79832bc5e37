/*
 * Handles the button that signs the player in to the platform's social service and shows its
 * achievements list. It asks for sign-in first when needed and shows a localized dialog if sign-in
 * fails.
 */
using UnityEngine;
using UnityEngine.UI;
 

public class GameCenterServicesButtonScript : MonoBehaviour
{
	[SerializeField]
	private GameObject AndroidButton;
	[SerializeField]
	private GameObject IOSButton;
	[SerializeField]
	private Button GameCenterServicesButton;
	[SerializeField]
	private Image IOSTargetGraphic;
	[SerializeField]
	private Image AndroidTargetGraphic;
	
	/// <summary>
	/// Both buttons are hidden, then the Android one is shown and made the button's target graphic.
	/// </summary>
	private void Start()
	{
		AndroidButton.SetActive(false);
		IOSButton.SetActive(false);
		AndroidButton.SetActive(true);
		this.GameCenterServicesButton.targetGraphic = AndroidTargetGraphic;
	}
	
	public void OnClickGameCenterServices()
	{
		// loadingSocial blocks further clicks while a sign-in is in progress; the callback clears
		// it.
		if (GameManager.Instance.loadingSocial)
		{
			return;
		}
		if (!GameManager.Instance.achievementsInit)
		{
			GameManager.Instance.SAM.Initialize();
		}
		if (Social.localUser.authenticated)
		{
			Social.ShowAchievementsUI();
		}
		else
		{
			GameManager.Instance.loadingSocial = true;
			Social.localUser.Authenticate(delegate(bool success)
			{
				GameManager.Instance.loadingSocial = false;
				if (success)
				{
					// askLogin records the outcome of this attempt in the player data.
					GameManager.Instance.PlayerData.askLogin = true;
					GameManager.Instance.SaveGame();
					Social.ShowAchievementsUI();
				}
				else
				{
					GameManager.Instance.PlayerData.askLogin = false;
					OkWithDescDialog dialog = DialogManager.Instance.GetDialog<OkWithDescDialog>();
					dialog.Show(LocalizationManager.Instance.GetString("sorry"), LocalizationManager.Instance.GetString("cannot_log_in"), null, false);
				}
			});
		}
	}
}
