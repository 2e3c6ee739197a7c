/*
 * A track block that carries a turn direction and raises static events when its child trigger
 * scripts fire or when it is respawned. The trigger scripts call TriggerDirectionChange and
 * TriggerEnter, which pass the block to whoever subscribed to the static handlers. Respawn places
 * the block and registers it with InvisibleOffsetScript, then raises the instance OnRespawned
 * before the static OnBlockRespawned.
 */
using UnityEngine;

public class DirectionBlockScript : AObjectScript
{
	/// <summary>
	/// Static handlers start as empty lambdas, so they can be invoked without a null check even
	/// when nobody has subscribed.
	/// </summary>
	public static DirectionBlockHandler OnDirectionBlockTriggered = block => { };
	public static DirectionBlockHandler OnDirectionBlockEntered = block => { };
	public static DirectionBlockHandler OnBlockRespawned = block => { };

	[SerializeField] private BlockDirection _direction;
	[SerializeField] private MeshRenderer _renderer;

	public BlockDirection Direction
	{
		get
		{
			return _direction;
		}
	}

	public override float Length
	{
		get
		{
			// An exact zero Y angle means the block runs along Z. Any other Y angle, such as 90,
			// measures along X instead.
			return _renderer.transform.rotation.eulerAngles.y == 0 ?
					_renderer.bounds.size.z : _renderer.bounds.size.x;
		}
	}

	public override float Height
	{
		get
		{
			return _renderer.bounds.size.y;
		}
	}
	void Awake()
	{
		Vector3 angles = transform.localRotation.eulerAngles;

		// Rounds each Euler angle up to a whole degree, for example 89.9999 becomes 90, so float
		// drift in the authored rotation lands on whole values.
		transform.localRotation = Quaternion.Euler(Mathf.Ceil(angles.x), Mathf.Ceil(angles.y), Mathf.Ceil(angles.z));
	}

	public override void Despawn()
	{
		OnOffScreen(this);
	}

	public override void Respawn(Vector3 position, bool localPosition)
	{
		InvisibleOffsetScript.Instance.Register(this);

		if (localPosition)
		{
			transform.localPosition = position;
		}
		else
		{
			transform.position = position;
		}

		// The instance event runs first; the child trigger scripts use it to re-enable their
		// colliders.
		OnRespawned(this);
		OnBlockRespawned(this);
	}

	public void TriggerDirectionChange()
	{
		OnDirectionBlockTriggered(this);
	}

	public void TriggerEnter()
	{
		OnDirectionBlockEntered(this);
	}

	public delegate void DirectionBlockHandler(DirectionBlockScript block);
}
