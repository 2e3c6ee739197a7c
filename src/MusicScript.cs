/*
 * Keeps the music object alive when a new scene loads.
 */
using UnityEngine;

public class MusicScript : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
