/*
 * Shows a banner that counts down to the next free gift and then offers it. _counter holds the
 * seconds left: TimeChecker sets it from OnCheckDiff, and TimeCheckCoroutine lowers it once per
 * second. The coroutine switches between the countdown view and a blinking get-now view. The
 * banner appears on its own every _showEachGame pre-starts, or once on demand after the first time
 * result when a check time is stored. Clicking it raises OnBannerClicked, which CoinsPanelScript
 * handles.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FreeGiftBannerScript : MonoBehaviour {

    public delegate void GiftBannerHandler();

    public static GiftBannerHandler OnBannerClicked = delegate { };

    [SerializeField]
    private int _showEachGame = 5;

    [SerializeField]
    private Text _timer;

    [SerializeField]
    private Text _greeGiftText;

    [SerializeField]
    private Text _getNowText;

    [SerializeField]
    private Button _button;

    [SerializeField]
    private Animator _animator;
    
    [SerializeField]
    private Animator _mainPanelAnimator;

    /// <summary>
    /// Static, so the count of pre-starts survives this object being destroyed and recreated.
    /// </summary>
    private static int _currentCounter;

    private int _counter;
    private bool _isHidden = true;
    private bool _hasConnection = true;
    private bool _showOnDemand;

    IEnumerator _blinkCoroutine;

    private void Awake()
    {
        // The countdown starts at the full twelve hours until the first OnCheckDiff arrives.
        _counter = EndGameScript.GiftTimer;
        MagnetoScript.OnPreStart += CheckToShow;
        EndGameScript.OnCheckDiff += TimeChecker;
        CoinsPanelScript.OnBannerGiftReturn += ShowMainPanel;

        // The banner is shown on demand only when a check time exists and the shared cycle is at
        // its start.
        if (PlayerPrefs.HasKey(EndGameScript.LASTCHECKKEY) && _currentCounter == 0) {
            _showOnDemand = true;
        }

        StartCoroutine(TimeCheckCoroutine());
    }

    private void OnDestroy()
    {
        MagnetoScript.OnPreStart -= CheckToShow;
        EndGameScript.OnCheckDiff -= TimeChecker;
        CoinsPanelScript.OnBannerGiftReturn -= ShowMainPanel;
    }

    private void ShowMainPanel()
    {
        _mainPanelAnimator.SetTrigger("show");
    }

    private void CheckToShow(MagnetoScript magneto)
    {
        // With _showEachGame = 5 the counter runs 1, 2, 3, 4, 0, so the banner shows on every
        // fifth pre-start. It needs to be hidden and the last time fetch to have succeeded.
        _currentCounter = (_currentCounter + 1) % _showEachGame;
        if (_isHidden && _currentCounter == 0 && _hasConnection) {
            _animator.SetTrigger("show");
            _isHidden = false;
        }
    }

    public void Show()
    {

        // Show, Hide and BannerClicked all fire the same "show" trigger, and _isHidden records
        // which state the banner was left in.
        if (_isHidden) {
            _isHidden = false;
            _animator.SetTrigger("show");
        }
    }

    public void Hide()
    {
        if (!_isHidden) {
            _isHidden = true;
            _animator.SetTrigger("show");
        }
    }

    public void BannerClicked()
    {
        if (!_isHidden) {
            // The button is disabled and the banner marked hidden before the event fires, so the
            // click is handled once.
            _button.interactable = false;
            _isHidden = true;
            _animator.SetTrigger("show");
            OnBannerClicked();
        }
    }

    private IEnumerator TimeCheckCoroutine()
    {
        while (true) {
            if (_counter > 0) {
                TimeSpan timespan = TimeSpan.FromSeconds(_counter);

                // Example: 43200 s formats as "12:00:00".
                _timer.text = string.Format("{0:0}:{1:00}:{2:00}", timespan.Hours, timespan.Minutes, timespan.Seconds);
                // Changes are applied only on a switch between views, detected by which text is
                // enabled, so the blink coroutine isn't restarted every second.
                if (_getNowText.enabled) {
                    _timer.enabled = true;
                    _greeGiftText.enabled = true;
                    _getNowText.enabled = false;
                    _button.interactable = false;
                    if (_blinkCoroutine != null) {
                        StopCoroutine(_blinkCoroutine);
                    }
                }
            }
            else {
                if (_timer.enabled) {
                    _timer.enabled = false;
                    _greeGiftText.enabled = false;
                    _getNowText.enabled = true;
                    _button.interactable = true;
                    if (_blinkCoroutine != null) {
                        StopCoroutine(_blinkCoroutine);
                    }
                    _blinkCoroutine = BlinkCoroutine();
                    StartCoroutine(_blinkCoroutine);
                }
            }

            yield return new WaitForSeconds(1f);
            // Counts down after the wait and never below 0.
            _counter = Math.Max(_counter - 1, 0);
        }
    }

    private void TimeChecker(bool succeed, int secondsLeft)
    {
        _counter = secondsLeft;
        // Negative values, from an overdue gift or a missing check time, become 0, meaning the
        // gift is available now.
        _counter = Math.Max(_counter, 0);
        _hasConnection = succeed;
        // The on-demand display happens once. It also advances the shared counter, so the
        // automatic cycle continues from this showing.
        if (_showOnDemand && _isHidden && _hasConnection) {
            TimeSpan timespan = TimeSpan.FromSeconds(_counter);

            _timer.text = string.Format("{0:0}:{1:00}:{2:00}", timespan.Hours, timespan.Minutes, timespan.Seconds);
            _animator.SetTrigger("show");
            _isHidden = false;
            _currentCounter = (_currentCounter + 1) % _showEachGame;
            _showOnDemand = false;

            // An already-due gift switches to the get-now view at once, instead of waiting up to a
            // second for the coroutine.
            if (_counter == 0) {
                _timer.enabled = false;
                _greeGiftText.enabled = false;
                _getNowText.enabled = true;
                _button.interactable = true;
                if (_blinkCoroutine != null) {
                    StopCoroutine(_blinkCoroutine);
                }
                _blinkCoroutine = BlinkCoroutine();
                StartCoroutine(_blinkCoroutine);
            }
        }
    }

    private IEnumerator BlinkCoroutine()
    {
        while (true) {
            // Toggles the text every 0.2 s until another path stops this coroutine.
            _getNowText.enabled = !_getNowText.enabled;
            yield return new WaitForSeconds(0.2f);
        }
    }
}
