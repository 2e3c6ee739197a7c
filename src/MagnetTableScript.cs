/*
 * Collects obstacles glued by the magnet and pulls each one toward this transform over _suckTime.
 * It then despawns the obstacle and places a decor copy on the sphere level chosen by the
 * obstacle's size. The result view replays the collected list with short pauses, raising OnScore
 * after each item and OnScored at the end, while skipping does the same without pauses. _current
 * holds the highest level index reached, and each rise pushes the lower levels' spawn points
 * forward. Obstacle names never seen before are stored in PlayerPrefs and flagged through ifNew.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class MagnetTableScript : MonoBehaviour
{
	public delegate void ScoreHandler(int counter, int score);
	/// <summary>
	/// The empty delegates let these events be raised with no subscribers without a null check.
	/// </summary>
	public static ScoreHandler OnScore = delegate(int a, int b) {};
	public static ScoreHandler OnScored = delegate(int a, int b) {};

	[SerializeField] private GluedPoolScript _pool;
	[SerializeField] private SphereLevel[] _levels;
	[SerializeField] private float _suckTime = 10f;

	private List<AObstacleScript> _obstacles = new List<AObstacleScript>();
	private int _current;
	private IEnumerator _resultViewCoroutine;
	public static int nowScore = 0 ;
	public static System.Collections.ArrayList adv_list = new System.Collections.ArrayList();
	public static bool ifNew = false ;
	
	#region MonoBehavior

	private void Start()
	{
		for (int i = 0; i < _levels.Length; i++)
		{
			_levels[i].Init(transform, _pool);
		}

		MagnetoScript.OnObstacleGlued += Glue;
		MagnetoScript.OnPreStart += Reset;
		ResultScript.OnResultShow += ResultView;
		ResultScript.OnSkipShow += SkipResultView;
	}

	private void OnDestroy()
	{
		MagnetoScript.OnObstacleGlued -= Glue;
		MagnetoScript.OnPreStart -= Reset;
		ResultScript.OnResultShow -= ResultView;
		ResultScript.OnSkipShow -= SkipResultView;
	}	
	#endregion

	#region Reset
	/// <summary>
	/// StopAllCoroutines also ends any sucking coroutine still in progress, along with the result
	/// replay.
	/// </summary>
	private void Reset()
	{
		StopAllCoroutines();
		_current = 0;
        for (int i = 0; i < _levels.Length; i++)
		{
			_levels[i].Reset();
		}
	}

	private IEnumerator ResetCoroutine()
	{
		yield return new WaitForSeconds(0.4f);
		_obstacles = new List<AObstacleScript>();
		Reset();
	}

	private void Reset(MagnetoScript magneto)
	{
		_obstacles = new List<AObstacleScript>();
		Reset();
	}

	#endregion

	#region Result
	private void ResultView()
	{
		// Clears placed decor but keeps _obstacles, so the replay can place everything again from
		// scratch.
		Reset();

		// Stopping the previous replay keeps two replays from adding decor and score at the same
		// time.
		if (_resultViewCoroutine != null)
		{
			StopCoroutine(_resultViewCoroutine);
		}

		_resultViewCoroutine = ResultViewCoroutine();
		StartCoroutine(_resultViewCoroutine);
	}

	private void SkipResultView()
	{
		Reset();

		if (_resultViewCoroutine != null)
		{
			StopCoroutine(_resultViewCoroutine);
		}

		int score = 0;

		for (int i = 0; i < _obstacles.Count; i++)
		{
			DecorSpawner(_obstacles[i]);
			score += GetScore(i, _obstacles[i]);
		}
		
		OnScored(_obstacles.Count, score);
	}
	#endregion
    
	private void Glue(MagnetoScript magneto, AObstacleScript obstacle, float timer)
	{
		StartCoroutine(SuckingCoroutine(obstacle));
	}

	#region ResultView

	private IEnumerator ResultViewCoroutine()
	{
		Plugin_Miririo.Instance.LevelEnd();
        Plugin_Miririo.Instance.destroyBanner();

        int score = 0;

		yield return new WaitForSeconds(0.5f);
		
		for (int i = 0; i < _obstacles.Count; i++)
		{
			// Pauses only when a decor piece was actually placed.
			if (DecorSpawner(_obstacles[i]))
			{
				yield return new WaitForSeconds(0.02f);
			}

			score += GetScore(i, _obstacles[i]);
			OnScore(i + 1, score);
		}

		OnScored(_obstacles.Count, score);
		// When offline, the rank view is shown directly; otherwise only the count of collected
		// obstacles is uploaded.
		if (Application.internetReachability== NetworkReachability.NotReachable)
		{
			Debug.Log("nononono");
			StartCoroutine(EndGameScript.egs.RankShow());
		}
		else
		{
			Server_Miririo.Instance.UploadSorce(_obstacles.Count);
		}
	}

	private int GetScore(int counter, AObstacleScript obstacle)
	{
		// The multiplier cycles from 1 to 10 every ten items. Example: Size 2 and counter 13 give
		// ceil(5.2)=6 times 4, which is 24.
		return (Mathf.CeilToInt(obstacle.Size * 2.6f) * Mathf.Min(1 + counter % 10, 10));
	}

	#endregion

	#region Sucking

	private IEnumerator SuckingCoroutine(AObstacleScript obstacle)
	{

		_obstacles.Add(obstacle);
        Debug.Log("nameList+" + obstacle.name );
        // adv_list skips the PlayerPrefs lookup for names already handled this session. ifNew is
        // set only for names with no stored key.
        if (!adv_list.Contains(obstacle.name))
        {
            if (PlayerPrefs.HasKey(obstacle.name))
            {
                Debug.Log("......");
            }
            else
            {
                PlayerPrefs.SetString(obstacle.name, "1");
                adv_list.Add(obstacle.name);
                ifNew = true;
            }
        }

		float timer = 0f;

		// Clamping makes timer equal _suckTime exactly, which ends the loop after a last Lerp with
		// t = 1 that puts the obstacle on this transform.
		while (timer != _suckTime)
		{
			timer = Mathf.Clamp(timer + Time.smoothDeltaTime, 0, _suckTime);
			yield return null;
            obstacle.transform.position = Vector3.Lerp(obstacle.transform.position, transform.position , timer / _suckTime);
		}

		DecorSpawner(obstacle);

        // nowScore holds the number of collected obstacles, not points.
        nowScore = _obstacles.Count;
        Debug.Log("nowScore=" + nowScore);
	}
	#endregion

	public void MoveSpawnPoints()
	{
		// Shifts every level below _current by one unit. Example: a rise from 0 to 2 moves levels
		// 0 and 1, and levels that are already shifted move again on each later rise.
		for (int i = 0; i < _current; i++)
		{
            _levels[i].MoveSpawnPointsForward(1f);
		}
	}

	private bool DecorSpawner(AObstacleScript obstacle)
	{
		// The integer part of Size minus one picks the level index. Example: Size 3.7 gives index
		// 2.
		if (((int)obstacle.Size) - 1 > _current)
		{
			_current = ((int)obstacle.Size) - 1;
			MoveSpawnPoints();
		}

		obstacle.Despawn();
		return _levels[((int)obstacle.Size) - 1].SpawnDecor(obstacle);
	}

	private void OnDrawGizmos()
	{
 		foreach (SphereLevel level in _levels)
		{
			foreach (SpawnGroup group in level.Groups)
			{
				Gizmos.color = group.debugColor;

				foreach (SpawnPointScript spawn in group.SpawnPoints)
				{
					if (spawn != null)
					{
						Gizmos.DrawSphere(spawn.transform.position, 0.05f);
					}
				}
			}
		}
	}
}
