/*
 * Plays a train sound on request only between the magneto's game start and game over events. Game
 * over also silences the sound, and outside that window EnableSound and DisableSound do nothing.
 */
using UnityEngine;

public class TrainSound : MonoBehaviour
{
	[SerializeField] private AudioSource _trainSound;

	private bool _canPlaySound;

	void OnEnable()
	{
		MagnetoScript.OnGameStart += SoundOn;
		MagnetoScript.OnGameOver += SoundOff;
	}

	void OnDisable()
	{
		MagnetoScript.OnGameStart -= SoundOn;
		MagnetoScript.OnGameOver -= SoundOff;
	}

	private void SoundOn(MagnetoScript magneto)
	{
		_canPlaySound = true;
	}

	private void SoundOff(MagnetoScript magneto)
	{
		_canPlaySound = false;
		// Volume is zeroed here directly, because DisableSound would return early once
		// _canPlaySound is false.
		_trainSound.volume = 0;
	}

	public void EnableSound()
	{
		if (!_canPlaySound)
		{
			return;
		}

		_trainSound.volume = 1;
		_trainSound.Play();
	}

	public void DisableSound()
	{
		if (!_canPlaySound)
		{
			return;
		}

		_trainSound.volume = 0;
	}
}
