/*
 * Decor that acts as a wall: contact from an object carrying a CollisionScript calls its HitWall.
 * Despawn and Respawn switch only the serialized main renderer rather than every child renderer.
 * Each Respawn re-registers the building with InvisibleOffsetScript before placing it.
 */
using UnityEngine;

public class BuildingScript : DecorScript
{
	public int minPointsToSpawn = 0;
	public int maxPointsToSpawn = 9999;

	private void OnTriggerEnter(Collider collider)
	{
		if(collider.GetComponent<CollisionScript>() != null)
		{
			collider.GetComponent<CollisionScript>().HitWall();
		}
	}

	private void OnCollisionEnter(Collision other)
	{
        if(other.transform.GetComponent<CollisionScript>() != null)
        {
            other.transform.GetComponent<CollisionScript>().HitWall();
        }
	}

	public override void Despawn()
	{
		// Only entries equal to _renderer are switched, so other child renderers keep whatever
		// state they had.
		for(int i = 0; i < _renderers.Length; ++i)
		{
			if(_renderers[i] == _renderer)
			{
				_renderers[i].enabled = false;
			}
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
			if(_renderers[i] == _renderer)
			{
				_renderers[i].enabled = true;
			}
		}
		OnRespawned(this);
	}
}
