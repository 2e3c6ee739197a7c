/*
 * Drives the start prompt shown before play. It starts hidden and reacts to static events: after
 * the tutorial it shows a tap prompt, and on countdown start it shows either the tap prompt or a
 * 3-2-1 countdown, or signals CanStartGame at once when the tutorial has not been shown yet.
 * _enableCountdown chooses between prompt and countdown; it is toggled on each
 * InitCountDownNextTime and cleared by skip or no-continue events.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TapTapAnimationScript : MonoBehaviour
{
    public delegate void CountDownHandler();
    public static CountDownHandler OnCountDownHandlerStop = () => { }; 
    public static CountDownHandler CanStartGame = () => { };
    public static CountDownHandler StartTutorialFirst = () => { };
    [SerializeField]
    private Animator _animator;
    private bool _enableCountdown;
    private void Awake()
    {
        SmallContinueScript.OnGameContinueSkipped += ResetCountdown;
        EndGameScript.OnNoAdAndCoins += ResetCountdown;
        MagnetoScript.OnCountDownStart += InitAnimation;
        TutorialScript.OnTutorialFinished += InitAnimationAfterTutorial;

        gameObject.SetActive(false);
    }
    private void OnDestroy()
    {
        SmallContinueScript.OnGameContinueSkipped -= ResetCountdown;
        EndGameScript.OnNoAdAndCoins -= ResetCountdown;
        MagnetoScript.OnCountDownStart -= InitAnimation;
        TutorialScript.OnTutorialFinished -= InitAnimationAfterTutorial;
    }
    public void InitAnimationAfterTutorial()
    {
        // Sees the flag as still false because TutorialScript raises OnTutorialFinished before
        // marking the tutorial shown.
        if (!GameStateSingleton.Instance.WasTutorialShowed)
        {
            gameObject.SetActive(true);
            GetComponentInChildren<Text>().text = "点 击 屏 幕";            
            _animator.speed = 1;
            _animator.SetTrigger("showAfterTutorial");
            _enableCountdown = true;
        }
    }
    public void InitAnimation()
    {
        gameObject.SetActive(true);
        if (GameStateSingleton.Instance.WasTutorialShowed)
        {
            if (!_enableCountdown)
            {
                GetComponentInChildren<Text>().text = "点 击 屏 幕";
                _animator.speed = 1;
                _animator.SetTrigger("show");
            }
            else
            {
                GetComponentInChildren<Text>().text = "3";
                _animator.speed = 0.5f;
                _animator.SetTrigger("showCountdown");
            }
        }
        else
        {
            CanStartGame.Invoke();
        }
    }
    public void ResetCountdown()
    {
        _enableCountdown = false;
    }
    public void DecreaseCountDown()
    {
        if (_enableCountdown)
        {
            // Parses the current text as a number and writes it back one lower, e.g. "3" becomes
            // "2"; the text must hold an integer.
            GetComponentInChildren<Text>().text = (Convert.ToInt16(GetComponentInChildren<Text>().text) - 1).ToString();
        }
    }
    public void InitCountDownNextTime()
    {
        // Flips the flag, so unless a reset event clears it, the next InitAnimation takes the
        // other branch.
        if (!_enableCountdown)
            _enableCountdown = true;
        else 
            _enableCountdown = false;

        CanStartGame.Invoke();

        gameObject.SetActive(false);
    }
    public void ReleaseCountDownEvent()
    {
        OnCountDownHandlerStop.Invoke();
    }
    public void PlayCountDownClip()
    {
        SFXControllerScript.Instance.Play("countDown");
    }
}
