/*
 * Tracks obstacles taken in the current run in a list shared by all instances, and records each
 * one permanently in PlayerPrefs under a user-prefixed key.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ObstacleManager
{
    /// <summary>
    /// Null until ResetObstacles runs; it is replaced, not cleared, on each reset.
    /// </summary>
    static List<string> _obstacles;
    //id
    readonly string _obstacleTakenInfo = "obstacle_taken_";

    public void ResetObstacles()
    {
        _obstacles = new List<string>();
    }
    public void SaveObstacleTakenInfo(string obstacle)
    {
        if (!IsObstacleTaken(obstacle))
        {
            _obstacles.Add(_obstacleTakenInfo + obstacle);
            PlayerPrefs.SetInt(PlayerPrefs.GetString("TencentUserID") + _obstacleTakenInfo + obstacle, 1);
        }
    }
    public bool IsObstacleTaken(string obstacle)
    {
        return _obstacles.Contains(_obstacleTakenInfo + obstacle);
    }
    public bool IsObstacleInPrefs(string obstacle)
    {
        return PlayerPrefs.HasKey(PlayerPrefs.GetString("TencentUserID") + _obstacleTakenInfo + obstacle);
    }
}
