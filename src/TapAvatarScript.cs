/*
 * Tells a tap from a drag on this object: a press and release less than 10 pixels apart raise
 * OnTapAvatar with this object's transform.
 */
using UnityEngine;

public class TapAvatarScript : MonoBehaviour {
	public delegate void TapAvatarHandler(Transform avatar);
	public static TapAvatarHandler OnTapAvatar = delegate {};

	private float _maxDistance = 10;
	private Vector3 _mouseDownPos = Vector3.zero;

	private void OnMouseDown() {
		_mouseDownPos = Input.mousePosition;
	}

	private void OnMouseUp() {
		// Example: a press at (100, 100) and a release at (106, 108) are exactly 10 pixels apart,
		// so no tap is raised.
		if(Vector3.Distance(_mouseDownPos, Input.mousePosition) < _maxDistance) {
			OnTapAvatar(transform);
		}
	}
}
