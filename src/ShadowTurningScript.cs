/*
 * Applies a shadow level received from the static ShadowButtonScript event. It switches the
 * light's real shadows and toggles the tagged fake and coin shadow objects, plus the player's fake
 * shadow.
 */
using UnityEngine;

public class ShadowTurningScript : MonoBehaviour {

	[SerializeField] Light _light;
	[SerializeField] GameObject _playerFakeShadow;
	GameObject[] _fakeShadows;
	GameObject[] _coinShadows;

	void Awake()
	{
		ShadowButtonScript.OnShadowSettingChanged += EnableShadows;
		// These tag lookups run only once, and FindGameObjectsWithTag returns only active objects,
		// so objects added later or inactive now are never toggled.
		_fakeShadows = GameObject.FindGameObjectsWithTag ("fakeShadow");
		_coinShadows = GameObject.FindGameObjectsWithTag ("coinShadow");
	}

	void OnDestroy()
	{
		ShadowButtonScript.OnShadowSettingChanged -= EnableShadows;
	}

		
	void EnableShadows(int level)
	{
		// Level 2 uses real hard shadows, level 1 uses fake shadows only, and level 0 uses none;
		// any other value changes nothing.
		switch (level)
		{
		case 2:
			_light.shadows = LightShadows.Hard;
			foreach(GameObject go in _fakeShadows)
			{
				go.SetActive(false);
			}
			foreach(GameObject go in _coinShadows)
			{
				go.SetActive(true);
			}
			_playerFakeShadow.SetActive (false);
			break;
		case 1:
			_light.shadows = LightShadows.None;
			foreach(GameObject go in _fakeShadows)
			{
				go.SetActive(true);
			}
			foreach(GameObject go in _coinShadows)
			{
				go.SetActive(true);
			}
			_playerFakeShadow.SetActive (true);
			break;
		case 0:
			_light.shadows = LightShadows.None;
			foreach(GameObject go in _fakeShadows)
			{
				go.SetActive(false);
			}
			foreach(GameObject go in _coinShadows)
			{
				go.SetActive(false);
			}
			_playerFakeShadow.SetActive (false);
			break;
		}
	}
}
