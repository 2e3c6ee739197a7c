/*
 * Shows a warning renderer on an obstacle as the magneto's view approaches it, and shows a tick
 * renderer instead when the magneto's current size is at least the obstacle's Size. It gets the
 * target and size from MagnetoScript's static events and the travel axis from direction-block
 * triggers. Each Update then measures a signed distance along that axis.
 */
using UnityEngine;

[RequireComponent(typeof(AObstacleScript))]
public class ObstacleBlinkScript : MonoBehaviour
{
	[SerializeField] private MeshRenderer _renderer;
	[SerializeField] private MeshRenderer _rendererTick;

	private AObstacleScript _obstacle;
	private Transform _ball;
	/// <summary>
	/// SetTarget resets this to UP. Update reads _ball, so OnPreStart must have fired before any
	/// enabled obstacle updates.
	/// </summary>
	private BlockDirection _direction = BlockDirection.UP;
	private float _maxDistanceToBlink = 29;
	private float _minDistanceToBlink = -5;
	private float _currentSize = 1;

	void Awake()
	{
		_obstacle = GetComponent<AObstacleScript>();
		MagnetoScript.OnObstacleGlued += ChangeMagnetoSize;
		MagnetoScript.OnPreStart += SetTarget;
		DirectionBlockScript.OnDirectionBlockTriggered += ChangeOffsetPlane;
		_obstacle.OnRespawned += CheckRotation;
	}

	void OnDestroy()
	{
		MagnetoScript.OnObstacleGlued -= ChangeMagnetoSize;
		MagnetoScript.OnPreStart -= SetTarget;
		DirectionBlockScript.OnDirectionBlockTriggered -= ChangeOffsetPlane;
	}

	private void ChangeOffsetPlane(DirectionBlockScript block)
	{
		_direction = block.Direction;
	}

	private void ChangeMagnetoSize(MagnetoScript magneto, AObstacleScript obstacle, float timer)
	{
		_currentSize = magneto.CurrentSize;
	}

	private void SetTarget(MagnetoScript magneto)
	{
		_ball = magneto.View;
		_currentSize = 1f;
		_direction = BlockDirection.UP;
	}

	void Update()
	{
		if (!_obstacle.IsEnabled)
		{
			return;
		}

		// The default case measures along X for any direction other than UP and LEFT. UP uses Z
		// instead, and LEFT flips the X sign.
		float distance = transform.position.x - _ball.position.x;



		if(_direction == BlockDirection.UP)
			distance = transform.position.z - _ball.position.z;
		else if (_direction == BlockDirection.LEFT)
			distance = _ball.position.x - transform.position.x;


		// The window is strictly between -5 and 29 units. A distance of 10 shows a renderer, while
		// exactly 29 or -5 hides both.
		if (distance < _maxDistanceToBlink && distance > _minDistanceToBlink)
		{
			if (_currentSize < _obstacle.Size)
			{
				if (!_renderer.enabled)
				{
					_renderer.enabled = true;
				}
			}
			else
			{
				if (_renderer.enabled)
				{
					_renderer.enabled = false;
				}

				if (!_rendererTick.enabled)
				{
					_rendererTick.enabled = true;
				}
			}
		}
		else
		{
			if (_renderer.enabled)
			{
				_renderer.enabled = false;
			}

			if (_rendererTick.enabled)
			{
				_rendererTick.enabled = false;
			}
		}
	}

    public void CheckRotation(AObjectScript obstacle)
    {
        // Sets world rotation, so both renderers face the same fixed way however the obstacle
        // itself was turned on respawn.
        _renderer.transform.rotation = Quaternion.Euler(0, 90, 0);
        _rendererTick.transform.rotation = Quaternion.Euler(0, 90, 0);
    }
}
