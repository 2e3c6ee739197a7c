/*
 * Stores a shadow quality level from 0 to 2 in PlayerPrefs, shows the matching sprite, and
 * broadcasts the level through a static event. The broadcast happens once at Start and again on
 * each press, which advances the level cyclically.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.iOS;

public class ShadowButtonScript : MonoBehaviour
{
	public static readonly string SHADOW_SETTINGS = "shadows";

	/// <summary>
	/// Starts as an empty delegate so invoking it with no subscribers does not throw.
	/// </summary>
	public static ShadowHandler OnShadowSettingChanged = delegate { };

	[SerializeField]
	private Image _image;

	[SerializeField]
	private Sprite _high;

	[SerializeField]
	private Sprite _med;

	[SerializeField]
	private Sprite _low;

	[SerializeField]
	private DeviceGeneration[] _iOS_defaultShadowsOff;

	[SerializeField]
	private DeviceGeneration[] _iOS_defaultShadowsFake;

	void Start()
	{
		int shadowSetting = GetShadowSetting();

		// A stored value outside 0–2 leaves the sprite unchanged, yet is still broadcast below.
		switch (shadowSetting)
		{
		case 2:
			_image.sprite = _high;
			break;
		case 1:
			_image.sprite = _med;
			break;
		case 0:
			_image.sprite = _low;
			break;
		}

		OnShadowSettingChanged(shadowSetting);
	}

	public void Trigger()
	{
		SFXControllerScript.Instance.Play("play");

		// Cycles 1 → 2 → 0 → 1; with no saved key, the first press yields 2.
		int level = (GetShadowSetting() + 1) % 3;
		SetShadowSetting(level);

		switch (level)
		{
		case 2:
			_image.sprite = _high;
			break;
		case 1:
			_image.sprite = _med;
			break;
		case 0:
			_image.sprite = _low;
			break;
		}

		OnShadowSettingChanged(level);
	}

	public int GetShadowSetting()
	{
		// An absent key means medium (1).
		if (!PlayerPrefs.HasKey(SHADOW_SETTINGS))
			return 1;

		return PlayerPrefs.GetInt(SHADOW_SETTINGS);
	}

	public void SetShadowSetting(int level)
	{
		PlayerPrefs.SetInt(SHADOW_SETTINGS, level);
	}

	public delegate void ShadowHandler(int level);
}
