/*
 * Runs the loading screen. Each frame, Update copies Server_Miririo progress and errors into the
 * text fields and, once progress reaches 100, hides WaitBlocker and sets the login and start
 * buttons from Plugin_Miririo login flags. LoadWords runs every half second to animate a dotted
 * status line. All login handlers share the static isbuttonpress latch, and visitor login goes on
 * to TouchToStart, which loads level 1. The other public methods are button hooks for purchases,
 * ads, screenshot sharing, exit and clearing PlayerPrefs.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class DebugCanvas : MonoBehaviour
{
	/// <summary>
	/// Update copies this static text into ResultBuy every frame, so assigning it anywhere changes
	/// the purchase display.
	/// </summary>
	public static string resultstring = "无";

	public Text ResultText;

	public Text ResultText2;

	public Text ResultBuy;

	public Text SDKPay;

	public static int ad;

	public GameObject PanelTestButton;

	public Text WaitBlockerTextButton;

	public Text WaitBlockerText;

	/// <summary>
	/// Starts true and is cleared the first time the login buttons are set up, so that block runs
	/// once per process. Because it is static, it stays false if the scene loads again.
	/// </summary>
	public static bool tencentbuttonlock = true;

	public GameObject TencentButton;

	public GameObject WaitBlocker;

	public GameObject TouchToStartButton;

	public GameObject backgroud;

	public bool isPanelTestButton;

	public bool isTencentButton;

	public GameObject LoginButton_1;

	public GameObject LoginButton_2;

	public GameObject LoginButton_3;

	/// <summary>
	/// Static latch set by every login handler. Once it is true, further logins and TouchToStart do
	/// nothing.
	/// </summary>
	public static bool isbuttonpress;

	public static bool isshowdiff;

	/// <summary>
	/// Set in Awake, so it refers to the instance that woke most recently.
	/// </summary>
	public static DebugCanvas dc;

	public int li;

	public static string userId = "visitor";

	/// <summary>
	/// Dot counter for LoadWords, cycling from 0 to 3.
	/// </summary>
	private int point;

	/// <summary>
	/// Shared instance used by the login, logout and ad buttons. The purchase, share and exit
	/// handlers create a new instance on each call instead.
	/// </summary>
	public Plugin_Miririo q = new Plugin_Miririo();

	private bool isSDKpay = true;

	/// <summary>
	/// True until WaitBlocker has been hidden. Either hide path in Update clears it.
	/// </summary>
	private bool WaitBlockerLock = true;

	private void Awake()
	{
		DebugCanvas.dc = this;
	}

	private void Start()
	{
		// Checking that the saved path exists first means a missing file leaves the default
		// background in place.
		if (File.Exists(PlayerPrefs.GetString("LoadPNGBackGround")))
		{
			// LoadImage replaces the texture's size with the image's own size, so 1920x1080 is
			// only the starting allocation.
			Texture2D texture2D = new Texture2D(1920, 1080);
			texture2D.LoadImage(File.ReadAllBytes(PlayerPrefs.GetString("LoadPNGBackGround")));
			this.backgroud.GetComponent<Renderer>().material.mainTexture = texture2D;
		}
		if (this.isPanelTestButton)
		{
			this.PanelTestButton.SetActive(true);
		}
		else
		{
			this.PanelTestButton.SetActive(false);
		}
		// Every login and start button starts hidden, and Update reveals them once loading reaches
		// 100.
		this.TencentButton.SetActive(false);
		this.LoginButton_1.SetActive(false);
		this.LoginButton_2.SetActive(false);
		this.LoginButton_3.SetActive(false);
		this.TouchToStartButton.SetActive(false);
		// Fills in the status text immediately and then refreshes it every 0.5 seconds.
		base.InvokeRepeating("LoadWords", 0f, 0.5f);
	}

	private void Update()
	{
		this.ResultText.text = "Progress:" + Server_Miririo.ServerProgress.ToString() + "%";
		this.WaitBlockerTextButton.text = Server_Miririo.ServerProgress.ToString() + "%";
		if (Server_Miririo.LoadFailed)
		{
			this.ResultText2.text = "Progress:网络错误:" + Server_Miririo.LoadFailedNumber + ":" + Server_Miririo.LoadFailedWord;
		}
		this.ResultBuy.text = DebugCanvas.resultstring;
		// Runs once, and only when the static lock is still set, progress is exactly 100 and
		// isTencentButton is enabled.
		if (DebugCanvas.tencentbuttonlock && Server_Miririo.ServerProgress == 100 && this.isTencentButton)
		{
			this.WaitBlockerLock = false;
			this.WaitBlocker.SetActive(false);
			DebugCanvas.tencentbuttonlock = false;
			// Whether or not a login is already recorded, every branch below that runs shows the
			// four login buttons. Checks later in the same frame can hide them again.
			if (!Plugin_Miririo.isQQlogin && !Plugin_Miririo.iswechatlogin)
			{
				this.TencentButton.SetActive(true);
				this.LoginButton_1.SetActive(true);
				this.LoginButton_2.SetActive(true);
				this.LoginButton_3.SetActive(true);
			}
			else
			{
				if (Plugin_Miririo.isdiffQQlogin || Plugin_Miririo.isdiffwechatlogin)
				{
					this.TencentButton.SetActive(true);
					this.LoginButton_1.SetActive(true);
					this.LoginButton_2.SetActive(true);
					this.LoginButton_3.SetActive(true);
				}
				else
				{
					if (!Plugin_Miririo.isdiffQQlogin && !Plugin_Miririo.isdiffwechatlogin)
					{
						this.TencentButton.SetActive(true);
						this.LoginButton_1.SetActive(true);
						this.LoginButton_2.SetActive(true);
						this.LoginButton_3.SetActive(true);
					}
					else
					{
						this.TouchToStartButton.SetActive(false);
					}
				}
			}
		}
		// For builds without login buttons: once progress reaches 100 the blocker is hidden a
		// single time, and TouchToStartButton stays hidden as well.
		if (this.WaitBlockerLock && Server_Miririo.ServerProgress == 100 && !this.isTencentButton)
		{
			this.WaitBlockerLock = false;
			this.WaitBlocker.SetActive(false);
			this.TouchToStartButton.SetActive(false);
		}
		// Exactly one of isQQlogin and iswechatlogin is set and both diff flags match, so every
		// button is hidden. For example, isQQlogin true, iswechatlogin false and both diff flags
		// false hides everything. This runs each frame and overrides what the block above showed.
		if (Plugin_Miririo.isQQlogin != Plugin_Miririo.iswechatlogin && Plugin_Miririo.isdiffQQlogin == Plugin_Miririo.isdiffwechatlogin)
		{
			this.TouchToStartButton.SetActive(false);
			this.TencentButton.SetActive(false);
			this.LoginButton_1.SetActive(false);
			this.LoginButton_2.SetActive(false);
			this.LoginButton_3.SetActive(false);
		}
		// Exactly one login flag and exactly one diff flag are set, so the login buttons are shown
		// again every frame while TouchToStartButton stays hidden.
		if (Plugin_Miririo.isQQlogin != Plugin_Miririo.iswechatlogin && Plugin_Miririo.isdiffQQlogin != Plugin_Miririo.isdiffwechatlogin)
		{
			this.TencentButton.SetActive(true);
			this.LoginButton_1.SetActive(true);
			this.LoginButton_2.SetActive(true);
			this.LoginButton_3.SetActive(true);
			this.TouchToStartButton.SetActive(false);
		}
		// isshowdiff becomes true the first time either diff flag is seen, and nothing here sets
		// it back.
		if (!DebugCanvas.isshowdiff)
		{
			if (Plugin_Miririo.isdiffQQlogin || Plugin_Miririo.isdiffwechatlogin)
			{
				DebugCanvas.isshowdiff = true;
			}
		}
	}

	public void LoadWords()
	{
		// The normal loading text is used only when there is no failure word and no pending
		// resource reload. Otherwise the update message is shown. In both cases point picks 0 to 3
		// trailing dots.
		if (Server_Miririo.LoadFailedWord == string.Empty && !Server_Miririo.Instance.ReloadresouceNeed)
		{
			if (this.point == 0)
			{
				this.WaitBlockerText.text = "加载中";
			}
			if (this.point == 1)
			{
				this.WaitBlockerText.text = "加载中.";
			}
			if (this.point == 2)
			{
				this.WaitBlockerText.text = "加载中..";
			}
			if (this.point == 3)
			{
				this.WaitBlockerText.text = "加载中...";
			}
		}
		else
		{
			if (this.point == 0)
			{
				this.WaitBlockerText.text = "游戏更新，正在努力加载资源，请耐心等待";
			}
			if (this.point == 1)
			{
				this.WaitBlockerText.text = "游戏更新，正在努力加载资源，请耐心等待.";
			}
			if (this.point == 2)
			{
				this.WaitBlockerText.text = "游戏更新，正在努力加载资源，请耐心等待..";
			}
			if (this.point == 3)
			{
				this.WaitBlockerText.text = "游戏更新，正在努力加载资源，请耐心等待...";
			}
		}
		// Each later assignment overrides the earlier ones, so a network failure replaces the
		// dotted text and IsOnlineUpdate replaces both.
		if (!Server_Miririo.IsOnline || Server_Miririo.LoadFailed || Server_Miririo.LoadFailedWord != string.Empty)
		{
			this.WaitBlockerText.text = "网络出错，请联网重启T_T";
		}
		if (Server_Miririo.IsOnlineUpdate)
		{
			this.WaitBlockerText.text = "当前版本太久，请下载最新版本";
		}
		// Wraps 3 back to 0, so a call that shows three dots is followed by one that shows none.
		this.point++;
		if (this.point == 4)
		{
			this.point = 0;
		}
	}

	public void DeteleData()
	{
		// Deletes every PlayerPrefs key, including LoadPNGBackGround and TencentUserID.
		PlayerPrefs.DeleteAll();
	}

	public void ShowShare()
	{
		this.ResultText2.text = "MD5:" + Plugin_Miririo.MD5March.ToString();
	}

	public void ShowAD()
	{
	}

	public void SDKpay()
	{
		// The toggle reads the button label: SDKMode switches to CarriersMode with isSDKpay false,
		// and any other text switches back to SDKMode with true. isSDKpay starts true whatever the
		// label says at first.
		if ("SDKMode" == this.SDKPay.text)
		{
			this.SDKPay.text = "CarriersMode";
			this.isSDKpay = false;
		}
		else
		{
			this.SDKPay.text = "SDKMode";
			this.isSDKpay = true;
		}
	}

	/// <summary>
	/// Each pidNN handler creates a new Plugin_Miririo and buys one fixed product id, passing the
	/// current payment-mode flag.
	/// </summary>
	public void pid01()
	{
		Plugin_Miririo plugin_Miririo = new Plugin_Miririo();
		plugin_Miririo.Buy("Coin500", this.isSDKpay);
	}

	public void pid02()
	{
		Plugin_Miririo plugin_Miririo = new Plugin_Miririo();
		plugin_Miririo.Buy("Coin1500", this.isSDKpay);
	}

	public void pid03()
	{
		Plugin_Miririo plugin_Miririo = new Plugin_Miririo();
		plugin_Miririo.Buy("Coin4000", this.isSDKpay);
	}

	public void pid04()
	{
		Plugin_Miririo plugin_Miririo = new Plugin_Miririo();
		plugin_Miririo.Buy("Coin10000", this.isSDKpay);
	}

	public void pid05()
	{
		Plugin_Miririo plugin_Miririo = new Plugin_Miririo();
		plugin_Miririo.Buy("Moeny5", this.isSDKpay);
	}

	public void pid06()
	{
		Plugin_Miririo plugin_Miririo = new Plugin_Miririo();
		plugin_Miririo.Buy("Moeny6", this.isSDKpay);
	}

	public void pid07()
	{
		Plugin_Miririo plugin_Miririo = new Plugin_Miririo();
		plugin_Miririo.Buy("Moeny7", this.isSDKpay);
	}

	public void sharepicture(string path)
	{
		Plugin_Miririo plugin_Miririo = new Plugin_Miririo();
		// Passes false as the second argument to SharePNG, while CorSharePNG passes true.
		plugin_Miririo.SharePNG(path, false);
	}

	public void Exit()
	{
		Plugin_Miririo plugin_Miririo = new Plugin_Miririo();
		// Passes isSDKpay, whereas the Escape handler in Lk always passes true.
		plugin_Miririo.Exit(this.isSDKpay);
	}

	public void ScreenShare()
	{
		// The screenshot is not written to disk right away, so this method builds the expected
		// path and CorSharePNG waits for the file.
		Application.CaptureScreenshot("screencapture.png");
		string path = string.Empty;
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			path = Application.persistentDataPath;
		}
		else
		{
			if (Application.platform == RuntimePlatform.WindowsPlayer)
			{
				path = Application.dataPath;
			}
			else
			{
				if (Application.platform == RuntimePlatform.WindowsEditor)
				{
					path = Application.dataPath;
					path = path.Replace("/Assets", null);
				}
			}
		}
		path += "/screencapture.png";
		base.StartCoroutine(this.CorSharePNG(path));
	}

	public void TouchToStart()
	{
		// Login_Visitor calls this before it sets isbuttonpress, which is why the visitor path
		// still loads the level.
		if (!DebugCanvas.isbuttonpress)
		{
			// Starts loading build index 1 in the background. The returned operation is not kept
			// or awaited.
			Application.LoadLevelAsync(1);
			this.PrintLocal("Plugin_Miririo.isQQlogin=" + Plugin_Miririo.isQQlogin + " Plugin_Miririo.iswechatlogin=" + Plugin_Miririo.iswechatlogin);
			this.PrintLocal("Plugin_Miririo.isdiffQQlogin=" + Plugin_Miririo.isdiffQQlogin + " Plugin_Miririo.isdiffwechatlogin=" + Plugin_Miririo.isdiffwechatlogin);
		}
	}

	public void PrintLocal(string msg)
	{
	}

	private IEnumerator CorSharePNG(string imagePath)
	{
		Plugin_Miririo q = new Plugin_Miririo();
		// Polls once a second until the screenshot exists. If the file never appears, the
		// coroutine keeps waiting until this object is destroyed.
		while (!File.Exists(imagePath))
		{
			yield return new WaitForSeconds(1f);
		}
		q.SharePNG(imagePath, true);
		yield return null;
	}

	public void Login_Visitor()
	{
		// These two values are written before the latch check, so they change even when a login
		// has already happened.
		DebugCanvas.userId = "visitor";
		PlayerPrefs.SetString("TencentUserID", "player");
		if (!DebugCanvas.isbuttonpress)
		{
			// TouchToStart has to run while isbuttonpress is still false. Setting the latch first
			// would stop it from loading the level.
			Plugin_Miririo.Instance.TencentAcount(string.Empty);
			this.q.TencentLogin(0);
			this.TouchToStart();
			DebugCanvas.isbuttonpress = true;
		}
	}

	public void Login_WeChat()
	{
		if (!DebugCanvas.isbuttonpress)
		{
			// Unlike the visitor path, this does not load the level.
			this.q.TencentLogin(1);
			DebugCanvas.isbuttonpress = true;
		}
	}

	public void Login_QQ()
	{
		if (!DebugCanvas.isbuttonpress)
		{
			this.q.TencentLogin(2);
			DebugCanvas.isbuttonpress = true;
		}
	}

	public void Loginout()
	{
		// Leaves isbuttonpress set, so logins stay blocked after logging out.
		this.q.TencentLoginOut();
	}

	public void ButtonADEvent0()
	{
		// Each ad button shows and then rewards the same slot index, from 0 to 3.
		this.q.ShowAd(0);
		this.q.RewardAd(0);
	}

	public void ButtonADEvent1()
	{
		this.q.ShowAd(1);
		this.q.RewardAd(1);
	}

	public void ButtonADEvent2()
	{
		this.q.ShowAd(2);
		this.q.RewardAd(2);
	}

	public void ButtonADEvent3()
	{
		this.q.ShowAd(3);
		this.q.RewardAd(3);
	}

	public void ButtonExchange()
	{
		// Called on the class itself, not on q.
		Plugin_Miririo.Exchange();
	}
}
