/*
 * A trigger on a direction block that, once per respawn, asks the block to raise its
 * direction-change event when a collider with CollisionScript enters. It follows speedo state from
 * SpeedoScript's static events and fires only in the matching mode.
 */
using UnityEngine;

public class DirectionTriggerScript : MonoBehaviour
{
	[SerializeField] private DirectionBlockScript _block;
	[SerializeField] private bool _workOnSpeedo;

	private bool _isSpeedo;
	private Collider _collider;

	void Awake()
	{
		SpeedoScript.OnSpeedoStart += SpeedoOn;
		SpeedoScript.OnSpeedoEnd += SpeedoOff;

		_collider = GetComponent<BoxCollider>();
		_block.OnRespawned += EnableTrigger;
	}
	void OnDestroy()
	{
		SpeedoScript.OnSpeedoStart -= SpeedoOn;
		SpeedoScript.OnSpeedoEnd -= SpeedoOff;
	}
	private void SpeedoOn(SpeedoScript speedo)
	{
		_isSpeedo = true;
	}

	private void SpeedoOff(SpeedoScript speedo)
	{
		_isSpeedo = false;
	}

	private void EnableTrigger(AObjectScript obj)
	{
		_collider.enabled = true;
	}

	private void OnTriggerEnter(Collider collider)
	{
		// Fires only when _workOnSpeedo equals the current speedo state. A speedo-only trigger is
		// ignored outside speedo, and a normal one is ignored during it.
		if ((_workOnSpeedo && !_isSpeedo) || (!_workOnSpeedo && _isSpeedo))
		{
			return;
		}

		if (collider.GetComponent<CollisionScript>() != null)
		{
			// The collider is disabled before firing so the event is raised once; the block's
			// OnRespawned turns it back on.
			_collider.enabled = false;
			_block.TriggerDirectionChange();
		}
	}
}
