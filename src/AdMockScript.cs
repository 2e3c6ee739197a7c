/*
 * Plays a Unity Ads rewarded video behind a full-screen overlay and hides the overlay once the
 * video ends. Awake hides the overlay. Where ads are supported, it also initializes the service
 * and starts the LoadAd polling coroutine, which sets the static flag read through
 * IsAdvertAvailable. Show reveals the overlay with only the chosen button active and passes
 * HandleShowResult to the ad as its callback. Calling RevardAfterAds before the video finishes
 * makes a finished video start the coin animation. Every other outcome only hides the overlay, and
 * each hide restarts the polling.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class AdMockScript : MonoBehaviour
{

    [SerializeField]
    private CanvasGroup _group;

    [SerializeField]
    private GameObject[] _buttons;

    [SerializeField]
    private bool enableTestMode = true;


    [SerializeField] private string iosGameId;
    [SerializeField] private string androidGameId;


    /// <summary>
    /// Static, so every instance shares it and IsAdvertAvailable needs no reference; it starts true
    /// until LoadAd decides otherwise.
    /// </summary>
    private static bool _advertIsAvailable = true;

    [SerializeField]
    private ContinueUIScript _uiScript;

    [SerializeField]
    private CoinsPanelScript _coinsScript;


    private string gameId;
    private ShowOptions options;
    /// <summary>
    /// Set by RevardAfterAds and reset to false only when a video finishes while it is set.
    /// </summary>
    private bool _rewardAfterAd;

    private void Awake()
    {
        gameId = androidGameId;
        options = new ShowOptions();
        Hide();
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize(gameId, enableTestMode);
            StartCoroutine(LoadAd());
        }
    }

    public void Show(int buttonIndex)
    {
        if (!Advertisement.isSupported)
        {
            Hide();
            return;
        }
        // Visible but not interactable, while blocksRaycasts stops clicks from reaching the UI
        // beneath the overlay during the video.
        _group.alpha = 1;
        _group.interactable = false;
        _group.blocksRaycasts = true;

        // Example: with three buttons and buttonIndex 1, only the second is active; an index
        // outside the array leaves all of them inactive.
        for (int index = 0; index < _buttons.Length; index++)
        {
            if (index == buttonIndex)
                _buttons[index].SetActive(true);
            else
                _buttons[index].SetActive(false);
        }

        options.resultCallback = HandleShowResult;
        Advertisement.Show("rewardedVideo", options);
    }

    public void RevardAfterAds()
    {
        _rewardAfterAd = true;

    }

    private IEnumerator LoadAd()
    {
        // Checks every half second. In test mode the first check marks the advert available and
        // stops. Otherwise an ad that is not ready sets the flag false and stops. The loop repeats
        // only while an ad is ready but the service is not yet initialized. If both hold from the
        // start, the body never runs and the flag keeps its value.
        while (!Advertisement.isInitialized || !Advertisement.IsReady())
        {
            yield return new WaitForSeconds(0.5f);
            if (enableTestMode)
            {
                _advertIsAvailable = true;
                break;
            }
            else if (!Advertisement.IsReady())
            {
                _advertIsAvailable = false;
                break;
            }
            else
            {
                _advertIsAvailable = true;
            }
        }
    }

    private void HandleShowResult(ShowResult result)
    {

        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Video completed. Offer a reward to the player.");
                if (_rewardAfterAd)
                {
                    _coinsScript.InitAnimationAfterAd();
                    _rewardAfterAd = false;
                    HideWithCoinsPrice();

                }
                else
                {

                    Hide();

                }

                break;
            case ShowResult.Skipped:
                Debug.LogWarning("Video was skipped.");
                Hide();
                break;
            case ShowResult.Failed:
                Debug.LogError("Video failed to show.");
                Hide();
                break;
        }
    }

    public void HideWithCoinsPrice()
    {
        _group.alpha = 0;
        _group.interactable = false;
        _group.blocksRaycasts = false;
        StartCoroutine(LoadAd());
    }

    public void Hide()
    {
        _group.alpha = 0;
        _group.interactable = false;
        _group.blocksRaycasts = false;
        StartCoroutine(LoadAd());
    }

    public static bool IsAdvertAvailable
    {
        get { return _advertIsAvailable; }
    }
}
