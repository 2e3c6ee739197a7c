/*
 * Keeps named pools of decor objects, built from inspector groups, and places them on request. The
 * spawn methods take an object from the pool by name and current score, activate it, rotate it,
 * Respawn it at the position and record its name in _mapper. When the object reports off-screen,
 * DecorInvisible looks up that name and returns the object to the same pool. The direction of the
 * latest corner from DirectionBlockScript is cached for directional decor, Restart parks and hides
 * everything on pre-start, and with _activateAvoider set each spawned item is passed to _avoider.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DecorPoolScript : MonoBehaviour
{
	[SerializeField]
	private SpawnAvoider _avoider;

	[SerializeField]
	private bool _activateAvoider;

	[SerializeField]
	private ObjectPool[] _decors;
	
	/// <summary>
	/// Inspector group whose name becomes the key in _pool; a repeated name replaces the earlier
	/// group's pool.
	/// </summary>
	[Serializable]
	public class ObjectPool
	{
		public string name;
		public AObjectScript[] objects;
	}
	
	/// <summary>
	/// Looked up with the Dictionary indexer, so an unknown name throws KeyNotFoundException in
	/// these methods.
	/// </summary>
	private Dictionary<string, ObjectPool<AObjectScript>> _pool = new Dictionary<string, ObjectPool<AObjectScript>>();
    /// <summary>
    /// Remembers which pool name each spawned object came from, so DecorInvisible can return it.
    /// </summary>
    private PoolItemsMapper _mapper = new PoolItemsMapper();
    /// <summary>
    /// Yaw for _lastDirection, updated whenever a corner block respawns.
    /// </summary>
    private Quaternion _rotation = Quaternion.identity;
    private BlockDirection _lastDirection;
	
	void Awake()
	{
		DirectionBlockScript.OnBlockRespawned += RotationChanged;
		MagnetoScript.OnPreStart += Restart;
		MagnetoScript.OnObstacleGlued += ChangeSizeForAvioder;
		
		for (int i = 0; i < _decors.Length; i++)
		{
			ObjectPool group = _decors[i];
			
			_pool[group.name] = new ObjectPool<AObjectScript>(group.objects);

			for (int j = 0; j < group.objects.Length; j++)
			{
				group.objects[j].OnOffScreen += DecorInvisible;
			}
		}
	}
	
	void OnDestroy()
	{
		DirectionBlockScript.OnBlockRespawned -= RotationChanged;
		MagnetoScript.OnObstacleGlued -= ChangeSizeForAvioder;
		MagnetoScript.OnPreStart -= Restart;
	}
	
	void Restart(MagnetoScript magneto)
	{
        _rotation = Quaternion.identity;
        _lastDirection = BlockDirection.UP;

		for (int i = 0; i < _decors.Length; i++)
		{
			for (int j = 0; j < _decors[i].objects.Length; j++)
			{
				// Parks each object at x and z of -100, keeping its height, and deactivates it.
				_decors[i].objects[j].transform.position = new Vector3(-100, _decors[i].objects[j].transform.position.y, -100);
				_decors[i].objects[j].gameObject.SetActive(false);
			}
		}
	}

    void RotationChanged(DirectionBlockScript block)
    {
        _lastDirection = block.Direction;
        _rotation = RotationByDirection(_lastDirection);
    }

    /// <summary>
    /// LEFT gives a -90° yaw, RIGHT +90°, and any other direction no turn.
    /// </summary>
    Quaternion RotationByDirection(BlockDirection direction)
    {
        if (direction == BlockDirection.LEFT)
        {
            return Quaternion.Euler(0, -90f, 0);
        }
        else if (direction == BlockDirection.RIGHT)
        {
            return Quaternion.Euler(0, 90f, 0);
        }

        return Quaternion.identity;
    }

	void DecorInvisible(AObjectScript obj)
    {
        obj.IsEnabled = false;
		_pool[_mapper.GetNameFromMapper(obj)].AddObject(obj);

        obj.gameObject.SetActive(false);
	}

    /// <summary>
    /// Uses the given rotation as it is, with no direction turn.
    /// </summary>
    bool SpawnDecor(string name, Vector3 spawnPoint, Quaternion rotation, out AObjectScript obj)
    {
		obj = _pool[name].GetObject(GameStateSingleton.Instance.CurrentScore);
        if (obj == null)
        {
            return false;
        }

        obj.gameObject.SetActive(true);
		
        obj.IsEnabled = true;
        obj.transform.rotation = rotation;
        
        obj.Respawn(spawnPoint, false);
        _mapper.AddItemToMapper(name, obj);
		
		if (_activateAvoider)
		{
			_avoider.InspectSpawnedItem(obj, name);
		}
		
        return true;
    }

    bool SpawnDecor(string name, Transform spawnPlace, out AObjectScript obj)
    {
        if (spawnPlace == null || string.IsNullOrEmpty(name))
        {
			obj = null;
            return false;
        }
        return SpawnDecor(name, spawnPlace.position, spawnPlace.rotation, out obj);
    }

    /// <summary>
    /// Composes the given rotation with the yaw for the direction: the cached one when it matches
    /// the last corner, otherwise one computed from the direction.
    /// </summary>
    public bool SpawnDecor(string name, Vector3 spawnPoint, Quaternion rotation, BlockDirection direction)
    {
        AObjectScript obj = _pool[name].GetObject(GameStateSingleton.Instance.CurrentScore);
        if (obj == null)
        {
            return false;
        }

        obj.IsEnabled = true;

        obj.gameObject.SetActive(true);
        if (direction == _lastDirection)
        {
            obj.transform.rotation = rotation * _rotation;
        }
        else
        {
            obj.transform.rotation = rotation * RotationByDirection(direction);
        }

        obj.Respawn(spawnPoint, false);
        _mapper.AddItemToMapper(name, obj);
		
		if (_activateAvoider)
		{
			_avoider.InspectSpawnedItem(obj, name);
		}

        return true;
    }

    public bool SpawnDecor(string name, Transform spawnPlace)
    {
        if (spawnPlace == null)
        {
            return false;
        }

        AObjectScript obj;

        return SpawnDecor(name, spawnPlace.position, spawnPlace.rotation, out obj);
    }
	
	/// <summary>
	/// Picks the object through GetBuildingObjectByHeight, which is given maxHeight and the score.
	/// </summary>
	public bool SpawnBuilding(string name, Transform spawnPlace, float maxHeight)
    {
        if (spawnPlace == null)
        {
            return false;
        }

        AObjectScript obj = _pool[name].GetBuildingObjectByHeight(maxHeight, GameStateSingleton.Instance.CurrentScore);
        if (obj == null)
        {
            return false;
        }

        obj.IsEnabled = true;

        obj.gameObject.SetActive(true);

        obj.transform.rotation = spawnPlace.rotation;

        obj.Respawn(spawnPlace.position, false);
        _mapper.AddItemToMapper(name, obj);
		
		if (_activateAvoider)
		{
			_avoider.InspectSpawnedItem(obj, name);
		}

        return true;
    }

    public bool SpawnBuilding(string name, Transform spawnPlace)
    {
        if (spawnPlace == null)
        {
            return false;
        }

        AObjectScript obj = _pool[name].GetBuildingObject(GameStateSingleton.Instance.CurrentScore);
        if (obj == null)
        {
            return false;
        }

        obj.IsEnabled = true;

        obj.gameObject.SetActive(true);

        obj.transform.rotation = spawnPlace.rotation;

        obj.Respawn(spawnPlace.position, false);
        _mapper.AddItemToMapper(name, obj);
		
		if (_activateAvoider)
		{
			_avoider.InspectSpawnedItem(obj, name);
		}

        return true;
    }
	
	/// <summary>
	/// Both methods only forward to the named pool.
	/// </summary>
	public float GetObjectSize(string name)
	{
		return _pool[name].GetObjectSize();
	}
	
	public void SkipObject(string name)
	{
		_pool[name].SkipObject();
	}
	
    /// <summary>
    /// Only the player size is forwarded, and only while the avoider is active.
    /// </summary>
    void ChangeSizeForAvioder(MagnetoScript magneto, AObstacleScript obstacle, float timer)
    {
		if (_activateAvoider)
		{
			_avoider.PlayerSize = magneto.CurrentSize;
		}
    }
}
