/*
 * Lays an endless road out of pooled BlockScript segments, placing each one from a spawn point
 * that moves along the road and turns at DirectionBlockScript corners. Awake subscribes to every
 * block's OnOffScreen, so each block leaving the screen makes BlockInvisible place a replacement:
 * a straight block ahead before the game starts (SpawnPreStartBlock), or a block along the current
 * leg afterwards (SpawnBlock). _firstSpawnPoint moves half a block length before and after each
 * placement, so blocks are centred and touch end to end. When a leg reaches _currentBlocks blocks,
 * CheckToSpawnTurn places the next corner and picks a new leg length. EmptyStreets resets all
 * state and lays the opening straight, and GameStarted switches to leg-and-turn placement.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BlockPoolScript : MonoBehaviour
{
    [SerializeField]
    private List<BlockScript> _blocks;

    [SerializeField]
    private DirectionBlockScript[] _directionBlocks;

    [SerializeField]
    int _maxObjectsAtOnce = 5;

    [SerializeField]
    int _spawnCounter = 15;

    [SerializeField]
    int _clearBlocksAfterTurn = 3;
    
    [SerializeField]
    int _clearSpawnerCloseToTurn = 2;

    [SerializeField]
    int _maxBlocksAtOnce = 9;

    [SerializeField]
    Vector3 _firstSpawnPoint;
    
    [SerializeField]
    private int _queueLimit = 4;

    /// <summary>
    /// Holds the blocks most recently handed out by GetAvailableBlock, at most _queueLimit of them;
    /// GameStarted makes these force their obstacles.
    /// </summary>
    private Queue<BlockScript> _forceSpawnBlocks = new Queue<BlockScript>();

    int _spawnedBlocks = 0;
    /// <summary>
    /// Length of the current leg in blocks; _spawnedBlocks counts the blocks placed in that leg
    /// since the last corner.
    /// </summary>
    int _currentBlocks = 15;
    private int _directionBlockIndex = 0;
    private bool _gameStarted = false;
    /// <summary>
    /// Keeps the inspector start point so EmptyStreets can restore it after _firstSpawnPoint has
    /// moved along the road.
    /// </summary>
    private Vector3 _first;
    /// <summary>
    /// Stays false until the first GameStarted after a reset, which then starts a fresh leg instead
    /// of extending the current one.
    /// </summary>
    private bool _startFromZero = false;

    /// <summary>
    /// Counts blocks handed out and not yet reported off-screen; BlockInvisible compares it with
    /// _maxBlocksAtOnce.
    /// </summary>
    private int _currentBlocksAtScene = 0;

    void Awake()
    {
        // The bonus gate in RoadSpawnerScript waits for this many counted calls, twice the number
        // of pooled blocks.
        ABonusScript.gSpawnRound = _blocks.Count * 2;
        MagnetoScript.OnPreStart += EmptyStreets;
        TutorialScript.OnTutorialFinished += GameStarted;
        _first = _firstSpawnPoint;
        for (int i = 0; i < _blocks.Count; i++)
        {
            _blocks[i].OnOffScreen += BlockInvisible;
        }
    }

    void OnDestroy()
    {
        TutorialScript.OnTutorialFinished -= GameStarted;
        MagnetoScript.OnPreStart -= EmptyStreets;
    }

    /// <summary>
    /// On the first call after a reset, the pre-start blocks count as the start of the first leg:
    /// _spawnedBlocks becomes _maxObjectsAtOnce and the leg length 15. Later calls lengthen the
    /// current leg by Random.Range over ints, whose upper bound is excluded, so 5 to 14 more with
    /// the defaults.
    /// </summary>
    void GameStarted()
    {
        _gameStarted = true;
        if (!_startFromZero)
        {
            _startFromZero = true;
            _spawnedBlocks = _maxObjectsAtOnce;
            _currentBlocks = 15;
        }
        else
        {
            _currentBlocks += UnityEngine.Random.Range(_maxObjectsAtOnce, _spawnCounter);
            _blockIndex = 0;
        }
        // Dequeuing empties the queue, so each block is enqueued again into a new queue; the same
        // recent blocks stay queued after their obstacles are forced.
        Queue<BlockScript> queue = new Queue<BlockScript>();
        while (_forceSpawnBlocks.Count != 0)
        {
            BlockScript block = _forceSpawnBlocks.Dequeue();
            block.ForceSpawnObstacles();
            queue.Enqueue(block);
        }

        _forceSpawnBlocks = queue;
        
    }

    public void EmptyStreets(MagnetoScript magneto)
    {
        _startFromZero = false;
        _gameStarted = false;
        _directionBlockIndex = 0;
        _firstSpawnPoint = _first;
        _currentBlocksAtScene = 0;
        _spawnedBlocks = 0;

        for (int i = 0; i < _blocks.Count; i++)
        {
            // Parks every block at z = -100, tilted 90° on x, before the opening straight is laid
            // again.
            _blocks[i].transform.position = Vector3.forward * -100;
            _blocks[i].transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        }

        for (int i = 0; i < _directionBlocks.Length; i++)
        {
            _directionBlocks[i].transform.position = Vector3.forward * -100;
        }

        // Lays the opening straight from the restored start point; each successful call also
        // increments _currentBlocksAtScene.
        for (int i = 0; i < _maxBlocksAtOnce; i++)
        {
            SpawnPreStartBlock();
        }
    }

    int _blockIndex = 0;

    /// <summary>
    /// Searches round-robin, starting one past the last block handed out, for a block whose
    /// CanBeSpawned accepts the blocks placed in this leg, the blocks still to come and the score.
    /// After every block has been checked once and refused, it returns null.
    /// </summary>
    private BlockScript GetAvailableBlock()
    {
        int count = 0;
        _blockIndex = (_blockIndex + 1) % _blocks.Count;

        while (!_blocks[_blockIndex].CanBeSpawned(_spawnedBlocks, _currentBlocks - _spawnedBlocks, GameStateSingleton.Instance.CurrentScore))
        {
            _blockIndex = (_blockIndex + 1) % _blocks.Count;
            count++;

            if (count == _blocks.Count)
                return null;
        }

        // Each block handed out is queued and the oldest is dropped past _queueLimit, so with 4
        // only the last four remain.
        _forceSpawnBlocks.Enqueue(_blocks[_blockIndex]);
        if (_forceSpawnBlocks.Count > _queueLimit)
        {
            _forceSpawnBlocks.Dequeue();
        }

        _currentBlocksAtScene++;

        return _blocks[_blockIndex];
    }

    public void SpawnPreStartBlock()
    {
        BlockScript block = GetAvailableBlock();
        if (block != null)
        {
            block.IsEnabled = true;
            block.SpawnObstacles = false;

            // Half a length before and after: a block of length 10 at z = 0 is centred at z = 5,
            // and the point is left at z = 10 for the next block.
            _firstSpawnPoint += new Vector3(0, 0, block.Length / 2);

            block.Respawn(_firstSpawnPoint, Quaternion.Euler(block.transform.rotation.eulerAngles.x, 0, block.transform.rotation.eulerAngles.z), BlockDirection.UP, 0);

            _firstSpawnPoint += new Vector3(0, 0, block.Length / 2);
        }
    }

    /// <summary>
    /// Every off-screen block is disabled, but a replacement is placed only while the count is not
    /// above _maxBlocksAtOnce.
    /// </summary>
    void BlockInvisible(AObjectScript obj)
    {
        _currentBlocksAtScene--;

        obj.IsEnabled = false;

        if (_currentBlocksAtScene > _maxBlocksAtOnce)
            return;

        if (_gameStarted)
            SpawnBlock();
        else
            SpawnPreStartBlock();
        
    }

    public void SpawnBlock()
    {
        // Incremented first so CanBeSpawned, the obstacle rule and Respawn see this block's number
        // in the leg; it is rolled back if no block is free, leaving the leg count unchanged.
        _spawnedBlocks++;

        BlockScript block = GetAvailableBlock();
        if (block == null)
        {
            _spawnedBlocks--;
            return;
        }

        block.IsEnabled = true;

        // The first _clearBlocksAfterTurn blocks of each leg (3 by default) get no obstacles.
        if (_spawnedBlocks > _clearBlocksAfterTurn)
        {
            block.SpawnObstacles = true;
        }
        else
        {
            block.SpawnObstacles = false;
        }

        if (_directionBlocks[_directionBlockIndex].Direction == BlockDirection.UP)
        {
            // CheckToSpawnTurn moved only half a corner length before placing the corner, so the
            // first block of a leg also steps over the other half: a block of 10 after a corner of
            // 8 moves (10 + 8) / 2 = 9.
            if (_spawnedBlocks == 1)
                _firstSpawnPoint += new Vector3(0, 0, (block.Length + _directionBlocks[_directionBlockIndex].Length) / 2);
            else
                _firstSpawnPoint += new Vector3(0, 0, block.Length / 2);

            SetSpawnersByTurnIsClose(BlockDirection.UP, block);
            block.Respawn(_firstSpawnPoint, Quaternion.Euler(block.transform.rotation.eulerAngles.x, 0, block.transform.rotation.eulerAngles.z), BlockDirection.UP, _spawnedBlocks);

            _firstSpawnPoint += new Vector3(0, 0, block.Length / 2);

        }
        else if (_directionBlocks[_directionBlockIndex].Direction == BlockDirection.LEFT)
        {
            // LEFT moves the point towards negative x and RIGHT towards positive x; both turn the
            // block 90° about y.
            if (_spawnedBlocks == 1)
                _firstSpawnPoint -= new Vector3((block.Length + _directionBlocks[_directionBlockIndex].Length) / 2, 0, 0);
            else
                _firstSpawnPoint -= new Vector3(block.Length / 2, 0, 0);

            SetSpawnersByTurnIsClose(BlockDirection.LEFT, block);
            block.Respawn(_firstSpawnPoint, Quaternion.Euler(block.transform.rotation.eulerAngles.x, 90, block.transform.rotation.eulerAngles.z), BlockDirection.LEFT, _spawnedBlocks);

            _firstSpawnPoint -= new Vector3(block.Length / 2, 0, 0);

        }
        else
        {
            // Any direction other than UP or LEFT is placed as RIGHT.
            if (_spawnedBlocks == 1)
                _firstSpawnPoint += new Vector3((block.Length + _directionBlocks[_directionBlockIndex].Length) / 2, 0, 0);
            else
                _firstSpawnPoint += new Vector3(block.Length / 2, 0, 0);

            SetSpawnersByTurnIsClose(BlockDirection.RIGHT, block);
            block.Respawn(_firstSpawnPoint, Quaternion.Euler(block.transform.rotation.eulerAngles.x, 90, block.transform.rotation.eulerAngles.z), BlockDirection.RIGHT, _spawnedBlocks);

            _firstSpawnPoint += new Vector3(block.Length / 2, 0, 0);
        }

        CheckToSpawnTurn(block);
    }

    /// <summary>
    /// When the leg is full, the counter is reset and a new length is drawn, 5 to 14 with the
    /// defaults. The point moves half of the current corner entry's length along the leg, then the
    /// index steps cyclically and the next corner is placed there; the following SpawnBlock uses
    /// that corner's direction and length.
    /// </summary>
    private void CheckToSpawnTurn(BlockScript block)
    {
        if (_spawnedBlocks >= _currentBlocks)
        {
            _spawnedBlocks = 0;
            _currentBlocks = UnityEngine.Random.Range(_maxObjectsAtOnce, _spawnCounter);

            if (_directionBlocks[_directionBlockIndex].Direction == BlockDirection.UP)
                _firstSpawnPoint += new Vector3(0, 0, _directionBlocks[_directionBlockIndex].Length / 2);
            else if (_directionBlocks[_directionBlockIndex].Direction == BlockDirection.LEFT)
                _firstSpawnPoint -= new Vector3(_directionBlocks[_directionBlockIndex].Length / 2, 0, 0);
            else
                _firstSpawnPoint += new Vector3(_directionBlocks[_directionBlockIndex].Length / 2, 0, 0);

            _directionBlockIndex = (_directionBlockIndex + 1) % _directionBlocks.Length;
            _directionBlocks[_directionBlockIndex].Respawn(_firstSpawnPoint, false);
        }
    }

    /// <summary>
    /// Within _clearSpawnerCloseToTurn blocks of the leg's end, only SpawnLeft is cleared. With a
    /// leg of 10 and the default 2, blocks 8 to 10 get SpawnLeft false, and all earlier blocks get
    /// both sides set.
    /// </summary>
    private void SetSpawnersByTurnIsClose(BlockDirection direction, BlockScript block)
    {
        if ((_spawnedBlocks + _clearSpawnerCloseToTurn) >= _currentBlocks)
        {
            block.SpawnLeft = false;
        }
        else
        {
            block.SpawnRight = true;
            block.SpawnLeft = true;
        }
    }

}
