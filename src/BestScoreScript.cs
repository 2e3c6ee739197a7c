/*
 * Tracks the distance covered in the current run and places a best-score marker where the player
 * would equal their best distance. The course is a chain of straight legs joined by direction
 * blocks. SetDistancePoints records each turn's position and the distance covered so far, and
 * Update adds the progress along the current leg. TryPutBestScoreMarker uses the same sum to
 * decide whether a respawned block lies before the best distance and, if so, places the marker
 * along that block's direction. Events set the order: pre-start resets, game start supplies the
 * magneto, tutorial end places the first marker, and game over saves a new best.
 */
using UnityEngine;

public class BestScoreScript : MonoBehaviour {

    [SerializeField]
    private MeshRenderer[] _renderers;

    /// <summary>
    /// Best distances at or below this value get no marker.
    /// </summary>
    [SerializeField]
    private float _minDistance = 5f;

    private bool _isEnabled;
    private Vector3 _currentPoint;
    private MagnetoScript _magneto;
    private BlockDirection _direction;
    private float _additiveValue;
    /// <summary>
    /// Set by a reset and cleared by OnStart, so the first marker is placed once per reset even if
    /// the tutorial event fires again.
    /// </summary>
    private bool _isReseted;

    /// <summary>
    /// Counts turns in the run; the first, fifth and tenth turns report the distance achievements.
    /// </summary>
    private int _cornerCounter;

    private void Start()
    {
        MagnetoScript.OnPreStart += OnGameReset;
        MagnetoScript.OnGameOver += OnGameOver;
        MagnetoScript.OnGameStart += SetMagneto;
        DirectionBlockScript.OnBlockRespawned += TryPutBestScoreMarker;
        DirectionBlockScript.OnDirectionBlockTriggered += SetDistancePoints;
        TutorialScript.OnTutorialFinished += OnStart;
        
        for (int i = 0; i < _renderers.Length; i++)
        {
            _renderers[i].enabled = false;
        }
    }
   
    private void OnDestroy()
    {
        MagnetoScript.OnPreStart -= OnGameReset;
        MagnetoScript.OnGameOver -= OnGameOver;
        MagnetoScript.OnGameStart -= SetMagneto;
        DirectionBlockScript.OnBlockRespawned -= TryPutBestScoreMarker;
        DirectionBlockScript.OnDirectionBlockTriggered -= SetDistancePoints;
        TutorialScript.OnTutorialFinished -= OnStart;
    }

    private void OnGameOver(MagnetoScript magneto)
    {
        _isEnabled = false;
        // Uses <=, so an equal distance also rewrites the best, which leaves the value unchanged.
        if (GameStateSingleton.Instance.BestDistance <= GameStateSingleton.Instance.CurrentDistance)
        {
            GameStateSingleton.Instance.BestDistance = GameStateSingleton.Instance.CurrentDistance;
        }
    }

    private void OnGameReset(MagnetoScript magneto)
    {
        _isReseted = true;
        for (int i = 0; i < _renderers.Length; i++)
        {
            _renderers[i].enabled = false;
        }
        // Faces the marker for the initial UP direction, matching the _direction reset below.
        transform.rotation = Quaternion.Euler(0, 180, 0);
        _magneto = null;
        _direction = BlockDirection.UP;
        GameStateSingleton.Instance.CurrentDistance = 0;
        _additiveValue = 0;
        _cornerCounter = 0;

    }

    private void OnStart()
    {
        if (_isReseted)
        {
            _isReseted = false;
            // Needs SetMagneto to have run before the tutorial finishes, because a reset leaves
            // _magneto null.
            _currentPoint = _magneto.View.position;
            SetBestScoreLine(_direction, _currentPoint, GameStateSingleton.Instance.BestDistance);
            _isEnabled = true;
        }
    }

    private void SetMagneto(MagnetoScript magneto)
    {
        _magneto = magneto;
        _isEnabled = true;
    }

    private void SetDistancePoints(DirectionBlockScript block)
    {
        _currentPoint = block.transform.position;
        // Freezes the distance covered before this turn, so Update and TryPutBestScoreMarker add
        // only the new leg on top of it.
        _additiveValue = GameStateSingleton.Instance.CurrentDistance;
        _direction = block.Direction;
        _cornerCounter++;
        if (_cornerCounter == 1)
        {
            GCControler.GCReportAchivement(GCControler.Achivements.RookieDistance, 100);
        }
        else if (_cornerCounter == 5)
        {
            GCControler.GCReportAchivement(GCControler.Achivements.AdvanceDistance, 100);
        }
        else if (_cornerCounter == 10)
        {
            GCControler.GCReportAchivement(GCControler.Achivements.ExpertDistance, 100);
        }
    }

    private void TryPutBestScoreMarker(DirectionBlockScript block)
    {
        // Distance from the last turn to the new block along the current leg's axis. Example: last
        // turn at z 40 with 120 already covered, and a block at z 100, gives 60 + 120 = 180.
        float distance = _direction == BlockDirection.UP ?
                        Mathf.Abs(_currentPoint.z - block.transform.position.z): 
                        Mathf.Abs(_currentPoint.x - block.transform.position.x);

        distance += _additiveValue;

        // The block lies before the best distance, so the marker goes on the leg starting at this
        // block, at the remaining amount: a best of 250 with 180 here puts it 70 units past the
        // block.
        if (distance < GameStateSingleton.Instance.BestDistance)
        {

            if (block.Direction == BlockDirection.UP)
            {
                transform.rotation = Quaternion.Euler(0, 180, 0);
            }
            else if (block.Direction == BlockDirection.LEFT)
            {
                transform.rotation = Quaternion.Euler(0, 90, 0);
            }
            else
            {
                transform.rotation = Quaternion.Euler(0, -90, 0);
            }
            SetBestScoreLine(block.Direction, block.transform.position, GameStateSingleton.Instance.BestDistance - distance);
        }
        else if (Vector3.Distance(block.transform.position, transform.position) < 10)
        {
            Vector3 positionAdditive = transform.position;
            if (_direction == BlockDirection.UP)
            {
                positionAdditive.z -= 10;
            }
            else if (_direction == BlockDirection.LEFT)
            {
                positionAdditive.x += 10;
            }
            else
            {
                positionAdditive.x -= 10;
            }
            transform.position = positionAdditive;
        }

    }


    private void Update()
    {
        // Off after game over until the next game start supplies the magneto, so CurrentDistance
        // stays frozen in between.
        if (!_isEnabled)
            return;
        if (_direction == BlockDirection.UP)
        {
            // Each branch measures progress on the current leg's axis: UP grows with z, LEFT with
            // falling x, RIGHT with rising x.
            GameStateSingleton.Instance.CurrentDistance = _additiveValue +_magneto.View.transform.position.z - _currentPoint.z;
        }
        else if (_direction == BlockDirection.LEFT)
        {
            GameStateSingleton.Instance.CurrentDistance = _additiveValue + _currentPoint.x - _magneto.View.transform.position.x;
        }
        else
        {
            GameStateSingleton.Instance.CurrentDistance = _additiveValue +_magneto.View.transform.position.x - _currentPoint.x;
        }
    }
    

    public void SetBestScoreLine(BlockDirection direction, Vector3 pointToStart, float distance)
    {
        // A best distance at or below _minDistance leaves the marker hidden and in place.
        if (GameStateSingleton.Instance.BestDistance <= _minDistance)
            return;
        Vector3 pos = Vector3.zero;
        if (direction == BlockDirection.UP)
        {
            pos = new Vector3(pointToStart.x, transform.position.y, pointToStart.z + distance);
            // A marker within 10 units of its start point is moved 10 units further along the leg,
            // so it is not placed almost on top of the block.
            if (Vector3.Distance(pos, pointToStart) < 10)
            {
                pos.z += 10;
            }
        }
        else if (direction == BlockDirection.LEFT)
        {
            pos = new Vector3(pointToStart.x - distance, transform.position.y, pointToStart.z);
            if (Vector3.Distance(pos, pointToStart) < 10)
            {
                pos.x -= 10;
            }
        }
        else
        {
            pos = new Vector3(pointToStart.x + distance, transform.position.y, pointToStart.z);
            if (Vector3.Distance(pos, pointToStart) < 10)
            {
                pos.x += 10;
            }
        }
        transform.position = pos;
        for (int i = 0; i < _renderers.Length; i++)
        {
            _renderers[i].enabled = true;
        }
    }
}
