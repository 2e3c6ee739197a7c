/*
 * A decor piece that can be reparented to a spawn point at a random rotation, then later returned
 * to the parent and local position it had at Start.
 */
using UnityEngine;

public class GluedObjectScript : DecorScript
{
	[SerializeField] private string _subtypeTag;

	private Transform _parent;
	private Vector3 _localParentPosition;

	public string SubtypeTag
	{
		get
		{
			return _subtypeTag;
		}
	}

	void Start()
	{
		// PutBack restores these cached values, so it depends on Start having run first.
		_parent = transform.parent;
		_localParentPosition = transform.localPosition;
	}

	public void Glue(Transform spawnPoint, Transform lookAt)
	{
		transform.rotation = Random.rotation;
		transform.parent = spawnPoint;

		// Takes the offset from the object's own position to ModelBounds.center and scales it by a
		// random factor from 0 to 1. Subtracting it from the spawn point shifts the piece by up to
		// that full offset.
		Vector3 distance = (ModelBounds.center - transform.position) * Random.Range(0f, 1f);

		transform.position = transform.parent.position - distance;
	}

	public void PutBack()
	{
		transform.parent = _parent;
		transform.localPosition = _localParentPosition;
	}
}
