/*
 * Turns a sphere so it matches what the game is doing. While playing, it rolls in step with the
 * SimpleMovementScript velocity; when results show, it spins about its forward axis. Once the
 * score is set, the player can drag it with a touch and it coasts after release.
 * _playGlueAnimation chooses between the spin and roll modes, and EnableMovement always returns it
 * to rolling.
 */
using UnityEngine;
using System.Collections;

public class SphereRotation : MonoBehaviour
{
	//----------------------------------------------------------------------------------
	[SerializeField]
	SimpleMovementScript 		_movement;

	bool						_enabled;
	bool						_allowManualRotation;
	float						_currentSpeed;
    bool						_wasTouched;

    float						_rotateSpeed = 540;
    Vector3						_delta = Vector3.zero;
    Vector3						_lookRotation = Vector3.zero;
    bool						_playGlueAnimation = true;

	//----------------------------------------------------------------------------------
	void Awake()
	{
		MagnetoScript.OnPreStart += EnableMovementNoRotationChange;
		MagnetoScript.OnGameStart += EnableMovement;
		MagnetoScript.OnGameOver += DisableMovement;
		ResultScript.OnResultShow += PlayAnimation;
		ResultScript.OnScoreSet += SlowDown;
	}

	//----------------------------------------------------------------------------------
	void OnDestroy()
	{
		MagnetoScript.OnPreStart -= EnableMovementNoRotationChange;
		MagnetoScript.OnGameStart -= EnableMovement;
		MagnetoScript.OnGameOver -= DisableMovement;
		ResultScript.OnResultShow -= PlayAnimation;
		ResultScript.OnScoreSet -= SlowDown;
	}

	//----------------------------------------------------------------------------------
	void DisableMovement (MagnetoScript magneto)
	{
		_enabled = false;
	}

	//----------------------------------------------------------------------------------
	void EnableMovement (MagnetoScript magneto)
	{
		_currentSpeed = _rotateSpeed;
		_allowManualRotation = false;
		_wasTouched = false;
		_enabled = true;
		_playGlueAnimation = false;
	}

	//----------------------------------------------------------------------------------
	void EnableMovementNoRotationChange (MagnetoScript magneto)
	{
		EnableMovement(magneto);
		// The local rotation goes back to identity half a second after pre-start.
		StartCoroutine(SetLocalRotation());
	}

	//----------------------------------------------------------------------------------
	IEnumerator SetLocalRotation()
	{
		yield return new WaitForSeconds(0.5f);
		transform.localRotation = Quaternion.identity;
	}

	//----------------------------------------------------------------------------------
	void Update ()
	{
		if(_playGlueAnimation)
		{
			if(_allowManualRotation)
			{
				if(Input.touches.Length > 0 && Input.touches[0].phase != TouchPhase.Ended && Input.touches[0].phase != TouchPhase.Canceled)
				{
					_wasTouched = true;
					_delta = Input.touches[0].deltaPosition;
					// The axis is perpendicular to the drag within the XY plane, and the angle per
					// second is the drag's squared length.
					transform.Rotate(Vector3.Cross(Vector3.back, _delta), _delta.sqrMagnitude * Time.smoothDeltaTime, Space.Self);
				}
				else if(!_wasTouched)
				{
					transform.Rotate(transform.forward, _currentSpeed * Time.smoothDeltaTime, Space.Self);
				}
				else
				{
					// This equals multiplying _delta by 0.9, so a released drag of 10 pixels
					// becomes 9 and turns at 81 degrees per second, then 8.1 at about 66, decaying
					// each frame.
					_delta = _delta.normalized * _delta.magnitude * 0.9f;
					transform.Rotate(Vector3.Cross(Vector3.back, _delta), _delta.sqrMagnitude * Time.smoothDeltaTime, Space.Self);
				}
			}
			else
			{
				transform.Rotate(transform.forward, _currentSpeed * Time.smoothDeltaTime, Space.Self);
			}
		}
		else
		{
			if(!_enabled)
				return;

			// The roll axis (velocity z, 0, -velocity x) lies in the XZ plane, perpendicular to
			// the motion; at speed 6 the turn rate is 6*55/π, about 105 degrees per second.
			_lookRotation.z = -_movement.Velocity.x;
			_lookRotation.x = _movement.Velocity.z;

			transform.Rotate(_lookRotation.normalized, _movement.Velocity.magnitude * 55f / Mathf.PI * Time.smoothDeltaTime, Space.Self);
		}
	}

	//----------------------------------------------------------------------------------
	void PlayAnimation ()
	{
		_playGlueAnimation = true;
		transform.localRotation = Quaternion.Euler(90,0,0);
		// Spin slows to a third, 180 degrees per second, and the sphere is first tipped 90 degrees
		// about X.
		_currentSpeed = _rotateSpeed / 3;
	}

	//----------------------------------------------------------------------------------
	void SlowDown()
	{
		_allowManualRotation = true;
		_currentSpeed = _rotateSpeed / 3;
	}
}
