/*
 * Base for components that place decor taken from a DecorPoolScript, with subclasses supplying
 * Respawn. It listens to static MagnetoScript events to keep the magneto's current size in a
 * protected field. That size goes back to 1 on each pre-start and is updated whenever an obstacle
 * is glued, and Init hands over the pool that subclasses reach through _pool.
 */
using UnityEngine;

public abstract class ASpawnerScript : MonoBehaviour
{
	[SerializeField]
	private bool _ignoreDontSpawnFlag;
	public bool IgnoreDontSpawnFlag										{ get { return _ignoreDontSpawnFlag; } }

	[SerializeField]
	protected string[]				_namePool;

	bool							_spawnRight = true;
	public bool						SpawnRight							{ get { return _spawnRight; } set { _spawnRight = value; } }

	bool							_spawnLeft = true;
	public bool						SpawnLeft							{ get { return _spawnLeft; } set { _spawnLeft = value; } }

	protected DecorPoolScript		_pool;

	[Range(0f,1f)]
	[SerializeField] protected float _spawnChancePercent = 0.5f;

	protected float _currentMagnetoSize = 1f;

	//----------------------------------------------------------------------------------
	void Awake()
	{
		// Static events keep a reference to this component, so every subscription made here is
		// removed again in OnDestroy.
		MagnetoScript.OnPreStart += Reset;
		MagnetoScript.OnObstacleGlued += ChangeMagnetoSize;
	}

	//----------------------------------------------------------------------------------
	void OnDestroy()
	{
		MagnetoScript.OnPreStart -= Reset;
		MagnetoScript.OnObstacleGlued -= ChangeMagnetoSize;
	}

	//----------------------------------------------------------------------------------
	void Reset(MagnetoScript magneto)
	{
		_currentMagnetoSize = 1f;
	}

	//----------------------------------------------------------------------------------
	void ChangeMagnetoSize ( MagnetoScript magneto, AObstacleScript obstacle, float timer )
	{
		_currentMagnetoSize = magneto.CurrentSize;
	}

	//----------------------------------------------------------------------------------
	public virtual void Init(DecorPoolScript pool, BlockScript block)
	{
		// Overrides need to call this base version, or _pool stays null.
		_pool = pool;
	}

	//----------------------------------------------------------------------------------
	public abstract void Respawn(BlockDirection direction, int i, bool spawnLeftTop, bool spawnLeftBottom, bool spawnRightTop, bool spawnRightBottom, bool force);
}
