/*
 * Persists two on/off sound settings, music under "sounds" and effects under "sounds_sfx", as
 * PlayerPrefs ints 1 or 0, with a missing key read as on. Start applies the stored values to the
 * button image and broadcasts both through static events. Each Trigger method flips its setting,
 * saves it, swaps the sprite and broadcasts the new value.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundButtonScript : MonoBehaviour {

	public static readonly string SOUND_SETTINGS = "sounds";
	public static readonly string SOUND_SETTINGS_SFX = "sounds_sfx";

	public delegate void SoundHandler(bool isOn);
	public static SoundHandler  OnSoundSettingChangedMainTitle = delegate {};
	public static SoundHandler OnSoundSettingChangedMainSFX = delegate{};


	[SerializeField]
	private Image _image;

	[SerializeField]
	private Sprite _on;

	[SerializeField]
	private Sprite _off;

	
	// Use this for initialization
	void Start () {

		bool musicStatus = GetSoundSetting();

		if(musicStatus) {
			_image.sprite = _on;
		}
		else {
			_image.sprite = _off;
		}
		bool sfxStatus = GetSoundSFXSetting();

		if(sfxStatus) {
			_image.sprite = _on;
		}
		else {
			_image.sprite = _off;
		}


		// Broadcasting at start lets listeners match the saved settings without reading
		// PlayerPrefs themselves.
		OnSoundSettingChangedMainTitle(musicStatus);
		OnSoundSettingChangedMainSFX(sfxStatus);
	}

	public void TriggerMainTitle() {
		SFXControllerScript.Instance.Play("play");
		bool newSetting = !GetSoundSetting();
		SetSoundSettingMainTitle(newSetting);

		if(newSetting) {
			_image.sprite = _on;
		}
		else {
			_image.sprite = _off;
		}

		OnSoundSettingChangedMainTitle(newSetting);
	}


	public void TriggerSFX() {
		SFXControllerScript.Instance.Play("play");
		bool newSetting = !GetSoundSFXSetting();
		SetSoundSettingSFX(newSetting);

		if(newSetting) {
			_image.sprite = _on;
		}
		else {
			_image.sprite = _off;
		}

		OnSoundSettingChangedMainSFX(newSetting);
	}

	/// <summary>
	/// Any stored value other than 1 reads as off.
	/// </summary>
	public static bool GetSoundSetting() {
		if(!PlayerPrefs.HasKey(SOUND_SETTINGS)) {
			return true;
		}
		return PlayerPrefs.GetInt(SOUND_SETTINGS) == 1 ? true : false;
	}

	public static void SetSoundSettingMainTitle(bool isOn) {
		if(isOn) {
			PlayerPrefs.SetInt(SOUND_SETTINGS, 1);
		}
		else {
			PlayerPrefs.SetInt(SOUND_SETTINGS, 0);
		}
	}

	public static bool GetSoundSFXSetting() {
		if(!PlayerPrefs.HasKey(SOUND_SETTINGS_SFX)) {
			return true;
		}
		return PlayerPrefs.GetInt(SOUND_SETTINGS_SFX) == 1 ? true : false;
	}
	
	public static void SetSoundSettingSFX(bool isOn) {
		if(isOn) {
			PlayerPrefs.SetInt(SOUND_SETTINGS_SFX, 1);
		}
		else {
			PlayerPrefs.SetInt(SOUND_SETTINGS_SFX, 0);
		}
	}

}
