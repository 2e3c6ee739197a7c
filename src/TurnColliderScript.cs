/*
 * Decor that calls HitWall on any CollisionScript touching it, through either a trigger or a solid
 * collision. Respawn does not move it; it only raises OnRespawned.
 */
using UnityEngine;

public class TurnColliderScript : DecorScript
{
	private void OnTriggerEnter(Collider collider)
	{
		if (collider.GetComponent<CollisionScript>() != null)
		{
			collider.GetComponent<CollisionScript>().HitWall();
		}
	}
    private void OnCollisionEnter(Collision other)
    {
        if (other.transform.GetComponent<CollisionScript>() != null)
        {
            other.transform.GetComponent<CollisionScript>().HitWall();
        }
    }

	public override void Despawn()
	{
		OnOffScreen (this);
	}

	public override void Respawn(Vector3 position, bool localPosition)
	{
		OnRespawned (this);
	}

}
