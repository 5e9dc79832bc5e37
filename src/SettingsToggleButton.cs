/*
 * Binds a toggle button to one of three stored on/off settings, chosen in the inspector. On start
 * it reads the setting into the base toggle state. On each click the base class flips that state,
 * then this class flips the stored value. For music and sound effects it also passes the new state
 * to AudioManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SettingsToggleButton : LabeledToggleButton {
	
	[SerializeField] private SettingsToggleButtonType _settingsToggleButtonType;
	
	enum SettingsToggleButtonType {
		Music,
		SoundFX,
		LocalNotifications,
	}
	
	protected override void InitToggle() {
		
		switch (_settingsToggleButtonType) {
			case SettingsToggleButtonType.Music:
				// A missing key counts as enabled, and any positive stored value means on.
				_isToggled = (PlayerPrefs.GetInt("MusicEnabled", 1) > 0);
				UpdateToggleGraphics();
				break;
			case SettingsToggleButtonType.SoundFX:
				_isToggled = (PlayerPrefs.GetInt("SoundFXEnabled", 1) > 0);
				UpdateToggleGraphics();
				break;
			case SettingsToggleButtonType.LocalNotifications:
				_isToggled = (PlayerPrefs.GetInt("UseNotifications", 1) > 0);
				UpdateToggleGraphics();
				break;
			default:
				break;
		}

	}
	
	protected override void OnToggleValueChange() {

		switch (_settingsToggleButtonType) {
			case SettingsToggleButtonType.Music:
				ToggleSetting("MusicEnabled");
				SingletonBase<AudioManager>.Instance.EnableMusic(_isToggled);
				break;
			case SettingsToggleButtonType.SoundFX:
				ToggleSetting("SoundFXEnabled");
				SingletonBase<AudioManager>.Instance.EnableSoundFX(_isToggled);
				break;
			case SettingsToggleButtonType.LocalNotifications:
				ToggleSetting("UseNotifications");
				break;
		}

	}

	void ToggleSetting(string key) {
		int val = PlayerPrefs.GetInt(key, 1);
		// Stored values alternate between 1 and -1: an enabled 1 becomes -1, which InitToggle
		// reads as off.
		val *= -1;
		PlayerPrefs.SetInt(key, val);
	}

}
