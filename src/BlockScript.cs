/*
 * Road block that drives every ASpawnerScript on its GameObject. Awake snaps the rotation and
 * initialises the spawners with the decor pool. The four-argument Respawn records turn direction
 * and index, places the block, then runs each eligible spawner one per frame before raising
 * OnRespawned. SpawnedRoad clears corner flags for areas already used by road, and those flags
 * reach the spawners. CanBeSpawned gates selection on enabled state, turn distance, score and a
 * random chance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlockScript : AObjectScript
{
	[SerializeField]
	private MeshRenderer _renderer;
	[SerializeField]
	protected DecorPoolScript _pool;
	[SerializeField]
	private int _indexAfterTurn = 0;
	[SerializeField]
	private int _minimumScoreToSpawn = 0;

	[SerializeField]
	private bool _spawnObstacles = true;
	[SerializeField, Range(0.0f, 1.0f)]
	private float _spawnChancePercent = 1.0f;

	private ASpawnerScript[] _spawners;

	int _index;

	BlockDirection _lastTurn;

	private bool _spawnLeftTop;
	private bool _spawnRightTop;
	private bool _spawnLeftBottom;
	private bool _spawnRightBottom;

	/// <summary>
	/// Write-only; the value is copied to every spawner, so it relies on Awake having filled
	/// _spawners.
	/// </summary>
	public bool SpawnRight {	set 
								{
									for (int i = 0; i < _spawners.Length; i++)
									{
										_spawners[i].SpawnRight = value;
									}
					 			} 
					 		}
	public bool SpawnLeft {		set 
								{
									for (int i = 0; i < _spawners.Length; i++)
									{
										_spawners[i].SpawnLeft = value;
									}
					 			} 
					 		}


	private void Awake()
	{
		_spawners = GetComponents<ASpawnerScript>();

		Vector3 rotation = transform.localRotation.eulerAngles;
		// Ceil rounds each Euler angle up to a whole degree, e.g. 89.9997 becomes 90 and 0.2
		// becomes 1.
		transform.localRotation = Quaternion.Euler(Mathf.Ceil(rotation.x), Mathf.Ceil(rotation.y), Mathf.Ceil(rotation.z));

		for(int i = 0; i < _spawners.Length; ++i)
		{
			_spawners[i].Init(_pool, this);
		}
	}

	private void Start()
	{
		InvisibleOffsetScript.Instance.Register(this);
	}

	public override float Length
	{
		get
		{
			float length = 0;
			// The renderer's world yaw must be exactly 0 to measure along z; any other yaw, such
			// as 90, measures the world-space bounds along x.
			if (_renderer.transform.rotation.eulerAngles.y == 0)
			{
				length = _renderer.bounds.size.z;
			}
			else
			{
				length = _renderer.bounds.size.x;
			}
			return length;
		}
	}

	public override float Height
	{
		get
		{
			return _renderer.bounds.size.y;
		}
	}

	public bool SpawnObstacles
	{
		get { return _spawnObstacles; }
		set{ _spawnObstacles = value; }
	}

	public override void Despawn()
	{
		OnOffScreen(this);
	}

	public override void Respawn(Vector3 position, bool localPosition)
	{
		// Resetting all four corner flags drops any SpawnedRoad restriction from the previous
		// placement.
		_spawnLeftTop = true;
		_spawnRightTop = true;
		_spawnLeftBottom = true;
		_spawnRightBottom = true;

		if(localPosition)
		{
			transform.localPosition = position;
		}
		else
		{
			transform.position = position;
		}
		StartCoroutine(RespawnCoroutine());
	}

	public void ForceSpawnObstacles()
	{
		// Unlike Respawn, this ignores _spawnObstacles, runs only spawners that honour the
		// don't-spawn flag, passes true as the last argument and raises no OnRespawned.
		_spawnLeftTop = true;
		_spawnRightTop = true;
		_spawnLeftBottom = true;
		_spawnRightBottom = true;
		StartCoroutine(ForceSpawnCoroutine());
	}
	
	private IEnumerator RespawnCoroutine()
	{
		for(int i = 0; i < _spawners.Length; ++i)
		{
			// With _spawnObstacles false, only spawners that set IgnoreDontSpawnFlag still run.
			if(_spawnObstacles || _spawners[i].IgnoreDontSpawnFlag)
			{
				// The corner flags are read after this wait, so a SpawnedRoad call made in the
				// same frame as Respawn still affects every spawner. If no spawner qualifies,
				// OnRespawned fires at once, inside StartCoroutine.
				yield return new WaitForEndOfFrame();
				_spawners[i].Respawn(_lastTurn, _index, _spawnLeftTop, _spawnLeftBottom, _spawnRightTop, _spawnRightBottom, false);
			}
		}
		OnRespawned(this);
	}

	private IEnumerator ForceSpawnCoroutine()
	{
		for(int i = 0; i < _spawners.Length; ++i)
		{
			if(!_spawners[i].IgnoreDontSpawnFlag)
			{
				yield return new WaitForEndOfFrame();
				_spawners[i].Respawn(_lastTurn, _index, _spawnLeftTop, _spawnLeftBottom, _spawnRightTop, _spawnRightBottom, true);
			}
		}
	}

	
	public bool CanBeSpawned(int blocksAfterTurn, int blocksToTurn, int score)
	{
		// Both turn distances must reach _indexAfterTurn: with _indexAfterTurn 2, blocksAfterTurn
		// 3 and blocksToTurn 1 the result is false. The float Random.Range includes 1.0, so a
		// chance of 1 always passes.
		return !IsEnabled && blocksAfterTurn >= _indexAfterTurn && blocksToTurn >= _indexAfterTurn && score >= _minimumScoreToSpawn && Random.Range(0.0f, 1.0f) <= _spawnChancePercent;
	}

	public void Respawn(Vector3 position, Quaternion rotation, BlockDirection direction, int i)
	{
		// Direction and index are stored before the positional Respawn because its coroutine hands
		// them to every spawner.
		_lastTurn = direction;
		_index = i;
		transform.rotation = rotation;

		Respawn(position, false);
	}

	public void SpawnedRoad(SpawnAreaType[] type)
	{
		// Null means no road areas, so all corners stay open.
		if (type == null)
		{
			return;
		}
		for(int i = 0; i < type.Length; ++i)
		{
			if(type[i] == SpawnAreaType.LEFT_TOP)
			{
				_spawnLeftTop = false;
			}
			else if(type[i] == SpawnAreaType.LEFT_BOTTOM)
			{
				_spawnLeftBottom = false;
			}
			else if(type[i] == SpawnAreaType.RIGHT_TOP)
			{
				_spawnRightTop = false;
			}
			else
			{
				// Any value other than the three named areas clears the right-bottom flag.
				_spawnRightBottom = false;
			}
		}
	}
}
