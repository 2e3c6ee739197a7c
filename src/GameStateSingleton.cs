/*
 * Lazily created single holder of game state: the current run's score and distance live in memory,
 * while best values, coins and the tutorial flag are read and written straight through PlayerPrefs
 * under keys prefixed by the stored user-ID string. Obstacle and avatar calls are forwarded to one
 * ObstacleManager and one AvatarManager created with the instance. ResetGameState must run before
 * obstacle queries, since it creates the obstacle list.
 */
using UnityEngine;

public class GameStateSingleton
{
    // singleton
    private static GameStateSingleton gInstance;

    // sub managers
    private ObstacleManager _obstacleManager;
    private AvatarManager _avatarManager;

    // singleton logic
    private GameStateSingleton()
    {
        _obstacleManager = new ObstacleManager();
        _avatarManager = new AvatarManager();
    }
    public static GameStateSingleton Instance
    {
        get
        {
            if (gInstance == null)
            {
                gInstance = new GameStateSingleton();
            }
            return gInstance;
        }
    }

    /// <summary>
    /// Clears the bonus statics, the score and this run's obstacle list; CurrentDistance is left
    /// unchanged.
    /// </summary>
    public void ResetGameState()
    {
        ABonusScript.gBonusRespawned = false;
        ABonusScript.gBonusIndex = 0;
        Instance.CurrentScore = 0;
        _obstacleManager.ResetObstacles();
    }

    #region Distance, Score, Best Distance, Best Score
    public float CurrentDistance { get; set; }
    public int CurrentScore { get; set; }
    public float BestDistance
    {
        // A missing key reads as 0, so a new user's best values and coin total start at zero.
        get { return PlayerPrefs.GetFloat(PlayerPrefs.GetString("TencentUserID") + "BestDistance"); }
        set { PlayerPrefs.SetFloat(PlayerPrefs.GetString("TencentUserID") + "BestDistance", value); }
    }
    public int TotalCoins
    {
        get { return PlayerPrefs.GetInt(PlayerPrefs.GetString("TencentUserID") + "TotalCoins"); }
        set { PlayerPrefs.SetInt(PlayerPrefs.GetString("TencentUserID") + "TotalCoins", value); }
    }
    public int BestScore
    {
        get { return PlayerPrefs.GetInt(PlayerPrefs.GetString("TencentUserID") + "BestScore"); }
        set { PlayerPrefs.SetInt(PlayerPrefs.GetString("TencentUserID") + "BestScore", value); }
    }
    #endregion

    public bool WasTutorialShowed
    {
        // Stored as 1 or 0; a missing key reads as 0 and so as not yet shown.
        get { return PlayerPrefs.GetInt(PlayerPrefs.GetString("TencentUserID") + "WasTutorialShowed") == 1; }
        set { PlayerPrefs.SetInt(PlayerPrefs.GetString("TencentUserID") + "WasTutorialShowed", value == false ? 0 : 1); }
    }

    #region Obstacle Manager
    public void SaveObstacleTakenInfo(string obstacle)
    {
        _obstacleManager.SaveObstacleTakenInfo(obstacle);
    }

    public bool IsObstacleTaken(string obstacle)
    {
        return _obstacleManager.IsObstacleTaken(obstacle);
    }

    /// <summary>
    /// Unlike IsObstacleTaken, checks the persisted key, so it reflects every past run for this
    /// user.
    /// </summary>
    public bool IsObstacleInPrefs(string obstacle)
    {
        return _obstacleManager.IsObstacleInPrefs(obstacle);
    }
    #endregion    

    #region Avatar Manager
    public string GetCurrentAvatar()
    {
        return _avatarManager.GetCurrentAvatar();
    }

    public bool SetCurrentAvatar(string avatar)
    {
        return _avatarManager.SetCurrentAvatar(avatar);
    }

    public bool IsAvatarBought(string avatar)
    {
        return _avatarManager.IsAvatarBought(avatar);
    }

    public void BuyAvatar(string avatar)
    {
        _avatarManager.BuyAvatar(avatar);
        // Only BuyAvatar plays a sound; UnlockAvatar writes the same ownership key silently.
        SFXControllerScript.Instance.Play("buy");
    }

    public void UnlockAvatar(string avatar)
    {
        _avatarManager.UnlockAvatar(avatar);
    }

    #endregion
}
