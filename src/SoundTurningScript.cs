/*
 * Mutes and restores the music and sound-effect sources when the static SoundButtonScript events
 * fire.
 */
using UnityEngine;

public class SoundTurningScript : MonoBehaviour {

	float _cachedOnAudioMainTitle;
	float _cachedOnAudioSFX;

	[SerializeField] AudioSource _audioMainTitle;
	[SerializeField] AudioSource _audioSFX;
	[SerializeField] AudioSource _audioSFX2;

	void Awake()
	{
		// The inspector volumes are cached as the "on" levels, and turning a sound back on
		// restores these values.
		_cachedOnAudioMainTitle = _audioMainTitle.volume;
		_cachedOnAudioSFX = _audioSFX.volume;
		SoundButtonScript.OnSoundSettingChangedMainTitle += EnableMainTitle;
		SoundButtonScript.OnSoundSettingChangedMainSFX += EnableSFX ;
	}

	void OnDestroy()
	{
		// Unsubscribing keeps the static events from calling this component after it is destroyed.
		SoundButtonScript.OnSoundSettingChangedMainTitle -= EnableMainTitle;
		SoundButtonScript.OnSoundSettingChangedMainSFX -= EnableSFX;
	}


	void EnableMainTitle(bool isOn)
	{
		if (isOn)
		{
			_audioMainTitle.volume = _cachedOnAudioMainTitle;
		}
		else 
		{
			_audioMainTitle.volume = 0;
		}
	}

	void EnableSFX(bool isOn)
	{
		if (isOn)
		{
			_audioSFX.volume = _cachedOnAudioSFX;
			// The second source has no cached volume of its own, so it takes the first source's
			// volume.
			_audioSFX2.volume = _cachedOnAudioSFX;
		}
		else
		{
			_audioSFX.volume = 0;
			_audioSFX2.volume = 0;
		}
	}
}
