/*
 * A Button that plays a sound effect, named by the prefab, when clicked; everything else is the
 * plain UI button.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundButton : Button
{
	[SerializeField]
	private string _soundId = string.Empty;

	protected override void Awake()
	{
		base.Awake();
		onClick.AddListener(PlaySound);
	}

	private void PlaySound()
	{
		if (!string.IsNullOrEmpty(_soundId))
		{
			SingletonBase<AudioManager>.Instance.FXPlayOneShot(_soundId, true);
		}
	}
}
