/*
 * A static obstacle that hides by turning off every child collider and renderer on despawn and
 * turns them back on at respawn. World-position respawns keep the Y captured in Awake, and crashes
 * do nothing.
 */
using UnityEngine;

public class ObstacleScript : AObstacleScript
{
	[SerializeField] private MeshRenderer _renderer;

	private Renderer[] _renderers;
	private Collider[] _colliders;
	private float _y;

	void Awake()
	{
		_renderers = GetComponentsInChildren<Renderer>();
		_colliders = GetComponentsInChildren<Collider>();
		// Captured once, so world respawns ignore the Y of the requested position.
		_y = transform.position.y;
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
		}
		else
		{
			position.y = _y;
			transform.position = position;
		}

		for (int i = 0; i < _colliders.Length; ++i)
		{
			_colliders[i].enabled = true;
		}

		for (int i = 0; i < _renderers.Length; ++i)
		{
			_renderers[i].enabled = true;
		}

		// Raised only after the colliders and renderers are back on, so listeners see an active
		// obstacle.
		OnRespawned(this);
	}

	protected override void ObstacleCrash()
	{
	}
}
