/*
 * Static scenery piece. Length and Height come from one serialized renderer's world bounds, while
 * Despawn and Respawn switch every child renderer collected in Awake; Respawn also registers the
 * piece with InvisibleOffsetScript before placing it.
 */
using UnityEngine;

public class DecorScript : AObjectScript
{
	[SerializeField]
	protected Renderer _renderer;
	protected Renderer[] _renderers;

	private void Awake()
	{
		_renderers = gameObject.GetComponentsInChildren<Renderer>();
	}

	/// <summary>
	/// The bounds are world-space and axis-aligned, so a rotated model reports its extent along
	/// world z, not along its own axis.
	/// </summary>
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

	public Bounds ModelBounds
	{
		get
		{
			return _renderer.bounds;
		}
	}

	public override void Despawn()
	{
		for(int i = 0; i < _renderers.Length; ++i)
		{
			_renderers[i].enabled = false;
		}
		OnOffScreen(this);
	}
	
	public override void Respawn(Vector3 position, bool localPosition)
	{
		InvisibleOffsetScript.Instance.Register(this);

		if(localPosition)
		{
			transform.localPosition = position;
		}
		else
		{
			transform.position = position;
		}

		for(int i = 0; i < _renderers.Length; ++i)
		{
			_renderers[i].enabled = true;
		}
		OnRespawned(this);
	}
}
