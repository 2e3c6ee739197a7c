/*
 * Places at most one item per call in one of several rectangular areas around this spawner. It
 * chooses an area whose side flag is allowed, a random shift inside that area and a name from
 * _namePool. It then reports the occupied area types to the block through OnSpawnedArea, which
 * Init wires up. A spawner whose only name is "bonus" is gated by the global counters in
 * ABonusScript.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RoadSpawnerScript : ASpawnerScript
{
	/// <summary>
	/// Sizes and offsets are given for an UP leg; on turned legs their x and y are swapped.
	/// </summary>
	[Serializable]
	public class SpawnAreas
	{
		public Vector2 _spawnArea;
        public Vector2 _spawnAreaOffset;
		public SpawnAreaType _type;
	}

    public delegate void SpawnedTypeHandler(SpawnAreaType[] typeSpawned);
    /// <summary>
    /// Starts as an empty delegate, so invoking it before Init is harmless; each Init call adds one
    /// more block.SpawnedRoad subscriber.
    /// </summary>
    private SpawnedTypeHandler OnSpawnedArea = delegate { };

	[SerializeField]
	protected SpawnAreas[] Areas;

    public bool draw = true;
    private BlockDirection _lastDirection;

    public override void Init(DecorPoolScript pool, BlockScript block)
    {
        this._pool = pool;
        OnSpawnedArea += block.SpawnedRoad;
    }

	public override void Respawn(BlockDirection direction, int i, bool spawnLeftTop, bool spawnLeftBottom, bool spawnRightTop, bool spawnRightBottom, bool force)
	{
        _testList.Clear();

        _lastDirection = direction;
		float chance = UnityEngine.Random.Range(0f, 1f);
		
		// A bonus-only spawner counts every Respawn call in gBonusIndex, even when the chance roll
		// fails.
		if (_namePool.Length == 1)
		{
			if (_namePool[0] == "bonus")
			{
				ABonusScript.gBonusIndex++;
			}
		}
		
		if (chance <= _spawnChancePercent)
		{
			Spawn(direction, spawnLeftTop, spawnLeftBottom, spawnRightTop, spawnRightBottom, force);
		}

	}
	
	void Spawn(BlockDirection direction, bool spawnLeftTop, bool spawnLeftBottom, bool spawnRightTop, bool spawnRightBottom, bool force)
	{
		if (_namePool.Length == 1)
		{
			if (_namePool[0] == "bonus")
			{
				// Proceeds only when gBonusIndex has reached gSpawnRound and no bonus is flagged
				// as respawned; with 10 pooled blocks, that is 20 counted calls.
				if (ABonusScript.gSpawnRound > ABonusScript.gBonusIndex || ABonusScript.gBonusRespawned)
				{
					return;
				}
			}
		}
		
		bool isSpawned = false;
		int k = 0;

        // j is incremented before each test, so the first area checked is the one after the random
        // start, and k allows each area one check.
        int j = UnityEngine.Random.Range(0, Areas.Length);

        do
        {
            j = (j + 1) % Areas.Length;

            isSpawned = Areas[j]._type == SpawnAreaType.LEFT_TOP && spawnLeftTop ||
                        Areas[j]._type == SpawnAreaType.LEFT_BOTTOM && spawnLeftBottom ||
                        Areas[j]._type == SpawnAreaType.RIGHT_TOP && spawnRightTop ||
                        Areas[j]._type == SpawnAreaType.RIGHT_BOTTOM && spawnRightBottom;

            k++;

        } while (k < Areas.Length && !isSpawned);

        if (!isSpawned)
            return;

		// Swapping keeps the area aligned with the road on LEFT and RIGHT legs.
		float x = _lastDirection != BlockDirection.UP ? Areas[j]._spawnArea.y : Areas[j]._spawnArea.x;
		float z = _lastDirection != BlockDirection.UP ? Areas[j]._spawnArea.x : Areas[j]._spawnArea.y;

        // Range(-x, x) / 2 keeps the shift within ±x/2: an area of (4, 6) on an UP leg gives x in
        // [-2, 2] and z in [-3, 3].
        Vector3 randShift = new Vector3(UnityEngine.Random.Range(-x, x) / 2, 0, UnityEngine.Random.Range(-z, z) / 2);

        int i = UnityEngine.Random.Range(0, _namePool.Length);
        int p = i;

        bool isSpawnedObject = false;

        string name = string.Empty;
        do
        {
            name = _namePool[p];

            // When forced, "coin" is skipped; continue jumps to the loop test, so if only coins
            // remain the loop ends when p wraps back to i.
            if (force && name == "coin")
            {
                p = (p + 1) % _namePool.Length;
                continue;
            }

            Vector3 fixedOffset = new Vector3(_lastDirection != BlockDirection.UP ? Areas[j]._spawnAreaOffset.y : Areas[j]._spawnAreaOffset.x, 0, _lastDirection != BlockDirection.UP ? Areas[j]._spawnAreaOffset.x : Areas[j]._spawnAreaOffset.y);

            isSpawnedObject = _pool.SpawnDecor(name, transform.position + fixedOffset + randShift, Quaternion.identity, direction);

            if (!isSpawnedObject)
            {
                p = (p + 1) % _namePool.Length;
            }
            else
            {
                TestPair pp = new TestPair();
                pp.position = transform.position + fixedOffset + randShift;
                pp.label = string.Format("{0} [{1}: {2}]", name, gameObject.name, Areas[j]._type);
                _testList.Add(pp);
            }
        } while (!isSpawnedObject && p != i);


        if (isSpawnedObject)
        {
            List<SpawnAreaType> typeList = new List<SpawnAreaType>();
            typeList.Add(Areas[j]._type);

            // A car takes both areas on its side, so both are reported.
            if (name == "car")
            {
                typeList.Clear();
                if (Areas[j]._type == SpawnAreaType.LEFT_BOTTOM ||
                    Areas[j]._type == SpawnAreaType.LEFT_TOP)
                {
                    typeList.Add(SpawnAreaType.LEFT_BOTTOM);
                    typeList.Add(SpawnAreaType.LEFT_TOP);
                }
                else
                {
                    typeList.Add(SpawnAreaType.RIGHT_BOTTOM);
                    typeList.Add(SpawnAreaType.RIGHT_TOP);
                }
            }

            OnSpawnedArea(typeList.ToArray());

            if (_namePool.Length == 1 && _namePool[0] == "bonus")
            {
                // Resetting the counter makes the bonus wait another gSpawnRound counted calls.
                ABonusScript.gBonusIndex = 0;
            }
        }
    }

    /// <summary>
    /// Records the position and a label for each item placed by the latest Respawn.
    /// </summary>
    private class TestPair
    {
        public Vector3 position;
        public string label;
    }

    private List<TestPair> _testList = new List<TestPair>();
}
