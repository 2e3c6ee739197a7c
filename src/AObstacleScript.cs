/*
 * Obstacle base: any trigger or physics contact crashes the obstacle. When the other object
 * carries a CollisionScript, the obstacle first marks itself disabled and reports to HitObstacle;
 * subclasses only define the crash effect.
 */
using UnityEngine;

public abstract class AObstacleScript : AObjectScript
{
	public int minPointsToSpawn = 0;
	public int maxPointsToSpawn = 9999;

	[SerializeField]
	private float _size = 1;
	public float Size { get { return _size; } }

	[SerializeField]
	private float _addToMagnetoSize = 0.05f;
	public float AddToMagnetoSize { get { return _addToMagnetoSize; } }

	[SerializeField]
	private string _typeTag = "czlowiek";
	public string TypeTag { get { return _typeTag; } }

	protected abstract void ObstacleCrash();

	private void OnTriggerEnter(Collider collider)
	{
		if(collider.GetComponent<CollisionScript>() != null)
		{
			CheckCollision(collider.GetComponent<CollisionScript>());
		}
		else
		{
			ObstacleCrash();
		}
	}

	private void OnCollisionEnter(Collision other)
	{
		if(other.transform.GetComponent<CollisionScript>() != null)
		{
			CheckCollision(other.transform.GetComponent<CollisionScript>());
		}
		else
		{
			ObstacleCrash();
		}
	}

	private void CheckCollision(CollisionScript collision)
	{
		// Clearing IsEnabled before HitObstacle means the obstacle already reads as inactive while
		// that call runs, and ObstacleCrash follows only after it returns.
		IsEnabled = false;
		collision.HitObstacle(this);
		ObstacleCrash();
	}
}
