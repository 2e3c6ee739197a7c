/*
 * Makes a camera follow a moving transform and aim ahead of it along the current direction of
 * travel. The lead, `_offset`, is added to z for UP, taken from x for LEFT and added to x for any
 * other direction. Static game events start coroutines that raise or shrink this lead.
 * Direction-block events store an anchor and start a turn coroutine, which controls both target
 * points until it finishes. Between turns, LateUpdate recomputes the targets every frame and eases
 * the camera toward them. A shake coroutine writes a random x/z jitter, and while that jitter is
 * nonzero the camera jumps straight to its targets instead of easing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraScript : MonoBehaviour
{
  /// <summary>
  /// Seconds a turn takes; TurnCoroutine halves it while the speed effect is active.
  /// </summary>
  [SerializeField]
  private float _turnTime = 4.0f;
  [SerializeField]
  private float _shakeTime = 1.0f;
  [SerializeField]
  private float _maxShakeValue = 1.0f;
  [SerializeField]
  private float _maxOffset = 20.0f;
  /// <summary>
  /// Seconds OffsetCoroutine lets the lead decay before ramping it back up over _offsetTime.
  /// </summary>
  [SerializeField]
  private float _startOffsetAfter = 5.0f;
  [SerializeField]
  private float _offsetTime = 5.0f;

  [SerializeField]
  private Transform _follow;

  /// <summary>
  /// Indexed by (int)BlockDirection, so each array needs an entry at every direction's integer
  /// value. Focus reads x as the sideways distance and y as the distance along travel; position
  /// reads them the other way round.
  /// </summary>
  [SerializeField]
  private Vector2[] _focusOffsets;
  [SerializeField]
  private Vector2[] _positionOffsets;
  private BlockDirection _movementDirection;

  /// <summary>
  /// Targets the camera eases toward. SetFocusPoint and SetPositionPoint write them each frame,
  /// except while _isLerping is true, when TurnCoroutine writes them.
  /// </summary>
  private Vector3 _focusPoint;
  private Vector3 _positionPoint;
  /// <summary>
  /// Position of the last direction block entered. It sets the coordinate across travel in place of
  /// the followed transform's own.
  /// </summary>
  private Vector3 _cachedFocus;
  /// <summary>
  /// Camera y captured in Awake; every position target reuses it, and shake never touches y, so the
  /// camera keeps its starting height.
  /// </summary>
  private float _cachedHeight;
  private Vector3 _shakeVector = Vector3.zero;

  private bool _isLerping;
  private IEnumerator _turnCoroutine;
  private IEnumerator _shakeCoroutine;

  private bool _isSpeedo;

  private float _offset;
  private IEnumerator _offsetCoroutine;
  private IEnumerator _inverseOffsetCoroutine;

  public delegate void CameraHandler();
  /// <summary>
  /// Starts as an empty lambda so OffsetCoroutine can invoke it without a null check when nothing
  /// has subscribed.
  /// </summary>
  public static CameraHandler OnOffsetReached = () => { };

  private void Awake()
  {
    Application.targetFrameRate = 60;

    // These are static events, so OnDestroy must remove each subscription or the events would keep
    // calling into a destroyed component.
    DirectionBlockScript.OnDirectionBlockEntered += CameraDirectionChanged;
    MagnetoScript.OnPreStart += Reset;
    SmallContinueScript.OnPayCoinsToContinue += Offset;
    AdScript.OnWatchAdToContinue += Offset;
    MagnetoScript.OnGameOver += OnObstacleHit;
    MagnetoScript.OnShieldHit += ShieldHit;
    MagnetoScript.OnObstacleGlued += Offset;
    SpeedoScript.OnSpeedoStart += SpeedCam;
    SpeedoScript.OnSpeedoEnd += StopSpeedCam;
    TutorialScript.OnTutorialFinished += StartCamera;

    Camera.main.transparencySortMode = TransparencySortMode.Orthographic;    

    _cachedFocus = Vector3.zero;
    _cachedHeight = transform.position.y;
  }

  private void OnDestroy()
  {
    DirectionBlockScript.OnDirectionBlockEntered -= CameraDirectionChanged;
    MagnetoScript.OnPreStart -= Reset;
    SmallContinueScript.OnPayCoinsToContinue -= Offset;
    AdScript.OnWatchAdToContinue -= Offset;
    MagnetoScript.OnGameOver -= OnObstacleHit;
    MagnetoScript.OnShieldHit -= ShieldHit;
    MagnetoScript.OnObstacleGlued -= Offset;
    SpeedoScript.OnSpeedoStart -= SpeedCam;
    SpeedoScript.OnSpeedoEnd -= StopSpeedCam;
    TutorialScript.OnTutorialFinished -= StartCamera;
  }

  /// <summary>
  /// Lets the lead shrink by 1 unit per second for _startOffsetAfter seconds, then ramps it
  /// linearly from 0 to _maxOffset over _offsetTime and raises OnOffsetReached. With the defaults,
  /// 2.5 s into the ramp the lead is 20 * 0.5 = 10.
  /// </summary>
  private IEnumerator OffsetCoroutine()
  {
    if (_inverseOffsetCoroutine != null)
    {
      StopCoroutine(_inverseOffsetCoroutine);
    }

    _inverseOffsetCoroutine = InverseOffsetCoroutine();
    StartCoroutine(_inverseOffsetCoroutine);

    yield return new WaitForSeconds(_startOffsetAfter);

    // The decay must stop before the ramp, or both would write _offset every frame. If this
    // coroutine is stopped during the wait, the decay keeps running until the next OffsetCoroutine
    // stops it through the stored field.
    if (_inverseOffsetCoroutine != null)
    {
      StopCoroutine(_inverseOffsetCoroutine);
    }

    float t = 0f;
    // Clamping t to _offsetTime lets the exact comparison end the loop on the frame t reaches the
    // limit. A zero _offsetTime skips the ramp and raises the event at once.
    while (t != _offsetTime)
    {
      yield return null;
      t = Mathf.Clamp(t + Time.smoothDeltaTime, 0, _offsetTime);

      _offset = Mathf.Lerp(0f, _maxOffset, t / _offsetTime);
    }

    OnOffsetReached();
  }

  /// <summary>
  /// Never ends by itself; only OffsetCoroutine stops it.
  /// </summary>
  private IEnumerator InverseOffsetCoroutine()
  {
    while (true)
    {
      yield return null;
      _offset = Mathf.Clamp(_offset - Time.smoothDeltaTime, 0, _maxOffset);
    }
  }

  /// <summary>
  /// Handler for the continue events: drops the lead to zero without stopping any running
  /// coroutine.
  /// </summary>
  private void Offset()
  {
    _offset = 0f;
  }

  private void StartCamera()
  {
    if (_offsetCoroutine != null)
    {
      StopCoroutine(_offsetCoroutine);
    }

    _offsetCoroutine = OffsetCoroutine();
    StartCoroutine(_offsetCoroutine);
  }

  /// <summary>
  /// Handler for the glue event; the arguments are ignored and the offset cycle restarts just as in
  /// StartCamera.
  /// </summary>
  private void Offset(MagnetoScript magneto, AObstacleScript obstacle, float timer)
  {
    if (_offsetCoroutine != null)
    {
      StopCoroutine(_offsetCoroutine);
    }

    _offsetCoroutine = OffsetCoroutine();
    StartCoroutine(_offsetCoroutine);
  }

  /// <summary>
  /// Prepares a run: the lead starts full and InitMoveCoroutine drains it, travel returns to UP and
  /// the anchor moves to the origin.
  /// </summary>
  private void Reset(MagnetoScript magneto)
  {
    StartCoroutine(InitMoveCoroutine());

    _isSpeedo = false;

    _isLerping = false;
    _shakeVector = Vector3.zero;
    _cachedFocus = Vector3.zero;
    _movementDirection = BlockDirection.UP;
  }

  /// <summary>
  /// Drains the lead at _maxOffset per second, so it reaches zero in about one second whatever
  /// _maxOffset is. With 20 and 1/60 s frames it drops by about 0.33 per frame.
  /// </summary>
  private IEnumerator InitMoveCoroutine()
  {
    _offset = _maxOffset;

    while (_offset != 0f)
    {
      yield return null;

      _offset = Mathf.Clamp(_offset - _maxOffset * Time.smoothDeltaTime, 0, _maxOffset);
    }
  }

  /// <summary>
  /// The anchor and direction are stored before the turn starts because TurnCoroutine reads both on
  /// every frame.
  /// </summary>
  private void CameraDirectionChanged(DirectionBlockScript block)
  {
    _movementDirection = block.Direction;
    _cachedFocus = block.transform.position;

    if (_turnCoroutine != null)
    {
      StopCoroutine(_turnCoroutine);
    }
    _turnCoroutine = TurnCoroutine();
    StartCoroutine(_turnCoroutine);
  }

  /// <summary>
  /// Stopping the offset cycle freezes the lead at its current value while the shake plays.
  /// </summary>
  private void OnObstacleHit(MagnetoScript magneto)
  {
    if (_offsetCoroutine != null)
    {
      StopCoroutine(_offsetCoroutine);
    }

    Shake();
  }

  private void ShieldHit(MagnetoScript magneto)
  {
    Shake();
  }

  /// <summary>
  /// Shakes for the speed effect's whole duration and sets the flag that makes any turn during it
  /// take half as long.
  /// </summary>
  private void SpeedCam(SpeedoScript speedo)
  {
    Shake(speedo.SpeedoTime);
    _isSpeedo = true;
  }

  private void StopSpeedCam(SpeedoScript speedo)
  {
    InterruptShake();
    _isSpeedo = false;
  }

  private void SetFocusPoint()
  {
    // While a turn runs, TurnCoroutine owns both target points, so this per-frame recomputation
    // returns early.
    if (_isLerping) return;

    if (_movementDirection == BlockDirection.UP)
    {
      _focusPoint.x = (_follow.right * _focusOffsets[(int)BlockDirection.UP].x).x + _cachedFocus.x;
      _focusPoint.z = (_follow.forward * _focusOffsets[(int)BlockDirection.UP].y).z + _follow.position.z + _offset;
    }
    else if (_movementDirection == BlockDirection.LEFT)
    {
      _focusPoint.x = (_follow.right * _focusOffsets[(int)BlockDirection.LEFT].x).x + _follow.position.x - _offset;
      _focusPoint.z = (_follow.right * _focusOffsets[(int)BlockDirection.LEFT].y).x + _cachedFocus.z;
    }
    else
    {
      _focusPoint.x = (_follow.right * _focusOffsets[(int)BlockDirection.RIGHT].x).x + _follow.position.x + _offset;
      _focusPoint.z = (_follow.right * _focusOffsets[(int)BlockDirection.RIGHT].y).x + _cachedFocus.z;
    }
  }

  private void SetPositionPoint()
  {
    if (_isLerping) return;

    if (_movementDirection == BlockDirection.UP)
    {
      _positionPoint.x = (_follow.right * _positionOffsets[(int)BlockDirection.UP].y).x + _cachedFocus.x;
      _positionPoint.z = (_follow.forward * _positionOffsets[(int)BlockDirection.UP].x).z + 
                         _follow.position.z + _offset;
    }
    else if (_movementDirection == BlockDirection.LEFT)
    {
      _positionPoint.x = (_follow.right * _positionOffsets[(int)BlockDirection.LEFT].y).x + 
                         _follow.position.x - _offset;
      _positionPoint.z = (_follow.forward * _positionOffsets[(int)BlockDirection.LEFT].x).z + _cachedFocus.z;
    }
    else
    {
      _positionPoint.x = (_follow.right * _positionOffsets[(int)BlockDirection.RIGHT].y).x + 
                         _follow.position.x + _offset;
      _positionPoint.z = (_follow.forward * _positionOffsets[(int)BlockDirection.RIGHT].x).z + _cachedFocus.z;
    }

    _positionPoint.y = _cachedHeight;
  }

  /// <summary>
  /// Each frame recomputes the same targets as SetFocusPoint and SetPositionPoint, then lerps the
  /// current points toward them by t/time. Because each lerp starts from the already moved point,
  /// at t/time = 0.5 half the remaining gap closes. At the end the fraction is 1, so the points
  /// land exactly on the targets.
  /// </summary>
  private IEnumerator TurnCoroutine()
  {
    _isLerping = true;

    Vector3 focusTo = Vector3.zero;
    Vector3 positionTo = Vector3.zero;

    positionTo.y = _cachedHeight;

    float t = 0;
    float time = _turnTime;

    if (_isSpeedo)
    {
      time *= 0.5f;
    }

    // As in OffsetCoroutine, the clamp lets exact comparison end the loop; a zero _turnTime skips
    // it and clears _isLerping at once.
    while (t != time)
    {
      if (_movementDirection == BlockDirection.UP)
      {
        focusTo.x = (_follow.right * _focusOffsets[(int)BlockDirection.UP].x).x + _cachedFocus.x;
        focusTo.z = (_follow.forward * _focusOffsets[(int)BlockDirection.UP].y).z + _follow.position.z + _offset;

        positionTo.x = (_follow.right * _positionOffsets[(int)BlockDirection.UP].y).x + _cachedFocus.x;
        positionTo.z = (_follow.forward * _positionOffsets[(int)BlockDirection.UP].x).z + _follow.position.z + _offset;
      }
      else if (_movementDirection == BlockDirection.LEFT)
      {
        focusTo.x = (_follow.right * _focusOffsets[(int)BlockDirection.LEFT].x).x + _follow.position.x - _offset;
        focusTo.z = (_follow.right * _focusOffsets[(int)BlockDirection.LEFT].y).x + _cachedFocus.z;

        positionTo.x = (_follow.right * _positionOffsets[(int)BlockDirection.LEFT].y).x + _follow.position.x - _offset;
        positionTo.z = (_follow.forward * _positionOffsets[(int)BlockDirection.LEFT].x).z + _cachedFocus.z;
      }
      else
      {
        focusTo.x = (_follow.right * _focusOffsets[(int)BlockDirection.RIGHT].x).x + _follow.position.x + _offset;
        focusTo.z = (_follow.right * _focusOffsets[(int)BlockDirection.RIGHT].y).x + _cachedFocus.z;

        positionTo.x = (_follow.right * _positionOffsets[(int)BlockDirection.RIGHT].y).x + _follow.position.x + _offset;
        positionTo.z = (_follow.forward * _positionOffsets[(int)BlockDirection.RIGHT].x).z + _cachedFocus.z;
      }

      yield return null;

      t = Mathf.Clamp(t + Time.smoothDeltaTime, 0, time);

      _focusPoint = Vector3.Lerp(_focusPoint, focusTo, t / time);
      _positionPoint = Vector3.Lerp(_positionPoint, positionTo, t / time);
    }

    _isLerping = false;
  }

  /// <summary>
  /// The jitter keeps full strength for the first 75% of shakeTime, then fades linearly to zero. At
  /// 87.5% the damper is 1 - (4 * 0.875 - 3) = 0.5.
  /// </summary>
  private IEnumerator ShakeCoroutine(float shakeTime)
  {
    float elapsed = 0.0f;

    while (elapsed < shakeTime)
    {
      elapsed += Time.smoothDeltaTime;

      float percentComplete = elapsed / shakeTime;
      float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1f);

      // Random.value lies in 0..1, so each axis gets a value in -1..1 before scaling.
      float x = Random.value * 2.0f - 1.0f;
      float z = Random.value * 2.0f - 1.0f;
      x *= _maxShakeValue * damper;
      z *= _maxShakeValue * damper;

      _shakeVector.x = x;
      _shakeVector.z = z;

      yield return null;
    }

    // Zeroing the vector is what tells LateUpdate to return to eased following.
    _shakeVector = Vector3.zero;
  }

  public void Shake()
  {
    Shake(_shakeTime);
  }

  /// <summary>
  /// Restarts rather than stacks: a running shake is stopped, so only one coroutine writes
  /// _shakeVector.
  /// </summary>
  public void Shake(float time)
  {
    if (_shakeCoroutine != null)
    {
      StopCoroutine(_shakeCoroutine);
    }

    _shakeCoroutine = ShakeCoroutine(time);
    StartCoroutine(_shakeCoroutine);
  }

  /// <summary>
  /// A stopped coroutine never reaches its own reset line, so the vector is cleared here.
  /// </summary>
  public void InterruptShake()
  {
    if (_shakeCoroutine != null)
    {
      StopCoroutine(_shakeCoroutine);
    }

    _shakeVector = Vector3.zero;
  }

  private void LateUpdate()
  {
    // The previous frame's focus is kept so the look target can be eased from it toward the new
    // one.
    Vector3 cachedFocusPoint = _focusPoint;

    SetFocusPoint();
    SetPositionPoint();

    if (_shakeVector == Vector3.zero)
    {
      // A fixed 0.048 fraction per frame ties the easing to frame rate. At the 60 fps Awake
      // requests, about 95% of a gap closes in one second.
      transform.position = Vector3.Lerp(transform.position, _positionPoint, 0.048f);
      transform.LookAt(Vector3.Lerp(cachedFocusPoint, _focusPoint, 0.048f));
    }
    else
    {
      transform.position = _positionPoint + _shakeVector;
      transform.LookAt(_focusPoint + _shakeVector);
    }

    // Pressing Delete wipes every saved PlayerPrefs value.
    if (Input.GetKeyUp(KeyCode.Delete))
    {
      print("Player Prefs cleared");
      PlayerPrefs.DeleteAll();
    }
  }
}
