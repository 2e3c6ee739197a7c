/*
 * Turns this object's children into a carousel that rotates about the X axis as the pointer is
 * dragged and settles on the nearest child when the drag is released. Awake spaces the children
 * evenly by 360 divided by the child count and starts the carousel at the current avatar's slot.
 * Update turns drag distance into an angle offset from the last snapped angle, snaps on release,
 * and eases the real rotation toward the target. It stops for good once CharacterActivation raises
 * OnPlayAvatar, and skips input while IAPpay.NotDo is true.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharactersScroller : MonoBehaviour {
	
	public float RotatorRadius = 27;
	public float ScrollIntensity = 40;
	public bool Relocate;
	private Vector3 _dragStartPosition;
	private float _rotateStep;
	private float _lastSnapToRotation;
	private float _dragRotationAngle;
	private float _lastDragRotationAngle;
	private bool _startDrag;
	private bool _startSnap;
    private bool _disableScroller;

    private void OnEnable() {
        CharacterActivation.OnPlayAvatar += DisableScroller;
    }

    private void OnDisable() {
        CharacterActivation.OnPlayAvatar -= DisableScroller;
    }

    /// <summary>
    /// Nothing in this class clears the flag, so the carousel stays frozen afterwards.
    /// </summary>
    private void DisableScroller(){
        _disableScroller = true;
    }

	/// <summary>
	/// With 8 children the step is 45 degrees. When Relocate is set, children are placed on a
	/// circle of radius RotatorRadius in the YZ plane, starting at 180 degrees; the first child
	/// goes to about (0, 0, -27).
	/// </summary>
	void Awake () {
		_rotateStep = 360f / transform.childCount;
		float angle = 180;
		for (int i = 0; i < transform.childCount; i++) {
			if (Relocate) {
				Vector3 pos = new Vector3(0, RotatorRadius * Mathf.Sin(angle * Mathf.Deg2Rad), RotatorRadius * Mathf.Cos(angle * Mathf.Deg2Rad));
				transform.GetChild(i).transform.position = pos;
				angle += _rotateStep;
			}
			if (!transform.GetChild(i).GetComponent<CharacterAvatar>()) {
				transform.GetChild(i).gameObject.AddComponent<CharacterAvatar>();
			}
			// The child whose name equals the current avatar sets the start angle; at index 3 of 8
			// that is 135 degrees.
			if (GameStateSingleton.Instance.GetCurrentAvatar() == transform.GetChild(i).transform.name) {
				_dragRotationAngle = _lastSnapToRotation = _lastDragRotationAngle = i * _rotateStep;
			}
		}
	}

	void Update () {
        if (_disableScroller) {
            return;
        }
        if (!IAPpay.NotDo) {
            if (Input.GetMouseButtonDown(0)) {
                _startDrag = true;
                _dragStartPosition = Input.mousePosition;
            }

            // Copies the last drag angle into the working angle, so the Lerp below finishes at
            // once and the snap happens on the next check.
            if (Input.GetMouseButtonUp(0)) {
                _startDrag = false;
                _startSnap = true;
                _dragRotationAngle = _lastDragRotationAngle;
            }

            if (_startDrag) {
                // Half a screen width of drag with ScrollIntensity 40 adds 0.5 × 40 = 20 degrees.
                // The length counts the full pointer travel, but only the vertical sign sets the
                // direction.
                _dragRotationAngle = _lastSnapToRotation + Vector3.Distance(Input.mousePosition, _dragStartPosition) / Screen.width * checkDragDirectionChange * ScrollIntensity;
                _lastDragRotationAngle = _dragRotationAngle;
            }

            if (_startSnap) {
                _dragRotationAngle = Mathf.Lerp(_dragRotationAngle, _lastDragRotationAngle, Time.deltaTime * 10f);
                if (Mathf.Abs(_dragRotationAngle - _lastDragRotationAngle) < 1) {
                    _startSnap = false;
                    _dragRotationAngle = snapToRotation;
                }
            }

            // Smooths toward the target with a factor of deltaTime × 8 instead of jumping.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.AngleAxis(_dragRotationAngle, Vector3.right), Time.deltaTime * 8);
        }
	}

	/// <summary>
	/// Rounds the working angle to the nearest multiple of the step, keeping its sign, and stores
	/// the result as the new drag base. With a 45 degree step, 70 becomes 90, 60 becomes 45, and
	/// -70 becomes -90.
	/// </summary>
	private float snapToRotation {
		get {
			float val = Mathf.Abs(_dragRotationAngle) / _rotateStep;
			if( val - System.Math.Truncate(val) < .5) {
				_dragRotationAngle =_rotateStep * Mathf.Floor(val) * (_dragRotationAngle < 0 ? -1 : 1);
			} else {
				_dragRotationAngle =_rotateStep * Mathf.Ceil(val) * (_dragRotationAngle < 0 ? -1 : 1);
			}
			return _lastSnapToRotation = _dragRotationAngle;
		}
	}

	/// <summary>
	/// Returns 0 outside a drag. Upward movement gives 1; zero or downward movement gives -1.
	/// </summary>
	private float checkDragDirectionChange {
		get {
			if (!_startDrag) {
				return 0;
			}
			return Input.mousePosition.y - _dragStartPosition.y > 0 ? 1 : -1;
		}
	}
}
