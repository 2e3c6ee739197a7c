/*
 * Places buildings at a left and a right point, each side with its own roll against
 * _spawnChancePercent. On the first block of a leg (i == 1) the right side is skipped. The
 * exception is when the previous call on this spawner was RIGHT and this one is UP: then the left
 * side is skipped and the right is allowed. _prev keeps the direction of the previous call for
 * that check.
 */
using UnityEngine;

public class BuildingSpawnerScript : ASpawnerScript
{
	[SerializeField]
	private Transform _leftSpawnPoint;
	
	[SerializeField]
	private Transform _rightSpawnPoint;

	[SerializeField]
	private float _maxHeight = 20f;
	
	private BlockDirection _prev;
	
	public override void Respawn(BlockDirection direction, int i, bool spawnLeftTop, bool spawnLeftBottom, bool spawnRightTop, bool spawnRightBottom, bool force)
	{
		float chance = UnityEngine.Random.Range(0f, 1f);

		if (!((i == 1 && _prev == BlockDirection.RIGHT) && direction == BlockDirection.UP))
		{
			if (chance <= _spawnChancePercent)
			{
				Spawn(_leftSpawnPoint, true);
			}
		}

		chance = UnityEngine.Random.Range(0f, 1f);
		if (i != 1 || (_prev == BlockDirection.RIGHT && direction == BlockDirection.UP))
		{
			if (chance <= _spawnChancePercent)
			{
				Spawn(_rightSpawnPoint, false);
			}
		}

		_prev = direction;
			
	}

	/// <summary>
	/// Starts at a random name and tries each name once, in cyclic order, until the pool places
	/// one. The left side has no height limit; the right side is capped at _maxHeight.
	/// </summary>
	protected virtual void Spawn(Transform spawn, bool left)
	{
		if (_namePool.Length == 0)
		{
			return;
		}
        int i = UnityEngine.Random.Range(0, _namePool.Length);
        int j = i;

        bool isSpawned = false;
        do
        {
            string name = _namePool[j];

			if (left)
			{
				isSpawned = _pool.SpawnBuilding(name, spawn); 	
			}
			else
			{
				isSpawned = _pool.SpawnBuilding(name, spawn, _maxHeight);
			}

            if (!isSpawned)
            {
                j = (j + 1) % _namePool.Length;
            }

        } while (!isSpawned && j != i);
	}
}
