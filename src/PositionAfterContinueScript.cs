/*
 * Moves a spawn point onto the track when the player continues after a game over. It tracks the
 * last direction block triggered, keeping that block's direction and the coordinate of its center
 * across the path. SetPosition runs when an ad starts and when a continue is paid for or watched,
 * and snaps this object onto that line. OnPreStart from the player script restores the start
 * position and clears the tracking.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class PositionAfterContinueScript : MonoBehaviour
{
    [SerializeField] float _bridgeOffset = 10;

    [SerializeField]
    private BlockScript _bridge;
    /// <summary>
    /// Holds the block's x for UP blocks and its z for LEFT or RIGHT blocks, matching the axis that
    /// SetPosition replaces.
    /// </summary>
    private float _centerPointForSpawn;
    private BlockDirection _direction;
    private DirectionBlockScript _lastBlock;

    private Vector3 _initPosition;

    private void Awake()
    {
        DirectionBlockScript.OnDirectionBlockTriggered += ChangeCenterPoint;
        AdScript.OnWatchAdStarted += SetPosition;
        SmallContinueScript.OnPayCoinsToContinue += SetPosition;
        AdScript.OnWatchAdToContinue += SetPosition;
        MagnetoScript.OnPreStart += InitPosition;

        _initPosition = transform.position;
    }

    void OnDestroy()
    {
        MagnetoScript.OnPreStart -= InitPosition;
        DirectionBlockScript.OnDirectionBlockTriggered -= ChangeCenterPoint;
        AdScript.OnWatchAdStarted -= SetPosition;

        SmallContinueScript.OnPayCoinsToContinue -= SetPosition;
        AdScript.OnWatchAdToContinue -= SetPosition;
    }

    private void InitPosition(MagnetoScript magneto)
    {
        _direction = BlockDirection.UP;

        transform.position = _initPosition;
        _centerPointForSpawn = 0;
        _lastBlock = null;
    }

    #region private methods

    private void ChangeCenterPoint(DirectionBlockScript block)
    {
        _direction = block.Direction;
        _lastBlock = block;
        if (_direction == BlockDirection.UP)
        {
            _centerPointForSpawn = block.transform.position.x;
        }
        else
        {
            _centerPointForSpawn = block.transform.position.z;
        }
    }

    /// <summary>
    /// Keeps progress along the path and replaces only the cross-path coordinate. Near the last
    /// block, it uses that block's far end, half its length ahead. If a bridge is near, it adds
    /// another _bridgeOffset. For example, a block at z 100 with length 20 gives z 110, or z 120
    /// with the default bridge offset.
    /// </summary>
    private void SetPosition()
    {
        bool isBridgeCloser = false;
        // Measured from the position before any move, so the bridge check does not depend on the
        // snapping below.
        if (Vector3.Distance(transform.position, _bridge.transform.position) < _bridgeOffset)
        {
            isBridgeCloser = true;
        }
        if (_direction == BlockDirection.UP)
        {
            Vector3 position = new Vector3(_centerPointForSpawn, transform.position.y, transform.position.z);
            // The object counts as near when it is closer than √2 × length to the block; length 20
            // gives about 28.3.
            if (_lastBlock != null  && Vector3.Distance(transform.position, _lastBlock.transform.position) < Mathf.Sqrt(2) * _lastBlock.Length)
            {
                position = _lastBlock.transform.position;
                position.z += _lastBlock.Length * 0.5f;
                position.y = transform.position.y;
            }
            if (isBridgeCloser)
            {
                position.z += _bridgeOffset;
            }
            transform.position = position;
        }
        else
        {
            Vector3 position = new Vector3(transform.position.x, transform.position.y, _centerPointForSpawn);
            if (_lastBlock != null && Vector3.Distance(transform.position, _lastBlock.transform.position) < Mathf.Sqrt(2) * _lastBlock.Length)
            {
                position = _lastBlock.transform.position;
                // Non-UP directions advance along x: LEFT subtracts and every other direction
                // adds.
                if (_direction == BlockDirection.LEFT)
                {
                    position.x -= _lastBlock.Length * 0.5f;
                }
                else
                {
                    position.x += _lastBlock.Length * 0.5f;
                }
                position.y = transform.position.y;
            }
            if (isBridgeCloser)
            {
                if (_direction == BlockDirection.LEFT)
                {
                    position.x -= _bridgeOffset;
                }
                else
                {
                    position.x += _bridgeOffset;
                }
            }
            transform.position = position;
        }
    }
    #endregion
}
