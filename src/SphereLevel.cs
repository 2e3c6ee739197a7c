/*
 * Holds the spawn groups of one size tier and passes Init, Reset and forward shifts on to each
 * group. Decor goes to the group with the lowest average filled size.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SphereLevel
{
	[SerializeField] private List<SpawnGroup> _groups;

	public void Init(Transform transform, GluedPoolScript pool)
	{
		for (int i = 0; i < _groups.Count; i++)
		{
			_groups[i].Init(transform, pool);
		}
	}

	public IList<SpawnGroup> Groups
	{
		get { return _groups.AsReadOnly(); }
	}
	
	public bool SpawnDecor(AObstacleScript obstacle)
	{
        int index = 0;

		// If no group averages below 10, index stays 0 and the first group is used.
		float min = 10;

		for (int i = 0; i < _groups.Count; i++)
		{
			if (min > _groups[i].Avg)
			{
				index = i;
				min = _groups[i].Avg;
			}
		}

        return _groups[index].SpawnDecor(obstacle);
	}

	public void MoveSpawnPointsForward(float shift)
	{
		for (int i = 0; i < _groups.Count; i++)
		{
			_groups[i].MoveSpawnPointsForward(shift);
		}
	}

	public void Reset()
	{
		for (int i = 0; i < _groups.Count; i++)
		{
			_groups[i].Reset();
		}
	}
}
