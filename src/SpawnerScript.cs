/*
 * Places decor at a left and a right point on each Respawn, with an independent roll per side and
 * only on sides whose SpawnLeft or SpawnRight is set. When just one side is enabled, the chance is
 * halved. Spawn tries names cyclically from a random start until the pool places one.
 */
using UnityEngine;

public class SpawnerScript : ASpawnerScript
{
    [SerializeField]
    private Transform _leftSpawnPoint;
    
    [SerializeField]
    private Transform _rightSpawnPoint;

    public override void Respawn(BlockDirection direction, int i, bool spawnLeftTop, bool spawnLeftBottom, bool spawnRightTop, bool spawnRightBottom, bool force)
    {
        float chance = UnityEngine.Random.Range(0f, 1f);

        // A _spawnChancePercent of 0.6 becomes 0.3 when only one side is enabled.
        float newChance = SpawnRight && SpawnLeft ? _spawnChancePercent : _spawnChancePercent * 0.5f;

        if (SpawnLeft && chance <= newChance)
        {
            Spawn(_leftSpawnPoint, true);
        }
        chance = UnityEngine.Random.Range(0f, 1f);
        if (SpawnRight && chance <= newChance)
        {
            // The right side passes true as well; both branches of Spawn make the same SpawnDecor
            // call, so the flag does not change the result.
            Spawn(_rightSpawnPoint, true);
        }

    }

    protected virtual void Spawn(Transform spawn, bool left = true)
    {
        // Nothing is placed with no names or with both sides disabled.
        if (_namePool.Length == 0 || (!SpawnLeft && !SpawnRight))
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
                isSpawned = _pool.SpawnDecor(name, spawn);
            }
            else
            {
                isSpawned = _pool.SpawnDecor(name, spawn);
            }

            if (!isSpawned)
            {
                j = (j + 1) % _namePool.Length;
            }

        } while (!isSpawned && j != i);
    }
}
