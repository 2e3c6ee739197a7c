/*
 * Tracks one decor slot: the size of the decor placed there and a score that jumps to 10 when
 * filled and drops on every query. Recently filled points therefore lose to empty or older ones
 * when the lowest score is chosen. Reset restores the starting local position and despawns glued
 * children.
 */
using UnityEngine;

public class SpawnPointScript : MonoBehaviour
{
	private AObjectScript _decor;
	private float _currentSize;
	private float _spawnChances = 10f;
	private float _spawnPossibility;
	private Vector3 _initPosition;

	private void Awake()
	{
		_initPosition = transform.localPosition;
	}

	public void Reset()
	{
		_spawnChances = 10f;

		_decor = null;
		_currentSize = 0;
		_spawnPossibility = 0;
		transform.localPosition = _initPosition;
		Detach();
	}

    public AObjectScript Decor
	{
		get { return _decor; }
		set
		{
			_decor = value;
		}
	}

	public float CurrentSize
	{
		get { return _currentSize; }
		set
		{
			// Filling the point sets its score to _spawnChances, which is 10 unless changed.
			_spawnPossibility = _spawnChances;
			_currentSize = value;
		}
	}

	public float SpawnPossibility
	{
		get 
		{
			// Each read lowers the stored value by 0.1 and adds a random amount from 0 to 2.5.
			// Example: a point just filled reads between 9.9 and 12.4.
			_spawnPossibility -= _spawnChances / 100;

			return _spawnPossibility + Random.Range(0, _spawnChances / 4);
		}
        
	}

	public void Detach()
	{
        GluedObjectScript[] datachildren = this.GetComponentsInChildren<GluedObjectScript>();
        foreach (GluedObjectScript datachild in datachildren)
        {
            datachild.Despawn();
            datachild.PutBack();
         }

	}

	public void MoveSpawnPointForward(float shift)
	{
		// Shifts accumulate with each call until Reset restores the starting position.
		transform.localPosition += transform.forward * shift;
	}
}
