/*
 * A trigger that raises the block's entered event once per respawn when a collider with
 * CollisionScript enters. The collider then stays off until the block's OnRespawned re-enables it.
 */
using UnityEngine;

public class EnterTriggerScript : MonoBehaviour
{
	[SerializeField] private DirectionBlockScript _block;

	private Collider _collider;

	void Awake()
	{
		_collider = GetComponent<BoxCollider>();
		_block.OnRespawned += EnableTrigger;
	}

	private void EnableTrigger(AObjectScript obj)
	{
		_collider.enabled = true;
	}

	private void OnTriggerEnter(Collider collider)
	{
		if (collider.GetComponent<CollisionScript>() != null)
		{
			_collider.enabled = false;
			_block.TriggerEnter();
		}
	}
}
