/*
 * Despawns registered objects once they fall behind a cutoff line measured from this object's
 * position, checking every 0.05 s in a coroutine started in Awake. The cutoff follows the
 * direction taken from triggered direction blocks: z for UP, and x on the plus or minus side for
 * LEFT and for any other direction. Movable objects and static decor, blocks and direction blocks
 * are kept in two lists. The pre-start event despawns and clears only the movable list and sets
 * the direction back to UP. Continue and ad events remove movable objects other than shields,
 * magnets and coins after 0.2 s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InvisibleOffsetScript : MonoBehaviour
{
	[SerializeField] private float _zOffset;
	[SerializeField] private float _xOffset;
	
	private List<AObjectScript> _objects = new List<AObjectScript>();
	private List<AObjectScript> _staticObjects = new List<AObjectScript>();
	private BlockDirection _direction;
	
	/// <summary>
	/// Found lazily by Instance and cleared in OnDestroy, so the next access searches the scene
	/// again.
	/// </summary>
	private static InvisibleOffsetScript gInstance;

	#region Instance
	public static InvisibleOffsetScript Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = FindObjectOfType<InvisibleOffsetScript>();
			}

			return gInstance;
		}
	}
	#endregion

	#region Initialization
	private void Awake()
	{
		DirectionBlockScript.OnDirectionBlockTriggered += ChangeOffsetPlane;
		AdScript.OnWatchAdStarted += ClearRoad;
		SmallContinueScript.OnPayCoinsToContinue += ClearRoad;
		AdScript.OnWatchAdToContinue += ClearRoad;

		MagnetoScript.OnPreStart += Reset;

		// Nothing stops this loop, so it runs for as long as the component exists.
		StartCoroutine(UpdateCoroutine());
	}

	private void OnDestroy()
	{
		MagnetoScript.OnPreStart -= Reset;
		SmallContinueScript.OnPayCoinsToContinue -= ClearRoad;
		AdScript.OnWatchAdToContinue -= ClearRoad;
		AdScript.OnWatchAdStarted -= ClearRoad;
		DirectionBlockScript.OnDirectionBlockTriggered -= ChangeOffsetPlane;

		gInstance = null;
	}
	#endregion

	private IEnumerator UpdateCoroutine()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.05f);
			
			for (int i = 0; i < _objects.Count; i++)
			{
				// Despawned objects stay in the list, so the IsEnabled check keeps Despawn from
				// being called on them again on later ticks.
				if (_objects[i].IsEnabled && IsOffset(_objects[i].transform))
				{
					_objects[i].Despawn();
				}
			}

			for (int i = 0; i < _staticObjects.Count; i++)
			{
				if (_staticObjects[i].IsEnabled && IsOffset(_staticObjects[i].transform))
				{
					_staticObjects[i].Despawn();
				}
			}
		}
	}

	private void Reset(MagnetoScript magneto)
	{
		for (int i = 0; i < _objects.Count; i++)
		{
			_objects[i].Despawn();
		}
		_objects.Clear();

		_direction = BlockDirection.UP;
	}

	private bool IsOffset(Transform t)
	{
		if (_direction == BlockDirection.UP)
		{
			// Example: with own z 10 and _zOffset -5 the cutoff is z 5, so an object at z 4 counts
			// as passed.
			return (transform.position.z + _zOffset) > t.position.z;
		}
		else if(_direction == BlockDirection.LEFT)
		{
			return (transform.position.x + _xOffset) < t.position.x;
		}
        else
        {
            return (transform.position.x - _xOffset) > t.position.x;
        }
	}

	public void Register(AObjectScript obj)
	{
		// Repeated registration is ignored, so each object appears at most once in its list.
		if (_objects.Contains(obj)) return;

		_objects.Add(obj);
	}

	public void Register(DecorScript decor)
	{
		if (_staticObjects.Contains(decor)) return;

		_staticObjects.Add(decor);
	}

	public void Register(BlockScript block)
	{
		if (_staticObjects.Contains(block)) return;

		_staticObjects.Add(block);
	}

	public void Register(DirectionBlockScript directionBlock)
	{
		if (_staticObjects.Contains(directionBlock)) return;

		_staticObjects.Add(directionBlock);
	}

	private void ChangeOffsetPlane(DirectionBlockScript block)
	{
		_direction = block.Direction;
	}

	private void ClearRoad()
	{
		StartCoroutine(Clear());
	}

	private IEnumerator Clear()
	{
		// Runs 0.2 s after the continue or ad event rather than at once.
		yield return new WaitForSeconds(0.2f);

		for (int i = 0; i < _objects.Count; i++)
		{
			if (!_objects[i].GetComponent<ShieldScript>()
			 && !_objects[i].GetComponent<MagnetScript>()
			 && !_objects[i].GetComponent<CoinScript>())
			{
				_objects[i].Despawn();
				// Removing shifts later items down one slot, so i-- makes the next pass check the
				// same index again.
				_objects.Remove(_objects[i]);
				i--;
			}
		}
	}

	/// <summary>
	/// Draws the same cutoff that IsOffset tests, as a green 200-unit line at height 0.
	/// </summary>
	private void OnDrawGizmos()
	{
		Gizmos.color = Color.green;

		if (_direction == BlockDirection.UP)
		{
			Gizmos.DrawLine(new Vector3(transform.position.x - 100, 0, transform.position.z + _zOffset), new Vector3(transform.position.x + 100, 0, transform.position.z + _zOffset));
		}
		else if(_direction == BlockDirection.LEFT)
		{
			Gizmos.DrawLine(new Vector3(transform.position.x + _xOffset, 0, transform.position.z - 100), new Vector3(transform.position.x + _xOffset, 0, transform.position.z + 100));
		}
        else
        {
            Gizmos.DrawLine(new Vector3(transform.position.x - _xOffset, 0, transform.position.z - 100), new Vector3(transform.position.x - _xOffset, 0, transform.position.z + 100));
        }
	}
}
