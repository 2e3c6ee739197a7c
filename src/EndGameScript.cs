/*
 * Runs the end-of-game flow and the server-time checks behind the twelve-hour gift. On
 * MagnetoScript.OnGameOver, EndGame records the coins earned, prices a continue and picks which
 * continue panel to show. GetServerTime fetches a timestamp and hands it to TimeReceived. From
 * there, OnTimeReceived reaches TimeChecker, which either decides on the gift popup or stores the
 * check time in PlayerPrefs. OnCheckDiff broadcasts the seconds left to other listeners. Only one
 * request runs at a time, because each starter stops the coroutine held in _serverTimeCoroutine
 * first.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class EndGameScript : MonoBehaviour {

    public delegate void EndGameHandler(bool succeed, int secondsLeft);

    public delegate void NoAdAndCoinsHandler();

    private delegate void TimeHandler(bool succeed, DateTime date, bool gift);

    [SerializeField]
    private HudScript _hud;

    [SerializeField]
    private ContinueUIScript _continue;

    [SerializeField]
    private SmallContinueScript _smallContinue;

    [SerializeField]
    private SmallAdContinueScript _smallAdContinue;

    [SerializeField]
    private PopupScript _prize;

    [SerializeField]
    private PopupScript _gift;
	[SerializeField]
	private PopupScript _coins;
    [SerializeField]
    private CoinsPanelScript _giftCoins;

    [SerializeField]
    private int _basePrice = 10;

    [SerializeField]
    private float _priceMultiplier = 0.6f;

    [SerializeField]
    private float _pricePower = 1.1f;

	[SerializeField]
	private Text _coinsNum;

    [SerializeField]
    private GameObject _overSetp;

    [SerializeField]
    private Text _rank;

    [SerializeField]
    private Text _parcent;



    public int endCoins;
    public static int getCoins;

    [SerializeField] private string _url = "http://timer.example/timer.php?action=getservertime";

    public static readonly string LASTCHECKKEY = "LAST_CHECK_KEY";
    /// <summary>
    /// Twelve hours, in seconds: 43200.
    /// </summary>
    public static readonly int GiftTimer = 12 * 60 * 60;

    /// <summary>
    /// This is an instance delegate, so only this object's TimeChecker receives time results.
    /// </summary>
    private TimeHandler OnTimeReceived = delegate { };
    public static EndGameHandler OnCheckDiff = delegate { };
    public static NoAdAndCoinsHandler OnNoAdAndCoins = delegate { };

    IEnumerator _serverTimeCoroutine;


    /// <summary>
    /// Set in Awake, so it points to the most recently awakened instance.
    /// </summary>
    public static EndGameScript egs;

    private void Awake()
    {
        egs = this;
        SmallContinueScript.OnGameNoContinue += CheckGift;
        MagnetoScript.OnGameOver += EndGame;
        CoinsPanelScript.OnCoinsReceived += SetTimer;
        OnTimeReceived += TimeChecker;
    }

    private void OnDestroy()
    {
        SmallContinueScript.OnGameNoContinue -= CheckGift;
        MagnetoScript.OnGameOver -= EndGame;
        CoinsPanelScript.OnCoinsReceived -= SetTimer;
    }

    void Start()
    {
        // The first request passes sendTimeReceivedEvent = false. It only broadcasts OnCheckDiff
        // and neither stores a check time nor opens the gift popup.
        InvokeTimer();
    }

    public void CheckGift()
    {
        if (_serverTimeCoroutine != null) {
            StopCoroutine(_serverTimeCoroutine);
        }
        // With gift = true, the fetched time decides whether the gift popup opens.
        _serverTimeCoroutine = GetServerTime(true);
        StartCoroutine(_serverTimeCoroutine);
    }

    void SetTimer()
    {
        if (_serverTimeCoroutine != null) {
            StopCoroutine(_serverTimeCoroutine);
        }
        // With gift = false, a successful fetch is saved as the new last check time, which
        // restarts the twelve-hour wait.
        _serverTimeCoroutine = GetServerTime(false);
        StartCoroutine(_serverTimeCoroutine);
    }

    void InvokeTimer()
    {
        if (_serverTimeCoroutine != null) {
            StopCoroutine(_serverTimeCoroutine);
        }
        _serverTimeCoroutine = GetServerTime(false, false);
        StartCoroutine(_serverTimeCoroutine);
    }

    public void EndGame(MagnetoScript magneto)
    {
        endCoins = GameStateSingleton.Instance.TotalCoins;
        Debug.Log("endCoins=" + endCoins);
        // Coins earned this game are the total now minus MagnetoScript.startCoins.
        getCoins = endCoins - MagnetoScript.startCoins;
        Debug.Log("getCoins=" + getCoins);
        _hud.TriggerAnimation();

        // The price grows with score. Example with the defaults and score 10: 10^1.1 ≈ 12.589,
        // times 0.6 times 2 ≈ 15.107, floored to 15, plus 10 gives 25.
        var price = _basePrice + Mathf.FloorToInt(_priceMultiplier * Mathf.Pow(GameStateSingleton.Instance.CurrentScore, _pricePower) * 2);
        // A continue is offered only when MagnetTableScript.nowScore is at least 5, and nowScore
        // is reset to 0 afterwards. Otherwise the continue gate is reopened, the skip event is
        // raised and the HUD animates after 0.5 s.
        if (MagnetTableScript.nowScore >= 5 ) {
            Debug.Log("contione1111");
            // Offline, or with no ad loaded, the small panel is used: it shows the price when
            // affordable and skips the continue otherwise. With a connection and a loaded ad, the
            // full panel is used, grayed when the player can't pay.
            if (Application.internetReachability == NetworkReachability.NotReachable || !AdScript.ifLoad) {
                if (HasCoins(price)) {
                    _smallContinue.gameObject.SetActive(true);
                    _smallContinue.Show(price);
                }
                else {
                    _smallContinue.gameObject.SetActive(true);
                    _smallContinue.SkipContinueGame();
                    StartCoroutine(TriggerHUDAnimation());
                }
            }
            else {
                _continue.gameObject.SetActive(true);
				if (!HasCoins (price)) {
					_continue.ShowGrayed (price);
				} else {
					_continue.Show (price);
				}

            }
            MagnetTableScript.nowScore = 0;
        }

        else
        {
            SmallContinueScript._canShowContinue = true;
            SmallContinueScript.OnGameContinueSkipped();

            StartCoroutine(TriggerHUDAnimation());
        }
    }

	public void CoinShow()
	{
		_coinsNum.GetComponent<Text>().text=getCoins.ToString();

		_coins.gameObject.SetActive(true);
		_coins.Show ();
	}

    IEnumerator TriggerHUDAnimation()
    {
        yield return new WaitForSeconds(0.5f);
        _hud.TriggerAnimation();
    }

    /// <summary>
    /// Paying exactly the total counts as affordable.
    /// </summary>
    protected bool HasCoins(int coinsToPay)
    {
        return GameStateSingleton.Instance.TotalCoins >= coinsToPay;
    }

    IEnumerator GetServerTime(bool gift, bool sendTimeReceivedEvent = true)
    {
        WWW wwwRequest = new WWW(_url);
        // Waits until the request finishes or about one second of smoothed frame time has passed.
        // Any unfinished request is treated as a failure.
        for (float timer = 0; !wwwRequest.isDone && timer < 1f; timer += Time.smoothDeltaTime) {
            yield return null;
        }

        if (wwwRequest.isDone) {
            if (!String.IsNullOrEmpty(wwwRequest.error)) {
                // Failures carry the local time, and TimeReceived still uses it to compute
                // OnCheckDiff.
                TimeReceived(false, System.DateTime.Now, gift, sendTimeReceivedEvent);
            }
            else {
                // A body that is no number (an error or maintenance page) counts as a failure.
                double timestamp;
                bool parsed = double.TryParse(wwwRequest.text, out timestamp);

                // A parsed body is read as seconds since the Unix epoch.
                TimeReceived(parsed, parsed ? TimestampToDateTime(timestamp) : System.DateTime.Now, gift, sendTimeReceivedEvent);
            }
            wwwRequest.Dispose();
        }
        else {
            wwwRequest.Dispose();
            TimeReceived(false, System.DateTime.Now, gift, sendTimeReceivedEvent);
        }
    }

    private void TimeReceived(bool succeed, DateTime date, bool gift, bool sendTimeReceivedEvent)
    {
        if (sendTimeReceivedEvent) {
            OnTimeReceived(succeed, date, gift);
        }
        // This event is always raised, even on failure. It carries 43200 minus the seconds since
        // the last check. Example: a check 10000 s ago gives 33200, and anything over twelve hours
        // gives a negative value.
        OnCheckDiff(succeed, GiftTimer - (int)(date - LastCheckDate()).TotalSeconds);
    }

    private void SetLastCheck(bool succeed, DateTime date)
    {
        if (succeed) {
            // Only successful server times are stored, written as a seconds-since-epoch string.
            PlayerPrefs.SetString(LASTCHECKKEY, DateTimeToTimestamp(date).ToString());
        }
    }

    private static DateTime LastCheckDate()
    {
        // With no stored key, or a value that fails to parse (leaving 0), the last check falls at
        // the epoch itself. The elapsed time is then far beyond twelve hours.
        DateTime lastCheckDate = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        if (PlayerPrefs.HasKey(LASTCHECKKEY)) {
            double lastCheck;
            double.TryParse(PlayerPrefs.GetString(LASTCHECKKEY), out lastCheck);
            lastCheckDate = TimestampToDateTime(lastCheck);
        }
        return lastCheckDate;
    }

    private void CheckIfCanShowGiftPopup(bool succeed, DateTime date)
    {
        DateTime lastCheckDate = LastCheckDate();

        // The gift popup needs a successful fetch and at least 43200 s since the last check.
        // Otherwise the flow continues exactly like the no-continue branch of EndGame.
        if (succeed && (date - lastCheckDate).TotalSeconds >= GiftTimer  ) 
        {
            _gift.gameObject.SetActive(true);
            _gift.Show();
        }
        else {
            SmallContinueScript._canShowContinue = true;
            SmallContinueScript.OnGameContinueSkipped();
            StartCoroutine(TriggerHUDAnimation());
        }
    }

    private void TimeChecker(bool succeed, DateTime date, bool gift)
    {
        if (gift) {
            CheckIfCanShowGiftPopup(succeed, date);
        }
        else {
            SetLastCheck(succeed, date);
        }
    }

    /// <summary>
    /// Converts seconds after the Unix epoch to a DateTime, with no time-zone conversion.
    /// DateTimeToTimestamp below is its inverse.
    /// </summary>
    public static DateTime TimestampToDateTime(double timestamp)
    {
        System.DateTime dateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
        dateTime = dateTime.AddSeconds(timestamp);
        return dateTime;
    }

    public static double DateTimeToTimestamp(DateTime date)
    {
        DateTime era = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        return (date - era).TotalSeconds;
    }

    /// <summary>
    /// Fills the rank labels. Offline, it hides _overSetp and shows the best rank stored under the
    /// user-ID string plus "highRank", or the fixed text "444" when none exists. Online, a lower
    /// server rank replaces the stored one, and the percentage and _overSetp are shown.
    /// </summary>
    void SetRank()
    {
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("wuwangwuwang");
            _overSetp.SetActive(false);
            if (!PlayerPrefs.HasKey(PlayerPrefs.GetString("TencentUserID")+"highRank"))
            {
                _rank.GetComponent<Text>().text = "444";
            }
            else
            {
                _rank.GetComponent<Text>().text = PlayerPrefs.GetInt(PlayerPrefs.GetString("TencentUserID") + "highRank").ToString();
            }            
        }
        else
        {
            if (!PlayerPrefs.HasKey(PlayerPrefs.GetString("TencentUserID") + "highRank") || Server_Miririo.Rank < PlayerPrefs.GetInt(PlayerPrefs.GetString("TencentUserID") + "highRank"))
            {
                _rank.GetComponent<Text>().text = Server_Miririo.Rank.ToString();
                PlayerPrefs.SetInt(PlayerPrefs.GetString("TencentUserID") + "highRank", Server_Miririo.Rank);
            }
            else
            {
                _rank.GetComponent<Text>().text = PlayerPrefs.GetInt(PlayerPrefs.GetString("TencentUserID") + "highRank").ToString();
            }
            _parcent.GetComponent<Text>().text = Server_Miririo.Parcent.ToString();
            _overSetp.SetActive(true);
            print(" Server_Miririo.Parcent" + Server_Miririo.Parcent.ToString());
        }
    }

    public IEnumerator RankShow()
    {
        Debug.Log("RankShow");
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            SetRank();
        }
        else
        {
            // Polls once per second while Server_Miririo.Rank is still 0.
            while (Server_Miririo.Rank == 0)
            {
                yield return new WaitForSeconds(1);
            }
            SetRank();
        }
        yield return null;
    }
}
