/*
 * An obstacle that moves along its own forward axis once it becomes visible, and is stopped and
 * hidden when despawned. Respawn places it, turns it to face the configured MovementDirection and
 * re-enables every child collider and renderer. For some type tags it also asks ObjectMagnetScript
 * to check distance before raising OnRespawned. Movement is a single stored coroutine that Move
 * restarts and Stop halts.
 */
using System.Collections;
using UnityEngine;

public class ObstacleMovementScript : AObstacleScript
{
	public enum MovementDirection : int
	{
		FORWARD = 0,
		BACKWARD = 1,
		LEFT = 2,
		RIGHT = 3
	}

	public static ObstacleHandler OnObstacleCheckDistance = () => { };

	[SerializeField] private float _movementSpeed;
	[SerializeField] private Renderer _renderer;
	[SerializeField] private MovementDirection _current;
	[SerializeField] private InvisibleCheckerScript _invisibleChecker;
    [SerializeField] private bool _stopOnCollision = true;

	private IEnumerator _moveCoroutine;
	private Renderer[] _renderers;
	private Collider[] _colliders;
	private float _y;
	private Quaternion _rotation;

	void Awake()
	{
		_renderers = GetComponentsInChildren<Renderer>();
		_colliders = GetComponentsInChildren<Collider>();

		_invisibleChecker.OnVisible += IsVisible;
		// Height and local rotation are captured once, in Awake, and reapplied on respawn.
		_y = transform.position.y;
		_rotation = transform.localRotation;
	}

	public float MovementSpeed
	{
		get
		{
			return _movementSpeed;
		}
	}

	public override float Length
	{
		get
		{
			return _renderer.bounds.size.z;
		}
	}

	public override float Height
	{
		get
		{
			return _renderer.bounds.size.y;
		}
	}

	public override void Despawn()
	{
		Stop();

		for (int i = 0; i < _colliders.Length; ++i)
		{
			_colliders[i].enabled = false;
		}

		for (int i = 0; i < _renderers.Length; ++i)
		{
			_renderers[i].enabled = false;
		}

		OnOffScreen(this);
	}

	public override void Respawn(Vector3 position, bool localPosition)
	{
		InvisibleOffsetScript.Instance.Register(this);

		if (localPosition)
		{
			transform.localPosition = position;
			// Only this branch restores the Awake rotation before the direction turn below is
			// applied on top of it.
			transform.localRotation = _rotation;
		}
		else
		{
			// Y is forced back to the Awake value, so a world respawn never changes the obstacle's
			// height.
			position.y = _y;

			transform.position = position;
		}
		// Rotate is relative to the current rotation; for example, BACKWARD adds 180 degrees about
		// Y to whatever rotation the transform holds now.
		switch (_current)
		{
			case MovementDirection.FORWARD: transform.Rotate(0, 0, 0);
				break;
			case MovementDirection.BACKWARD: transform.Rotate(0, 180, 0);
				break;
			case MovementDirection.RIGHT: transform.Rotate(0, 90, 0);
				break;
			case MovementDirection.LEFT: transform.Rotate(0, 270, 0);
				break;
		}

		for (int i = 0; i < _colliders.Length; ++i)
		{
			_colliders[i].enabled = true;
		}

		for (int i = 0; i < _renderers.Length; ++i)
		{
			_renderers[i].enabled = true;
		}
		// Dog obstacles check distance only when SFXControllerScript.canDogBark is set. The other
		// listed tags always do, and they need an ObjectMagnetScript on the same object.
		if ((TypeTag == "dog" && SFXControllerScript.canDogBark) || TypeTag == "cat" || TypeTag == "pig" || TypeTag == "cab"   || TypeTag == "truck") {
			GetComponent<ObjectMagnetScript> ().CheckDistance (TypeTag);
		}
		OnRespawned(this);
	}

	private void IsVisible()
	{
		if (IsEnabled)
		{
			Move();
		}
	}

	public void Move()
	{
		// Stopping first keeps one movement coroutine running, because _moveCoroutine holds only
		// the latest one.
		Stop();

		_moveCoroutine = MoveCoroutine();
		StartCoroutine(_moveCoroutine);
	}

	public void Move(MagnetScript magnet) {
		Stop ();
	
		_moveCoroutine = MoveCoroutine();
		StartCoroutine(_moveCoroutine);
	}

	public void Stop()
	{
		if (_moveCoroutine != null)
		{
			StopCoroutine(_moveCoroutine);
		}
	}

	private void Stop(MagnetScript magnet)
	{
		Stop();
	}

	protected virtual IEnumerator MoveCoroutine()
	{
		while (true)
		{
			yield return null;

			// Each step adds speed times smoothed frame time along the current forward. A 180
			// degree turn in ObstacleCrash therefore reverses travel without restarting the
			// coroutine.
			transform.position += transform.forward * _movementSpeed * Time.smoothDeltaTime;
		}
	}

	protected override void ObstacleCrash()
	{
        if (_stopOnCollision)
        {
            Stop();
        }
        else
        {
            transform.Rotate(0, 180, 0);
        }
	}

	public delegate void ObstacleHandler();
}
