/*
 * Shows a coin reward panel for either a free gift or a watched ad, then counts the coin total up
 * on screen. InitAnimation opens the gift version, either when called directly or through
 * RunAfterBanner after a banner click. InitAnimationAfterAd opens the ad version. AddCoins starts
 * IncreaseCoins, which writes GameStateSingleton.Instance.TotalCoins in small steps while updating
 * the label. The amount paid depends on _isGiftPanel (set by SetGiftPanel or SetEarnCoinsPanel)
 * and on _isGiftBanner, which Skip clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoinsPanelScript : MonoBehaviour 
{

    public delegate void InitGiftAnimation();

    [SerializeField]
    private Text _addCoins;

    [SerializeField]
    private Text _allCoins;

    [SerializeField]
    private Animator _animator;

    [SerializeField]
    private Animator _animator_Camera;

    [SerializeField]
    private PopupScript _giftPopup;

    [SerializeField]
    private PopupScript _coinsPopup;

    [SerializeField]
    private int _coinsInFreeGift = 10;

    [SerializeField]
    private int _coinsForWatchAd = 35;

    [SerializeField]
    private GameObject _cukierekSpriteRendererContainer;

    [SerializeField]
    private Canvas _canvas;

    private bool _isGiftPanel;
    private bool _isGiftBanner;

    /// <summary>
    /// The static events start with an empty handler, so they can be invoked with no subscribers
    /// and no null check.
    /// </summary>
    public static InitGiftAnimation OnInitGiftAnimation = delegate { };
    public static InitGiftAnimation OnCoinsReceived = delegate { };
    public static InitGiftAnimation OnBannerGiftReturn = delegate { };

    private void Awake()
    {
        // The subscription is made before the object deactivates itself, so it stays live while
        // the panel is hidden. A banner click can then reopen the panel, because InitAnimation
        // activates the object.
        FreeGiftBannerScript.OnBannerClicked += RunAfterBanner;
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        FreeGiftBannerScript.OnBannerClicked -= RunAfterBanner;
    }

    public void SetWorldCamera()
    {
        _canvas.renderMode = RenderMode.WorldSpace;
    }

    public void SetOverlayCamera()
    {
        _canvas.renderMode = RenderMode.ScreenSpaceOverlay;
    }

    private void RunAfterBanner()
    {
        // While set, this flag makes AddCoins pay the free gift amount and makes Skip raise
        // OnBannerGiftReturn instead of hiding the gift popup.
        _isGiftBanner = true;
        InitAnimation();
    }

    public void InitAnimation()
    {
        SetWorldCamera();
        gameObject.SetActive(true);
        _cukierekSpriteRendererContainer.SetActive(true);
        _addCoins.text = _coinsInFreeGift.ToString();
        // IncreaseCoins parses this label as the running count, so it must hold the current total
        // as a plain integer before AddCoins runs.
        _allCoins.text = GameStateSingleton.Instance.TotalCoins.ToString();
        // Skip later fires these same trigger names on both animators.
        _animator.SetTrigger("show");
        _animator_Camera.SetTrigger("show");
        SFXControllerScript.Instance.Play("play");
        SFXControllerScript.Instance.Play("candyAnimation");
        SFXControllerScript.Instance.EnableHighPass();
        OnInitGiftAnimation();
    }

    public void InitAnimationAfterAd()
    {
        SetWorldCamera();
        gameObject.SetActive(true);
        _cukierekSpriteRendererContainer.SetActive(true);
        _addCoins.text = _coinsForWatchAd.ToString();
        _allCoins.text = GameStateSingleton.Instance.TotalCoins.ToString();
        _animator.SetTrigger("showAfterAd");
        _animator_Camera.SetTrigger("showAfterAd");
        SFXControllerScript.Instance.Play("earnCoins");
        OnInitGiftAnimation();
    }

    public void SetGiftPanel()
    {
        _isGiftPanel = true;
    }

    public void SetEarnCoinsPanel()
    {
        _isGiftPanel = false;
    }

    public void AddCoins()
    {
        SFXControllerScript.Instance.Play("candyCounter");
        // The banner flag overrides _isGiftPanel. Only the gift path raises OnCoinsReceived, and
        // EndGameScript answers that by saving a fresh server time.
        if (_isGiftPanel || _isGiftBanner)
        {
            OnCoinsReceived();
            StartCoroutine(IncreaseCoins(_coinsInFreeGift));
        }
        else
        {
            StartCoroutine(IncreaseCoins(_coinsForWatchAd));
        }
    }

    private IEnumerator IncreaseCoins(int newCoins)
    {
        // The target is fixed once, from the total at start. Each step adds 2 to the number shown
        // in the label. Example: total 40 plus 35 gives target 75, so the label shows 42, 44 … 74,
        // then 76 is not below 75 and the total is set to exactly 75.
        var targetCoins = GameStateSingleton.Instance.TotalCoins + newCoins;
        while (GameStateSingleton.Instance.TotalCoins < targetCoins) {
            var nextCoins = (Convert.ToInt32(_allCoins.text) + 2);
            if (nextCoins < targetCoins) {
                GameStateSingleton.Instance.TotalCoins = nextCoins;
            }
            else {
                GameStateSingleton.Instance.TotalCoins = targetCoins;
            }

            _allCoins.text = GameStateSingleton.Instance.TotalCoins.ToString();
            // Each step briefly enlarges the label to 1.2 times its size for 0.03 s, then restores
            // it and waits another 0.01 s.
            _allCoins.GetComponent<RectTransform>().localScale = Vector3.one * 1.2f;

            yield return new WaitForSeconds(0.03f);
            _allCoins.GetComponent<RectTransform>().localScale = Vector3.one;
            yield return new WaitForSeconds(0.01f);
        }
    }

    public void Skip()
    {
        _animator.SetTrigger("show");
        _animator_Camera.SetTrigger("show");

        // The banner path returns to the main panel through the event, while the popup path hides
        // the gift popup directly.
        if (_isGiftBanner) {
            _isGiftBanner = false;
            OnBannerGiftReturn();
        }
        else {
            _giftPopup.Hide();
        }
    }

    public void SkipAfterAd()
    {
        _animator.SetTrigger("showAfterAd");
        _animator_Camera.SetTrigger("showAfterAd");
        _coinsPopup.Hide();
    }

}
