/*
 * Common contract for pooled scene objects: subclasses report their size, place themselves on
 * Respawn and raise OnOffScreen on Despawn; both handlers start as empty lambdas, so they can be
 * invoked without a null check.
 */
using UnityEngine;

public abstract class AObjectScript : MonoBehaviour
{
	public delegate void ObjectHandler(AObjectScript obj);

	public ObjectHandler OnOffScreen = (a) => { };
	public ObjectHandler OnRespawned = (a) => { };

	private bool _isEnabled;

	public bool IsEnabled
	{
		get { return _isEnabled; }

		set { _isEnabled = value; }
	}

	public abstract float Length { get; }
	public abstract float Height { get; }

	public abstract void Respawn(Vector3 position, bool localPosition);
	public abstract void Despawn();
}
