/*
 * Decor that moves forward at a fixed speed while seen by a camera. Becoming visible starts the
 * movement coroutine if IsEnabled is true. Becoming invisible despawns it, which stops movement
 * and raises OnOffScreen. Respawn only places the object and does not start movement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DecorMovementScript : AObjectScript
{
	[SerializeField]
	private float _movementSpeed;

	[SerializeField]
	private MeshRenderer _renderer;

	private IEnumerator _moveCoroutine;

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
		OnOffScreen(this);
	}

	public override void Respawn(Vector3 position, bool localPosition)
	{
		if(localPosition)
		{
			transform.localPosition = position;
		}
		else
		{
			transform.position = position;
		}

		OnRespawned(this);
	}

	private void OnBecameInvisible()
	{
		if(IsEnabled)
		{
			Despawn();
		}
	}

	private void OnBecameVisible()
	{
		if(IsEnabled)
		{
			Move();
		}
	}

	public void Move()
	{
		// Stopping first keeps one movement coroutine per object, since _moveCoroutine holds only
		// the latest.
		Stop();
		_moveCoroutine = MoveCoroutine();
		StartCoroutine(_moveCoroutine);
	}

	public void Stop()
	{
		if(_moveCoroutine != null)
		{
			StopCoroutine(_moveCoroutine);
		}
	}

	protected virtual IEnumerator MoveCoroutine()
	{
		while(true)
		{
			yield return null;
			// Moves along the object's own forward axis: at speed 4 and a smoothed frame time of
			// 0.02 s, it advances 0.08 units per frame.
			transform.position += transform.forward * _movementSpeed * Time.smoothDeltaTime;
		}
	}
}
