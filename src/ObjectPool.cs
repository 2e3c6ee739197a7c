/*
 * Hands out and takes back pooled objects, choosing the next one at random from those not in use.
 * _pool holds every registered object and _availableObjects the ones not handed out. _seed indexes
 * the available list; it is re-rolled after each take and stepped forward by SkipObject. The
 * filtered getters walk the available list from _seed, wrapping round, and return the first object
 * whose score range (and height, for buildings) fits, or null after a full lap. AddObject takes an
 * object back only if it belongs to this pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool<T> where T : AObjectScript
{

    protected List<T> _availableObjects;
    protected IList<T> _pool;
    /// <summary>
    /// Number of objects handed out; _currentUsed &lt; _pool.Count is the test for whether any
    /// object is available.
    /// </summary>
    protected int _currentUsed;
    private int _seed = 0;


    public ObjectPool(IList<T> objects)
    {
        _pool = objects;
        // The available list is a copy, so taking objects does not shrink the pool list.
        _availableObjects = new List<T>(_pool);
    }

    public ObjectPool()
    {
        _pool = new List<T>();
        _availableObjects = new List<T>();
    }

    public int CurrentUsed
    {
        get
        {
            return _currentUsed;
        }
    }

    public void AddToPool(T obj)
    {
        // Duplicates are ignored, so the two lists stay in step.
        if (_pool.Contains(obj) || _availableObjects.Contains(obj))
            return;
        _pool.Add(obj);
        _availableObjects.Add(obj);
    }

    public T GetObject()
    {
        if (_currentUsed < _pool.Count)
        {
            _currentUsed++;
            T tmp = _availableObjects[_seed];
            _availableObjects.Remove(tmp);
            // Picks the next candidate now, so GetObjectSize can report its height before it is
            // taken; once the list is empty, Random.Range(0, 0) gives 0.
            _seed = Random.Range(0, _availableObjects.Count);
            return tmp;

        }

        return null;
    }

    public T GetObject( int score)
    {
        if (_currentUsed < _pool.Count)
        {
            // Example: with four available objects and _seed 2, the candidates checked are 2, 3, 0
            // and 1, stopping when _seed comes back to 2.
            int startCounter = _seed;
            do
            {
                T tmp = _availableObjects[_seed];


                AObstacleScript ostacle = tmp as AObstacleScript;
                if (ostacle != null)
                {
                    if (ostacle.minPointsToSpawn <= score && ostacle.maxPointsToSpawn >= score)
                    {
                        _currentUsed++;
                        _availableObjects.Remove(tmp);
                        _seed = Random.Range(0, _availableObjects.Count);
                        return tmp;
                    }
                    else
                    {
                        SkipObject();
                    }
                }
                else
                {
                    _currentUsed++;
                    _availableObjects.Remove(tmp);
                    _seed = Random.Range(0, _availableObjects.Count);

                    return tmp;
                }


            }
            while (startCounter != _seed);

        }

        return null;
    }

    public T GetBuildingObjectByHeight( float maxHeight, int score)
    {
        if (_currentUsed < _pool.Count)
        {
            int startCounter = _seed;
            do
            {
                T tmp = _availableObjects[_seed];


                BuildingScript building = tmp as BuildingScript;
                if (building != null)
                {
                    if (tmp.Height <= maxHeight && building.minPointsToSpawn <= score && building.maxPointsToSpawn >= score)
                    {
                        _currentUsed++;
                        _availableObjects.Remove(tmp);
                        _seed = Random.Range(0, _availableObjects.Count);
                        return tmp;
                    }
                    else
                    {
                        SkipObject();
                    }
                }
                else
                {
                    SkipObject();
                }

            }
            while (startCounter != _seed);

        }
        return null;
    }

    public T GetBuildingObject(int score)
    {
        if (_currentUsed < _pool.Count)
        {
            int startCounter = _seed;
            do
            {
                T tmp = _availableObjects[_seed];


                BuildingScript building = tmp as BuildingScript;
                if (building != null)
                {
                    if (building.minPointsToSpawn <= score && building.maxPointsToSpawn >= score)
                    {
                        _currentUsed++;
                        _availableObjects.Remove(tmp);
                        _seed = Random.Range(0, _availableObjects.Count);
                        return tmp;
                    }
                    else
                    {
                        SkipObject();
                    }
                }
                else
                {
                    SkipObject();
                }

            }
            while (startCounter != _seed);

        }
        return null;
    }

    public bool AddObject(T obj)
    {
        // Rejects objects from another pool and objects already returned, and refuses when nothing
        // is out, so _currentUsed cannot go negative.
        if (!_pool.Contains(obj) ||
            _availableObjects.Contains(obj) ||
            _currentUsed == 0)
            return false;

        _availableObjects.Add(obj);
        _currentUsed--;
        return true;
    }

    public float GetObjectSize()
    {
        if (_currentUsed < _pool.Count)
        {
            // Height of the object the next unfiltered GetObject would return; 0 when all objects
            // are in use.
            return _availableObjects[_seed].Height;

        }

        return 0;
    }

    public void SkipObject()
    {
        // Wraps to the start of the available list; the modulo divides by its count, so at least
        // one object must be available.
        _seed = (_seed + 1) % _availableObjects.Count;
    }

}
