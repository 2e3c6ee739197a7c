/*
 * Keeps one instance of the current avatar's model as a child of this object. Awake loads it at
 * once, and each run start reloads it only when the selected avatar has changed since the last
 * load.
 */
using UnityEngine;
using System.Collections;

public class CharacterMagnetoReplace : MonoBehaviour {

	[SerializeField]
    private GameObject _defaultAvatar;
	private GameObject _currentAvatar;
	private string _currentAvatarName;
    private bool _dontCopyNewAvatar;

    private void Awake(){
        _currentAvatarName = GameStateSingleton.Instance.GetCurrentAvatar();
        SetAvatar();
        MagnetoScript.OnPreStart += SetAvatar;
    }

    private void OnDestroy() {
        MagnetoScript.OnPreStart -= SetAvatar;
    }

    /// <summary>
    /// Compares against the last loaded name, so repeated run starts with the same avatar leave the
    /// existing instance alone.
    /// </summary>
    private void SetAvatar(MagnetoScript magneto) {
        if (GameStateSingleton.Instance.GetCurrentAvatar() != _currentAvatarName){
            _currentAvatarName = GameStateSingleton.Instance.GetCurrentAvatar();
             StartCoroutine(AvatarCoroutine());
        }
    }

    public void RemoveAvatar() {
        Object.Destroy(_currentAvatar);
    }

    /// <summary>
    /// Waits 0.1 seconds before swapping the model.
    /// </summary>
    IEnumerator AvatarCoroutine() {
        yield return new WaitForSeconds(0.1f);
		SetAvatar();
    }

	/// <summary>
	/// Hides the default model and destroys the previous instance. It then loads "Characters/" plus
	/// the avatar name from Resources, parents the copy here, and sets its scale, its rotation of
	/// 270 degrees about X and its layer.
	/// </summary>
	public void SetAvatar() {
		_defaultAvatar.SetActive(false);
		if (_currentAvatar != null) {
			// Destroy takes effect at the end of the frame, so the old model is still in the scene
			// for the rest of this frame.
			Destroy(_currentAvatar);
		}
		_currentAvatar = Instantiate(Resources.Load("Characters/" + _currentAvatarName), transform.position, Quaternion.identity) as GameObject;
		_currentAvatar.transform.SetParent(transform);
		_currentAvatar.transform.localScale = Vector3.one;
		_currentAvatar.transform.localRotation = Quaternion.Euler(270, 0, 0);
        _currentAvatar.layer = 10;
	}
}
