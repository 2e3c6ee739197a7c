/*
 * Holds one set of spawn points and places decor on one of them through the shared glued-object
 * pool. The decor is glued to the chosen point and to the table transform given in Init, which
 * must run before SpawnDecor. Avg gives the mean filled size, which the level uses to pick a
 * group.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class SpawnGroup
{
	public Color debugColor;
	
	[SerializeField] private List<SpawnPointScript> _spawnPoints;

	private GluedPoolScript _pool;
	private Transform _transform;

	public void Init(Transform transform, GluedPoolScript pool)
	{
		_transform = transform;
		_pool = pool;
	}

	public IList<SpawnPointScript> SpawnPoints
	{
		get { return _spawnPoints.AsReadOnly(); }
	}

	public float Avg
	{
		get
		{
			float sum = 0;
			
			for (int i = 0; i < _spawnPoints.Count; i++)
			{
				sum += _spawnPoints[i].CurrentSize;
			}

			// With no spawn points this is 0/0, which is NaN. NaN fails every comparison, so
			// SphereLevel never selects such a group by its average.
			return sum / _spawnPoints.Count;
		}
	}

	public bool SpawnDecor(AObstacleScript obstacle)
	{
		GluedObjectScript decor;
		int index = GetSpawnPoint(obstacle.Size);

		// Returns false when no point qualifies or when the pool cannot provide an object for the
		// tag.
		if (index != -1)
		{
			if (_pool.Spawn(obstacle.TypeTag, _spawnPoints[index].transform, out decor))
			{
				decor.Glue(_spawnPoints[index].transform, _transform);
				_spawnPoints[index].Decor = decor;
				_spawnPoints[index].CurrentSize = obstacle.Size;
				return true;
			}
		}

		return false;
	}

	public void MoveSpawnPointsForward(float shift)
	{
		for (int i = 0; i < _spawnPoints.Count; i++)
		{
			_spawnPoints[i].MoveSpawnPointForward(shift);
		}
	}

	public void Reset()
	{
		for (int i = 0; i < _spawnPoints.Count; i++)
		{
			_spawnPoints[i].Reset();
		}
	}

	private int GetSpawnPoint(float obstacleSize)
	{
		// Shuffling reorders the serialized list, so equal scores are resolved randomly. Each
		// SpawnPossibility read also lowers that point's stored value.
		Helper.Shuffle(_spawnPoints);

		int index = -1;
		// Points scoring 100 or more are never picked; if no point scores below 100, -1 is
		// returned.
		float min = 100;

		for (int i = 0; i < _spawnPoints.Count; i++)
		{
			float possibility = _spawnPoints[i].SpawnPossibility;
			if (min > possibility)
			{
				index = i;
				min = possibility;
			}
		}
		return index;
	}
}
