/*
 * Base for pickups. Trigger or physics contact with an object carrying a CollisionScript forwards
 * this bonus and the inspector override flag to that script's HitBonus; subclasses define what
 * applying and interrupting do.
 */
using UnityEngine;

public abstract class ABonusScript : AObjectScript
{
	/// <summary>
	/// The timed bonuses set this true when their effect starts and false when it ends.
	/// </summary>
	public static bool gBonusRespawned;
	public static int gBonusIndex;
	public static int gSpawnRound;

	[SerializeField]
	private bool _overrideBonus = true;

	public abstract void ApplyBonus(MagnetoScript magneto);

	public abstract void InterruptBonus();

	private void OnTriggerEnter(Collider collider)
	{
		if (collider.GetComponent<CollisionScript>() != null)
		{
			CheckCollision(collider.GetComponent<CollisionScript>());
		}
	}

	private void OnCollisionEnter(Collision other)
	{
		if (other.transform.GetComponent<CollisionScript>() != null)
		{
			CheckCollision(other.transform.GetComponent<CollisionScript>());
		}
	}

	private void CheckCollision(CollisionScript collision)
	{
		collision.HitBonus(this, _overrideBonus);
	}
}
