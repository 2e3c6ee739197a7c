/*
 * Groups several pooled objects under one transform. Awake records each child's local offset, and
 * Respawn moves the group and puts every child back at its offset. The group counts each child's
 * OnOffScreen and raises its own OnOffScreen once all children have reported. Despawn despawns
 * every child, so for children whose Despawn raises OnOffScreen, as the shown subclasses do, the
 * group's event follows through that count.
 */
using UnityEngine;

public class CompositeDecorScript : AObjectScript
{
	[SerializeField]
	private AObjectScript[] _objects;

	[SerializeField]
	private float _height;

    private int _counter;

	private Vector3[] _positions;

	private void Awake()
	{
		_positions = new Vector3[_objects.Length];

		for(int i = 0; i < _objects.Length; ++i)
		{
			_positions[i] = _objects[i].transform.localPosition;
		}
	}

	public override float Length
	{
		get
		{
			// Returns the serialized _height rather than a measured size; Height below is the
			// tallest child.
			return _height;
		}
	}

	public override float Height
	{
		get
		{
			float height = 0;
			for(int i = 0; i < _objects.Length; ++i)
			{
				if(_objects[i].Height > height)
				{
					height = _objects[i].Height;
				}
			}
			return height;
		}
	}

	public override void Despawn()
	{
		for(int i = 0; i < _objects.Length; ++i)
		{
			_objects[i].Despawn();
		}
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

		for(int i = 0; i < _objects.Length; ++i)
		{
			_objects[i].IsEnabled = true;
			_objects[i].Respawn(_positions[i], true);
			// The handler removes itself on its first call, so each child adds to the count at
			// most once per respawn.
			_objects[i].OnOffScreen += CompositeInvisible;
		}
        _counter = 0;
		OnRespawned(this);
	}

	private void CompositeInvisible(AObjectScript obj)
	{
		obj.OnOffScreen -= CompositeInvisible;
		obj.IsEnabled = false;
	    _counter++;
	    CheckIfAllAreOffScreen();
	}

	private void CheckIfAllAreOffScreen()
	{
	    // With three children, the third report raises the group's OnOffScreen. _counter is reset
	    // only by Respawn.
	    if (_counter >= _objects.Length)
	    {
	        OnOffScreen(this);
    	}
	}
}
