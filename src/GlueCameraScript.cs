/*
 * Fires the "move" trigger on the attached Animator when a result screen shows and when a game
 * pre-starts. The two AnimationPlay overloads match the two event signatures, and RequireComponent
 * ensures the Animator and Camera exist.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Camera))]
public class GlueCameraScript : MonoBehaviour {

    private Animator _animator;

    private void Awake()
    {
        _animator = GetComponent<Animator>();
        ResultScript.OnResultShow += AnimationPlay;
        MagnetoScript.OnPreStart += AnimationPlay;
    }

    private void OnDestroy()
    {
        ResultScript.OnResultShow -= AnimationPlay;
        MagnetoScript.OnPreStart -= AnimationPlay;
    }

    private void AnimationPlay()
    {
        _animator.SetTrigger("move");
    }

    private void AnimationPlay(MagnetoScript magneto)
    {
        _animator.SetTrigger("move");
    }

}
