/*
 * A marker that sits on whichever avatar is selected: AttachTo reparents it with zero offset and
 * unit scale, and every frame it turns to face the camera.
 */
using UnityEngine;

public class SelectorScript : MonoBehaviour
{
    [SerializeField]
    private Transform _camera;

    public void AttachTo(Transform selectedAvatar)
    {
        transform.parent = selectedAvatar;
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
    }

    private void Update()
    {
        transform.LookAt(_camera);
    }
}
