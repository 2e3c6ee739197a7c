using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;

public class GameCenterManagerScript : MonoBehaviour
{
    void Start()
    {
		GameCenterPlatform.ShowDefaultAchievementCompletionBanner (true);

		Social.localUser.Authenticate (ProcessAuthentication);
    }

    void ProcessAuthentication(bool success)
    {
#if UNITY_IOS
        if (success)
        {
			Debug.LogError ("Success");
        }
        else
        {
			Debug.LogError ("Failure");
        }
#endif
    }

}
