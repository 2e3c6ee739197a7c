/*
 * Hides its own GameObject when it receives a mouse click.
 */
using UnityEngine;

public class Ss : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}

	void OnMouseDown()
	{
		gameObject.SetActive (false);
	}
}
