/*
 * Survives scene loads and reports application pause, resume and quit to Umeng analytics.
 */
using UnityEngine;

public class UmengManager : MonoBehaviour {

	void Awake(){
	
	//不销毁本对象
	DontDestroyOnLoad(transform.gameObject);
	}

	void OnApplicationPause(bool isPause){
	
		if(isPause)
			Umeng.Analytics.onPause();
		else
				
			Umeng.Analytics.onResume();
	
	}

	void OnApplicationQuit(){

		Umeng.Analytics.onKillProcess();
	}
}
