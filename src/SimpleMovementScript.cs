/*
 * Moves the object over the ground plane in a zig-zag, turning the 2D _currentDirection into world
 * X and Z and scaling it by CurrentSpeed each Update. Static game events drive it: pre-start
 * resets the two diagonals and a slow pre-roll speed, and game start and each glued obstacle set
 * speed from a logarithm of the magneto's size. Direction-change events swap between the left and
 * right diagonals through a lerp coroutine, direction blocks rotate both diagonals by a quarter
 * turn, and game over stops it. Listeners hear every turn through the static OnDirectionChanged.
 */
using System.Collections;
using UnityEngine;

public class SimpleMovementScript : MonoBehaviour
{
	public enum Direction
	{
		LEFT,
		RIGHT
	}

	public delegate void MovementHandler(SimpleMovementScript movement);

	/// <summary>
	/// Starts as an empty lambda so it can be invoked with no subscribers.
	/// </summary>
	public static MovementHandler OnDirectionChanged = (SimpleMovementScript a) => {};

	[SerializeField]
	private Vector2	_leftDirection = new Vector2(-1f, -1f);
	[SerializeField]
	private Vector2	_rightDirection = new Vector2(1f, -1f);
	[SerializeField]
	private float	_directionChangeTime = 0.5f;

	[SerializeField]
	private float _logValue = 2f;
	[SerializeField]
	private float _logMultiplier = 3f;
	[SerializeField]
	private float _logOffset = 1f;
	[SerializeField]
	private float _logXValue = 1f;
	[SerializeField]
	private float _speedoSpeed = 100f;
	[SerializeField]
	private float _preRollSpeed = 28f;

	float						_startDelay;
	private bool				_isEnabled = true;
	public Vector2				CurrentDirection							{ get { return _currentDirection; } }
	private IEnumerator 		_directionChange;
	private IEnumerator			_slowDownCoroutine;
	private IEnumerator			_speedUpCoroutine;
	private bool				_speedIsLerpingUp = false;

	Vector3						_currentLeft;
	Vector3						_currentRight;
	Vector2						_currentDirection;
	public Vector2				LeftDirection
	{
		get { return _currentLeft; }
		private set { _currentLeft = value; }
	}
	public Vector2				RightDirection
	{
		get { return _currentRight; }
		private set { _currentRight = value; }
	}
	public Direction			MovementDir									{ get; set; }
	public Vector3				Velocity									{ get; set; }
	public float				CurrentSpeed								{ get; set; }

	BlockDirection				_direction;
	DirectionBlockScript		_lastDirection;

	bool						_reset;
	float						_speedTemp;

	//----------------------------------------------------------------------------------
	void Awake()
	{
		MagnetoScript.OnDirectionChange		+= ChangeDirection;
		MagnetoScript.OnPreStart			+= PreStart;
		MagnetoScript.OnGameStart			+= SetSpeed;
		MagnetoScript.OnObstacleGlued		+= SpeedUp;
		MagnetoScript.OnGameOver			+= Disable;
		DirectionBlockScript.OnDirectionBlockTriggered += MovementDirectionChanged;
		TutorialScript.OnTutorialFinished 		+= StartMovement;
		TapTapAnimationScript.OnCountDownHandlerStop 	+= SpeedUpAfterRespawn;
		FreeGiftBannerScript.OnBannerClicked		+= StopOnInit;
		CoinsPanelScript.OnBannerGiftReturn			+= StartOnInit;
	}

	//----------------------------------------------------------------------------------
	void OnDestroy()
	{
		MagnetoScript.OnDirectionChange		-= ChangeDirection;
		MagnetoScript.OnPreStart			-= PreStart;
		MagnetoScript.OnGameStart			-= SetSpeed;
		MagnetoScript.OnObstacleGlued		-= SpeedUp;
		MagnetoScript.OnGameOver			-= Disable;
		DirectionBlockScript.OnDirectionBlockTriggered -= MovementDirectionChanged;
		TutorialScript.OnTutorialFinished 		-= StartMovement;
		TapTapAnimationScript.OnCountDownHandlerStop 	-= SpeedUpAfterRespawn;
		FreeGiftBannerScript.OnBannerClicked		-= StopOnInit;
		CoinsPanelScript.OnBannerGiftReturn			-= StartOnInit;
	}

	//----------------------------------------------------------------------------------
	void PreStart (MagnetoScript magneto)
	{
		_reset = true;
		_isEnabled = true;
		// Only X keeps the normalized value and Y is forced to 1, so the default (-1,-1) becomes
		// about (-0.71, 1), a diagonal that always advances along world Z.
		_currentLeft = _leftDirection.normalized;
		_currentLeft.y = 1;
		_currentRight = _rightDirection.normalized;
		_currentRight.y = 1;
		_currentDirection = Vector2.up;
		MovementDir = Direction.LEFT;
		CurrentSpeed = _preRollSpeed;
		_direction = BlockDirection.UP;
		_lastDirection = null;
		// The enumerator's body reads _speedTemp only when it first runs, so the target speed is
		// taken when SetSpeed starts it, not here.
		_speedUpCoroutine = SpeedUpCorutine();
	}

	//----------------------------------------------------------------------------------
	void StopOnInit()
	{
		// A banner click parks the object by zeroing the direction; the gift return resumes it
		// straight along world Z.
		_currentDirection = Vector2.zero;
	}

	//----------------------------------------------------------------------------------
	void StartOnInit()
	{
		_currentDirection = Vector2.up;
	}

	//----------------------------------------------------------------------------------
	void MovementDirectionChanged (DirectionBlockScript block)
	{
		_lastDirection = block;

		// The turn depends on the previous block direction. From UP, a LEFT block turns by +90 and
		// any other block by -90; from LEFT it is always -90 and from RIGHT always +90, while
		// other values leave both diagonals as they are.
		switch(_direction)
		{
			case BlockDirection.UP:
				if(block.Direction == BlockDirection.LEFT)
				{
					LeftDirection = Helper.Rotate(LeftDirection, 90);
					RightDirection = Helper.Rotate(RightDirection, 90);
				}
				else
				{
					LeftDirection = Helper.Rotate(LeftDirection, -90);
					RightDirection = Helper.Rotate(RightDirection, -90);
				}
				break;
			case BlockDirection.LEFT:
				LeftDirection = Helper.Rotate(LeftDirection, -90);
				RightDirection = Helper.Rotate(RightDirection, -90);
				break;
			case BlockDirection.RIGHT:
				LeftDirection = Helper.Rotate(LeftDirection, 90);
				RightDirection = Helper.Rotate(RightDirection, 90);
				break;
		}
		// MovementDir flips with every block, which swaps the side the next ChangeDirecion picks.
		MovementDir = (MovementDir == Direction.LEFT)? Direction.RIGHT: Direction.LEFT;
		_direction = block.Direction;
	}

	//----------------------------------------------------------------------------------
	void Update ()
	{
		Velocity = new Vector3(_currentDirection.x, 0, _currentDirection.y) * CurrentSpeed;
		transform.position += Velocity * Time.smoothDeltaTime;
	}

	//----------------------------------------------------------------------------------
	public void Stop()
	{
		StopCoroutine(_speedUpCoroutine);
		CurrentSpeed = 0;
		// Snaps to the current diagonal only when stopping within the block's diagonal reach, √2
		// times its Length; a block of length 5 gives about 7.07.
		if( _lastDirection != null &&
			Vector3.Distance(this.transform.position, _lastDirection.transform.position) < Mathf.Sqrt(2) * _lastDirection.Length)
		{
			if(MovementDir == Direction.LEFT)
				_currentDirection = _currentLeft;
			else
				_currentDirection = _currentRight;

			OnDirectionChanged(this);
		}
	}

	//----------------------------------------------------------------------------------
	void SetSpeed(MagnetoScript magneto)
	{
		if (_speedIsLerpingUp)
		{
			// Speed is _logMultiplier times the log base _logValue of (_logXValue*size -
			// _logOffset). With the defaults, a size of 5 gives 3*log2(4) = 6, and the size must
			// exceed _logOffset/_logXValue for a finite result.
			_speedTemp = _logMultiplier * Mathf.Log(_logXValue * magneto.CurrentSize - _logOffset, _logValue);
			CurrentSpeed = 0;

			StartCoroutine(_speedUpCoroutine);
		}
		else
		{
			// Here _isEnabled stays false until StartMovement, so no direction change happens
			// before that.
			_isEnabled = false;
			CurrentSpeed = _logMultiplier * Mathf.Log(_logXValue * magneto.CurrentSize - _logOffset, _logValue);
		}
	}

	//----------------------------------------------------------------------------------
	void SpeedUpAfterRespawn ()
	{
		_speedIsLerpingUp = true;
	}

	//----------------------------------------------------------------------------------
	void StartMovement ()
	{
		_isEnabled = true;
		// _reset makes the automatic first turn happen once after each pre-start.
		if (_reset)
		{
			_reset = false;
			ChangeDirecion();
		}
	}

	//----------------------------------------------------------------------------------
	public void ChangeDirecion ()
	{
		if (!_isEnabled)
			return;

		Vector2 newDir = Vector2.zero;
		if (MovementDir == Direction.LEFT)
		{
			newDir = RightDirection;
			MovementDir = Direction.RIGHT;
		}
		else
		{
			newDir = LeftDirection;
			MovementDir = Direction.LEFT;
		}

		// Any running turn is replaced, so the new lerp starts from wherever the direction
		// currently is.
		if(_directionChange != null)
			StopCoroutine(_directionChange);

		_directionChange = ChangeDirectionCoroutine(newDir);
		StartCoroutine(_directionChange);

		OnDirectionChanged(this);
	}

	//----------------------------------------------------------------------------------
	void ChangeDirection(MagnetoScript magneto)
	{
		ChangeDirecion();
	}

	//----------------------------------------------------------------------------------
	void SpeedUp(MagnetoScript magneto, AObstacleScript obstacle, float timer)
	{
		CurrentSpeed = _logMultiplier * Mathf.Log(_logXValue * magneto.CurrentSize - _logOffset, _logValue);
	}

	//----------------------------------------------------------------------------------
	IEnumerator ChangeDirectionCoroutine(Vector2 newDir)
	{
		float t = 0;
		while(_currentDirection != newDir)
		{
			yield return null;
			t = Mathf.Clamp(t + Time.smoothDeltaTime, 0, _directionChangeTime);
			// t/_directionChangeTime reaches 1 after _directionChangeTime seconds, so the last
			// step lands exactly on newDir and ends the loop.
			_currentDirection = Vector2.Lerp(_currentDirection, newDir, t / _directionChangeTime);
		}
	}

	//----------------------------------------------------------------------------------
	void Disable(MagnetoScript magneto)
	{
		// Clearing _isEnabled before Stop blocks any further direction change after game over.
		_isEnabled = false;
		Stop();
	}

	//----------------------------------------------------------------------------------
	IEnumerator SpeedUpCorutine()
	{
		float lerpSpeed = 0;
		float destinationSpeed = _speedTemp;
		// Eases from 0 toward the target and stops within 0.5 of it, leaving CurrentSpeed at the
		// last eased value rather than the exact target.
		while (lerpSpeed < (destinationSpeed - 0.5f))
		{
			lerpSpeed = Mathf.Lerp(lerpSpeed, destinationSpeed, Time.deltaTime * 2.5f);
			CurrentSpeed = lerpSpeed;
			yield return null;
		}
		_speedIsLerpingUp = false;
	}
}
