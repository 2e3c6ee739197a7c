/*
 * Plays named sound clips through a single scene-wide controller and shapes the title music with
 * mixer effects. Instance finds the controller on first access, marks it to survive scene loads
 * and builds the key-to-clip map that Play and PlayBonus index. EnableHighPass and DisableHighPass
 * each start a coroutine that eases the mixer's high-pass cutoff and the title volume toward one
 * of two end states. A shared static flag lets either coroutine notice that the other has taken
 * over and quit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

[RequireComponent(typeof(AudioSource))]
public class SFXControllerScript : MonoBehaviour
{
	//---------------------------------------------------------------------------
	//---------------------------------------------------------------------------
	[Serializable]
	public class AudioKeyValue
	{
		public string key;
		public AudioClip value;
	}

	[SerializeField]
	AudioSource						_audioSource;
	[SerializeField]
	AudioSource						_bonusAudioSource;
	[SerializeField]
	AudioSource						_mainTitle;

	[SerializeField]
	AudioMixer						_mainMixer;
	[SerializeField]
	AudioKeyValue[]					_items;

	Dictionary<string, AudioClip>	_audioMap = new Dictionary<string, AudioClip>();

	private static SFXControllerScript gInstance;

	//---------------------------------------------------------------------------
	public static SFXControllerScript Instance
	{
	get
		{
			if(gInstance == null)
			{
				gInstance = FindObjectOfType<SFXControllerScript>();

				DontDestroyOnLoad(gInstance);

				foreach(AudioKeyValue item in gInstance._items)
				{
					// A repeated key is logged, and the later clip overwrites the earlier one.
					if(gInstance._audioMap.ContainsKey(item.key))
					{
						Debug.LogError("Istnieja dwa itemy o tym samym kluczu " + item.key);
					}
					gInstance._audioMap[item.key] = item.value;
				}
				_dogBarksCounter = 0;
			}
			// Fresh high-pass enumerators are created on every access to Instance, not only the
			// first.
			_enableHighPassCorutine = gInstance.EnableHighPassCorutine();
			_disableHighPassCorutine = gInstance.DisableHighPassCorutine();

			return gInstance;
		}
	}

	//---------------------------------------------------------------------------
	public void Play(string key)
	{
		_audioSource.PlayOneShot(_audioMap[key]);
	}

	//---------------------------------------------------------------------------
	public void PlayBonus(string key)
	{
		_bonusAudioSource.PlayOneShot(_audioMap[key]);
	}

	//---------------------------------------------------------------------------
	public void StopBonus()
	{
		StartCoroutine(FadeOutBonusSound());
	}

	//---------------------------------------------------------------------------
	private static int _dogBarksCounter;
	public static bool canDogBark
	{
		get
		{
			// Returns true on one call in five: counter 0 gives true and moves to 1, counters 1 to
			// 3 step up with false, and counter 4 resets to 0 with false.
			if(_dogBarksCounter == 0)
			{
				_dogBarksCounter++;
				return true;
			}
			else
			{
				if(_dogBarksCounter > 3)
				{
					_dogBarksCounter = 0;
					return false;
				}
				else
				{
					_dogBarksCounter++;
					return false;
				}
			}
		}
	}
	//---------------------------------------------------------------------------
	public void Awake()
	{
		// Destroys its own game object whenever another object of this type is already found in
		// the scene.
		if (FindObjectsOfType(GetType()).Length > 1)
		{
			Destroy(gameObject);
		}
	}

	//---------------------------------------------------------------------------
	public void Start()
	{
		// Only the instance held by Instance starts the title music, and a title volume above 0.6
		// turns the high-pass effect on at start.
		if(Instance == this)
		{
			if(_mainTitle.volume > 0.6)
				gInstance.EnableHighPass();

			_mainTitle.Play();
		}
	}

	//---------------------------------------------------------------------------
	public void Destroy()
	{
		// Clears the static reference so the next Instance access searches the scene again; Unity
		// does not call this method by itself, since its hook is OnDestroy.
		gInstance = null;
	}

	//---------------------------------------------------------------------------
	public void Pause()
	{
		_mainTitle.Pause();
	}

	//---------------------------------------------------------------------------
	public void Rest()
	{
		_mainTitle.Play();
	}

	//---------------------------------------------------------------------------
	private static bool _highPassIsEnabled = false;
	private static IEnumerator _enableHighPassCorutine;
	private static IEnumerator _disableHighPassCorutine;

	//---------------------------------------------------------------------------
	public void EnableHighPass()
	{
		// With sound switched off in the settings, neither high-pass method changes anything.
		if(!SoundButtonScript.GetSoundSetting())
			return;
		
		_highPassIsEnabled = true;

		StopCoroutine(_disableHighPassCorutine);
		StartCoroutine(_enableHighPassCorutine);
	}

	//---------------------------------------------------------------------------
	IEnumerator EnableHighPassCorutine()
	{
		float highPassValue;
		_mainMixer.GetFloat("HighPass", out highPassValue);
		while(highPassValue < 1490)
		{
			if(!_highPassIsEnabled)
			{
				yield break;
			}

			// Each frame closes a share of Time.deltaTime*5 of the gap, so at 60 fps a cutoff of
			// 100 moves to about 217 on the first frame.
			highPassValue = Mathf.Lerp(highPassValue, 1500, Time.deltaTime * 5);
			_mainMixer.SetFloat("HighPass", highPassValue);
			_mainTitle.volume = Mathf.Lerp(_mainTitle.volume, 0.6f, Time.deltaTime * 5);
			yield return null;
		}

		// The loop stops at 1490, so the final values are set exactly here, including the Qfreq
		// parameter.
		_mainMixer.SetFloat("Qfreq", 6);
		_mainMixer.SetFloat("HighPass", 1500);
		_mainTitle.volume = 0.6f;
	}

	//---------------------------------------------------------------------------
	public void DisableHighPass()
	{
		if(!SoundButtonScript.GetSoundSetting())
			return;
		
		// Unlike EnableHighPass, this returns when the effect is already off, so it never restarts
		// the fade toward 100.
		if(!_highPassIsEnabled)
			return;
		
		_highPassIsEnabled = false;

		StopCoroutine(_enableHighPassCorutine);
		StartCoroutine(_disableHighPassCorutine);
	}

	//---------------------------------------------------------------------------
	IEnumerator DisableHighPassCorutine()
	{
		float highPassValue;
		_mainMixer.GetFloat("HighPass", out highPassValue);
		while(highPassValue > 110)
		{
			if(_highPassIsEnabled)
			{
				yield break;
			}
				
			highPassValue = Mathf.Lerp(highPassValue, 100, Time.deltaTime * 5);
			_mainMixer.SetFloat("HighPass", highPassValue);
			_mainTitle.volume = Mathf.Lerp(_mainTitle.volume, 0.8f, Time.deltaTime * 5);
			yield return null;
		}

		_mainMixer.SetFloat("Qfreq", 1);
		_mainMixer.SetFloat("HighPass", 100);
		_mainTitle.volume = 0.8f;
	}

	//---------------------------------------------------------------------------
	IEnumerator FadeOutBonusSound()
	{
		while(_bonusAudioSource.volume > 0.1f)
		{
			// The volume shrinks by a share each frame until it reaches 0.1. Then the source stops
			// and is reset to full volume for the next PlayBonus.
			_bonusAudioSource.volume = Mathf.Lerp(_bonusAudioSource.volume, 0, Time.deltaTime * 5);
			yield return null;
		}

		_bonusAudioSource.Stop();
		_bonusAudioSource.volume = 1;
	}
}
