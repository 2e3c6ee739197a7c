/*
 * Places decor at the given point, trying names cyclically from a random start until one spawns.
 * Unlike the base Spawn, it ignores SpawnLeft, SpawnRight and the left flag.
 */
using UnityEngine;

public class PavementSpawnerScript : SpawnerScript
{

    protected override void Spawn(Transform spawn, bool left = true)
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

            isSpawned = _pool.SpawnDecor(name, spawn); 

            if (!isSpawned)
            {
                j = (j + 1) % _namePool.Length;
            }

        } while (!isSpawned && j != i);
    }
}
