/*
 * Caps the frame rate at 60, then after _delay seconds (3 by default) sets isspalshfinished and
 * loads the scene at build index 1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;


public class SplashScreenManager : MonoBehaviour {

	public static bool isspalshfinished;

	[SerializeField]
	private float _delay = 3f;
    
	[SerializeField]
	private string _loadLevelName = "menu";


	void Start()
	{
        Application.targetFrameRate = 60;
		StartCoroutine ( LoadMenu() );
	}


	IEnumerator LoadMenu()
	{
		yield return new WaitForSeconds(_delay);
		isspalshfinished = true;
		SceneManager.LoadScene(1);
	}

}
