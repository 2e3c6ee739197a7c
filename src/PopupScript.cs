/*
 * Shows a popup with a countdown slider and hides it when the decision time runs out or on
 * request, announcing closure through static events. Show restarts the timer coroutine, which
 * advances _timer frame by frame. Interrupt, Hide and NoAds end the popup and schedule
 * deactivation one second later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PopupScript : MonoBehaviour 
{
    public delegate void PopupHandler();
    
    public static PopupHandler OnPopupClosed = delegate {};
    public static PopupHandler OnHidePopupPrice = delegate {};

    [SerializeField]
    protected float _decisionTime = 5f;

    [SerializeField]
    protected float _skipTime = 3f;

    [SerializeField]
    protected Slider _slider;

    protected float _timer = 60f;
    protected IEnumerator _timerCoroutine;

    protected Animator _animator;

    //------------------------------ functions

    private void Awake()
    {
        _animator = GetComponent<Animator>();
        gameObject.SetActive(false);
    }

    public void Skip()
    {
        // Jumps the countdown forward, clamped to the decision time: with 5 and 3, a timer at 1
        // becomes 4, and a timer at 3 becomes 5, which ends the loop on its next check.
        _timer = Mathf.Clamp(_timer + _skipTime, 0f, _decisionTime);
        SFXControllerScript.Instance.Play("play");
    }

    public void Show()
    {
        _animator.SetTrigger("show");

        this.Interrupt();
        _timerCoroutine = this.TimerCoroutine();
        StartCoroutine(_timerCoroutine);
    }

    public void Hide()
    {
        this.Interrupt();
        _animator.SetTrigger("hide");

        _timerCoroutine = null;

        OnPopupClosed();

        DelayedHide();
    }

    public void HideGiftPopup()
    {
        this.Interrupt();
        _timerCoroutine = null;

        OnPopupClosed();
    }

    public void Interrupt()
    {
        if (_timerCoroutine != null)
        {
            StopCoroutine(_timerCoroutine);
            // When offline it only stops the coroutine and keeps the reference, so the popup gets
            // no hide trigger and OnHidePopupPrice is not raised.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Debug.Log(".");
            }
            else
            {
                _animator.SetTrigger("hide");
                _timerCoroutine = null;
                OnHidePopupPrice();
            }           
        }
    }
  
    public void NoAds()
    {
        OnHidePopupPrice();

        DelayedHide();
    }

    protected IEnumerator TimerCoroutine()
    {
        _timer = 0f;

        // Exact equality ends the loop because Clamp pins _timer at _decisionTime once the sum
        // passes it.
        while (_timer != _decisionTime)
        {
            yield return null;

            _timer = Mathf.Clamp(_timer + Time.smoothDeltaTime, 0f, _decisionTime);

            // The slider runs from 1 down to 0; at 2.5 of 5 seconds it shows 0.5.
            _slider.value = (_decisionTime - _timer) / _decisionTime;
        }

        this.Interrupt();

        OnPopupClosed();

        DelayedHide();
    }

    public void DelayedHide()
    {
        StartCoroutine(HideCoroutine());
    }

    protected IEnumerator HideCoroutine()
    {
        // The object stays active for one second after hiding, so its animator keeps running
        // through that time.
        yield return new WaitForSeconds(1f);
        gameObject.SetActive(false);
    }

    public void videoShow()
    {
        Debug.Log("adshow_2");
        // Plays a video only when the ready flag holds "1" and then clears the flag; otherwise it
        // marks continue as allowed and raises the skip event directly.
        if (Plugin_Miririo.VideoAdReady == "1")
        {
            Debug.Log("videoShow_2");
            AdScript.adnum = 2;
            Plugin_Miririo.Instance.ShowVideo();
            Plugin_Miririo.VideoAdReady = string.Empty;
            SFXControllerScript.Instance.Pause(); 
        }
        else
        {
            SmallContinueScript._canShowContinue = true;
            SmallContinueScript.OnGameContinueSkipped();
        }
    }
}
