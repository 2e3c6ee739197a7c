/*
 * Turns ad outcomes into game actions: continuing the run, awarding coins or skipping the continue
 * offer. Rewarded coin videos go through Unity Ads with HandleCoinsResult as the callback. ShowAd
 * asks Plugin_Miririo to play a video and sets adnum, which tells a later ShowRewardedAd call
 * whether to continue the run or pay doubled coins. Failure paths end in SkipContinueGame, which
 * marks the continue prompt as showable and raises SmallContinueScript.OnGameContinueSkipped.
 * Awake calls Tan, which shows a dialog only while a stored key is absent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class AdScript : MonoBehaviour
{
    [SerializeField] private string iosGameId;
    [SerializeField] private string androidGameId;

    [SerializeField] private bool enableTestMode = true;

    [SerializeField] private CoinsPanelScript _coinsScript;

    [SerializeField] private GameObject _adCions;
    [SerializeField] private GameObject _adOver;
    [SerializeField] private GameObject _noInter;
    [SerializeField] private Text _coinsNum;

    /// <summary>
    /// Read by ShowRewardedAd: 0 or 1 continues the run, and any other value pays doubled coins;
    /// both branches reset it to 0.
    /// </summary>
    public static int adnum = 0;

    private static int internum = 0;

    private bool _rewardAfterAd;

    public static bool _advertIsAvailable = true;

    private string gameId;
    public static bool ifLoad = true;


    public delegate void AdHandler();
    /// <summary>
    /// Initialized to an empty lambda, so raising it with no subscribers does nothing instead of
    /// throwing a NullReferenceException.
    /// </summary>
    public static AdHandler OnWatchAdToContinue = () => { };

    public static AdHandler OnWatchAdStarted = () => { };

    private void Awake()
    {

        gameId = androidGameId;
        Tan();
    }

    private void OnEnable()
    {

        // Paired with the unsubscribe in OnDisable, so a disabled object is not called back on
        // game start.
        MagnetoScript.OnGameStart += ReloadAd;

    }

    private void OnDisable()
    {

        MagnetoScript.OnGameStart -= ReloadAd;

    }

    void ReloadAd(MagnetoScript magneto)
    {
        // Each new game marks the advert available again.
        _advertIsAvailable = true;
    }


    private void HandleContinueResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                OnWatchAdToContinue();
                break;
            case ShowResult.Skipped:
                SkipContinueGame();
                break;
            case ShowResult.Failed:
                SkipContinueGame();
                break;
        }
    }

    private void HandleCoinsResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                if (_rewardAfterAd)
                {
                    _coinsScript.InitAnimationAfterAd();
                }
                break;
            case ShowResult.Skipped:
                SkipContinueGame();
                break;
            case ShowResult.Failed:
                SkipContinueGame();
                break;
        }

        // Cleared after any result, so a later video pays coins only after a new
        // ShowRewardedCoinsAd call.
        _rewardAfterAd = false;
    }


    public void ShowRewardedCoinsAd()
    {
        SFXControllerScript.Instance.Play("play");
        // When no rewarded video is ready, the player goes straight to the skip path instead of
        // waiting.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            OnWatchAdStarted();
            _rewardAfterAd = true;
            var options = new ShowOptions { resultCallback = HandleCoinsResult };
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            SkipContinueGame();
        }
    }

    public void ShowAd()
    {
        Debug.Log("adshow_1");
        // The plugin's ready flag is a string; clearing it right after showing means a second
        // ShowAd needs the plugin to report readiness again.
        if (Plugin_Miririo.VideoAdReady=="1")
        {
            Debug.Log("videoShow_1");
            adnum =1;
            Plugin_Miririo.Instance.ShowVideo();
            Plugin_Miririo.VideoAdReady = string.Empty;
            SFXControllerScript.Instance.Pause();
        }
        else
        {
            SkipContinueGame();
        }
    }

    public void ShowRewardedAd(string ad)
    {
        if (adnum == 0 || adnum == 1)
        {
            SFXControllerScript.Instance.Rest();
            SFXControllerScript.Instance.Play("play");
            OnWatchAdToContinue();
            adnum = 0;
        }
        else
        {
            // Example: with getCoins 15, 30 coins are added to the total and 30 is written to the
            // coin label.
            GameStateSingleton.Instance.TotalCoins += EndGameScript.getCoins * 2;
            _coinsNum.GetComponent<Text>().text = (EndGameScript.getCoins * 2).ToString();
            SkipContinueGame();
            SFXControllerScript.Instance.Rest();
            SFXControllerScript.Instance.Play("earnCoins");
            SFXControllerScript.Instance.Play("play");
            _adCions.SetActive(true);
            adnum = 0;
        }
        
    }

    public void SkipContinueGame()
    {
        SmallContinueScript._canShowContinue = true;
        SmallContinueScript.OnGameContinueSkipped();
    }

    public void AD_over(string ad)
    {
        ifLoad = false;
    }

    public void AD_die(string ad)
    {
        SFXControllerScript.Instance.Rest();
        SkipContinueGame();
        _adOver.SetActive(true);
        // Invoke finds the method by its name, so Noshu must keep that name for the banner to hide
        // after two seconds.
        Invoke("Noshu", 2f);
    }

    public void Noshu()
    {
        _adOver.SetActive(false);
    }

    public void NoInter()
    {
        _noInter.SetActive(true);
        Invoke("IfShow", 2f);
    }

    public void IfShow()
    {
        _noInter.SetActive(false);
    }

    public void Tan()
    {

            // The key is stored on the first call, so the message dialog appears at most once
            // while that key stays in PlayerPrefs.
            if (!PlayerPrefs.HasKey("TanCh"))
            {
                PlayerPrefs.SetString("TanCh", "tanch");
                Plugin_Miririo.Instance.showMessageDialog();
                Debug.Log("DIALOG");
            }
         
    }
}
