/*
 * Spins the object about its local up axis at 180 degrees per second of smoothed frame time, but
 * only while the sibling AObjectScript reports IsEnabled.
 */
using UnityEngine;

public class CoinRotationScript : MonoBehaviour
{
	private AObjectScript _obj;

	private void Awake()
	{
		_obj = GetComponent<AObjectScript>();
	}

	private void Update()
	{
		if(!_obj.IsEnabled)
		{
			return;
		}
		
		transform.Rotate(Vector3.up, Time.smoothDeltaTime * 180);
	}
}
