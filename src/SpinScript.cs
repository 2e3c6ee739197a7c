/*
 * Turns the object in place about a world axis by a fixed angle each frame: 3 degrees about left
 * when rotateX is set, otherwise 2 degrees about up, so spin speed depends on frame rate.
 */
using UnityEngine;

public class SpinScript : MonoBehaviour
{
	[SerializeField]
	private bool rotateX;

	private void Update()
	{
		if(rotateX)
		{
			transform.RotateAround(transform.position, Vector3.left, 3);
		}
		else
		{
			transform.RotateAround(transform.position, Vector3.up, 2);
		}
	}
}
