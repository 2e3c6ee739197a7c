/*
 * A timed continue prompt with no coin cost that uses SmallContinueScript's static
 * _canShowContinue flag and raises that class's events. Show claims the flag and starts a
 * countdown displayed on the slider. Running out of time counts as a skipped continue and raises
 * OnGameContinueSkipped; NoContinueGame raises OnGameNoContinue. Every ending path restores the
 * flag, stops the timer and hides the object one second later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SmallAdContinueScript : MonoBehaviour
{
    [SerializeField]
    private Button _adButton;

    [SerializeField]
    protected Slider _slider;

    [SerializeField]
    protected float _decisionTime = 5;

    [SerializeField]
    protected float _skipTime = 1.5f;

    protected Animator _animator;
    protected IEnumerator _timerCoroutine;

    protected float _timer;

    private void Awake()
    {
        _animator = GetComponent<Animator>();
        gameObject.SetActive(false);
    }

    public void Show()
    {
        if (SmallContinueScript._canShowContinue)
        {
            SmallContinueScript._canShowContinue = false;
            _animator.SetTrigger("show");
            // Stops any earlier countdown so that only one timer drives the slider.
            Interrupt();
            _timerCoroutine = TimerCoroutine();
            StartCoroutine(_timerCoroutine);
        }
        else
        {
            NoContinueGame();
            DelayedHide();
        }
    }

    public void NoContinueGame()
    {
        Interrupt();
        SmallContinueScript._canShowContinue = true;
        SmallContinueScript.OnGameNoContinue();
        DelayedHide();
    }

    public void Interrupt()
    {
        if (_timerCoroutine != null)
        {
            StopCoroutine(_timerCoroutine);
        }
    }

    public void Skip()
    {
        // Each tap advances the countdown by _skipTime, clamped at the end: with 5 s and 1.5 s,
        // four taps reach 5, and the prompt finishes on the next frame.
        _timer = Mathf.Clamp(_timer + _skipTime, 0, _decisionTime);
        SFXControllerScript.Instance.Play("play");
    }

    public void SkipContinueGame()
    {
        Interrupt();
        SmallContinueScript._canShowContinue = true;
        SmallContinueScript.OnGameContinueSkipped();
        DelayedHide();
    }

    protected IEnumerator TimerCoroutine()
    {
        _timer = 0;

        // The exact float comparison ends the loop because Clamp returns _decisionTime itself once
        // the sum reaches it; if _decisionTime is 0, the loop never runs.
        while (_timer != _decisionTime)
        {
            yield return null;

            _timer = Mathf.Clamp(_timer + Time.smoothDeltaTime, 0, _decisionTime);
            // The slider runs from 1 at the start down to 0 when the time is up.
            _slider.value = (_decisionTime - _timer) / _decisionTime;
        }

        _animator.SetTrigger("show");

        SkipContinueGame();
        DelayedHide();
    }

    public void DelayedHide()
    {
        StartCoroutine(HideCoroutine());
    }

    protected IEnumerator HideCoroutine()
    {
        yield return new WaitForSeconds(1f);
        gameObject.SetActive(false);
    }
}
