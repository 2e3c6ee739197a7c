/*
 * Raises the static OnTap event in each frame in which the primary mouse button goes down.
 */
using UnityEngine;

public class InputScript : MonoBehaviour
{
	public delegate void TapHandler();
	public static TapHandler OnTap = delegate {};

	private void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			OnTap();
		}
	}
}
