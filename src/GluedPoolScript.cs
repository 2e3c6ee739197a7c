/*
 * Pools GluedObjectScript objects by SubtypeTag and places them on request. Start registers every
 * inspector object under its SubtypeTag, not under its group name, and subscribes to its
 * OnOffScreen so Invisible returns it to the pool name recorded in _mapper at spawn time. Both
 * pre-start and the result screen schedule a reset 0.4 seconds later, which parks and hides all
 * objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GluedPoolScript : MonoBehaviour
{
	[SerializeField]
	ObjectPool[] _objects;
	
	[Serializable]
	public class ObjectPool
	{
		public string name;
		public GluedObjectScript[] objects;
	}
	
	private Dictionary<string, ObjectPool<GluedObjectScript>> _pool = new Dictionary<string, ObjectPool<GluedObjectScript>>();
    private PoolItemsMapper _mapper = new PoolItemsMapper();
	
	// Use this for initialization
	void Start () 
	{
		// Runs in Start, after Awake has subscribed the reset handlers; group names are not used
		// as keys.
		for (int i = 0; i < _objects.Length; i++)
		{
			for (int j = 0; j < _objects[i].objects.Length; j++)
			{
				AddToPool(_objects[i].objects[j]);
			}
		}
	}
	
	void Awake()
	{
		MagnetoScript.OnPreStart += Restart;
		ResultScript.OnResultShow += Restart;
	}
	
	void OnDestroy()
	{
		MagnetoScript.OnPreStart -= Restart;
		ResultScript.OnResultShow -= Restart;
	}
	
	void Restart(MagnetoScript magneto)
	{
		// The reset runs 0.4 seconds after the event, through a coroutine.
		StartCoroutine(ResetCoroutine());
	}
	
	IEnumerator ResetCoroutine()
	{
		yield return new WaitForSeconds(0.4f);
		Restart();
	}

	void Restart()
	{
		for (int i = 0; i < _objects.Length; i++)
		{
			for (int j = 0; j < _objects[i].objects.Length; j++)
			{
				_objects[i].objects[j].transform.position = new Vector3(-100, _objects[i].objects[j].transform.position.y, -100);
				_objects[i].objects[j].gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Creates the pool for a tag on first use, so objects sharing a tag share a pool.
	/// </summary>
	public void AddToPool(GluedObjectScript obj)
	{
		if (!_pool.ContainsKey(obj.SubtypeTag))
		{
			_pool[obj.SubtypeTag] = new ObjectPool<GluedObjectScript>();
		}
        
		_pool[obj.SubtypeTag].AddToPool(obj);
		obj.OnOffScreen += Invisible;
	}
	
	void Invisible(AObjectScript obj)
    {
        obj.IsEnabled = false;
		// The cast holds because only GluedObjectScript objects subscribe through AddToPool.
		_pool[_mapper.GetNameFromMapper(obj)].AddObject((GluedObjectScript)obj);

        obj.gameObject.SetActive(false);
	}
	
	public bool Spawn(string name, Vector3 spawnPoint, Quaternion rotation, out GluedObjectScript obj)
	{
		obj = null;

		// An unknown name prints a message and fails, where DecorPoolScript would throw.
		if (!_pool.ContainsKey(name))
		{
            print("nie ma obiektu " + name + " w doklejanych obiektach");
			return false;
		}
		
		obj = _pool[name].GetObject();
		if (obj == null)
		{
			return false;
		}
		
		obj.IsEnabled = true;
		
		obj.gameObject.SetActive(true);
		obj.transform.rotation = rotation;
		
		obj.Respawn(spawnPoint, false);
        _mapper.AddItemToMapper(name, obj);
		
		return true;
	}
	
	public bool Spawn(string name, Vector3 spawnPoint, Quaternion rotation)
	{
		GluedObjectScript obj;
		
		return Spawn(name, spawnPoint, rotation, out obj);
	}
	
	public bool Spawn(string name, Transform spawnPlace, out GluedObjectScript obj)
	{
        // A null place or a null or empty name fails without touching the pools.
        if (spawnPlace == null || string.IsNullOrEmpty(name))
        {
			obj = null;
            return false;
        }
        return Spawn(name, spawnPlace.position, spawnPlace.rotation, out obj);
	}
	
	public bool Spawn(string name, Transform spawnPlace)
	{
        if (spawnPlace == null)
        {
            return false;
        }
		
		GluedObjectScript obj;
		
        return Spawn(name, spawnPlace.position, spawnPlace.rotation, out obj);
	}
	
	public bool Spawn(string name, Transform spawnPlace, float maxHeight)
	{
        if (spawnPlace == null || !_pool.ContainsKey(name))
        {
            return false;
        }

		GluedObjectScript obj = _pool[name].GetObject();
		if (obj == null)
		{
			return false;
		}

		// A taken object that is too tall goes back to its pool and the call fails; no other
		// object is tried.
		if (obj.Height > maxHeight)
		{
			_pool[name].AddObject(obj);
			return false;
		}

        obj.IsEnabled = true;

        obj.gameObject.SetActive(true);
        obj.transform.rotation = spawnPlace.rotation;
        
        obj.Respawn(spawnPlace.position, false);
        _mapper.AddItemToMapper(name, obj);

        return true;
	}
}
