/*
 * Tests of the platform bridges: analytics calls recorded by Umeng.Analytics, Android calls
 * recorded by AndroidJavaObject with answers fed back through EngineHost.UnitySendMessage, the
 * debug panel on DebugCanvas, and the two FPS counters. PluginScene makes an offline server on a
 * given channel plus the plugin, then clears both call logs. Because of that, start-up calls stay
 * out of the expected lists.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlatformTests
{
	[Fact]
	public void AnalyticsCallsAreRecorded()
	{
		Scene.Reset();
		Scene.Make<Example>();
		GameObject umeng = Scene.Make<UmengManager>().gameObject;
		EngineHost.Frame();
		foreach (float buttonTop in new[] { 100f, 300f })
		{
			// GUI tops of 100 and 300 become screen points, which count y from the bottom, 50
			// below each top. The two clicks are expected to log StartLevel and FinishLevel of
			// "your level name".
			EngineHost.PressMouse(new Vector3(400, Screen.height - buttonTop - 50, 0));
			EngineHost.Frames(2);
			EngineHost.ReleaseMouse();
			EngineHost.Frame();
		}

		// An event with a key and value logs as {coins=6}, and one with a single label logs that
		// label as it is.
		Plugin_Miririo.Event("Buy", "coins", "6");
		Plugin_Miririo.Event("Coin", "gift");
		Plugin_Miririo.Event("Share");
		Plugin_Miririo.StartLevel("run");
		Plugin_Miririo.FinishLevel("run");
		Plugin_Miririo.FailLevel("run");
		// These messages drive UmengManager's pause, resume and quit handlers, which are expected
		// to log onPause, onResume and onKillProcess.
		umeng.SendMessage("OnApplicationPause", true);
		umeng.SendMessage("OnApplicationPause", false);
		umeng.SendMessage("OnApplicationQuit");

		Assert.Equal(new[] {
			"StartWithAppKeyAndChannelId(app key,App Store)", "SetLogEnabled(true)",
			"StartLevel(your level name)", "FinishLevel(your level name)",
			"Event(Buy,{coins=6})", "Event(Coin,gift)", "Event(Share)",
			"StartLevel(run)", "FinishLevel(run)", "FailLevel(run)",
			"onPause()", "onResume()", "onKillProcess()" }, Umeng.Analytics.Calls);
	}

	static Plugin_Miririo PluginScene(string channel)
	{
		Scene.Make<Server_Miririo>("Server_Miririo", s => { s.OffLineMode = true; s.CurrentChannel = channel; });
		Plugin_Miririo plugin = Scene.Make<Plugin_Miririo>("Plugin_Miririo");
		AndroidJavaObject.Calls.Clear();
		Umeng.Analytics.Calls.Clear();
		return plugin;
	}

	[Fact]
	public void AndroidSideCallsAndCallbacks()
	{
		Scene.Reset();
		// HW is set to 1 before the plugin is built. With it, InitBanner is expected to log both
		// initBanner and destroyBanner, while the wxgame test without HW sees no banner call.
		PlayerPrefs.SetString("HW", "1");
		Plugin_Miririo plugin = PluginScene("official");
		Scene.Make<IAPpay>();
		Animator animator = null;
		Announcement announcement = Scene.Make<Announcement>("Announcement", a =>
		{
			a.gameObject.AddComponent<MeshRenderer>();
			a.a = animator = Scene.Part<Animator>("Animator", a.transform);
		});

		plugin.InitBanner();
		plugin.ShowVideo();
		plugin.show_insert();
		Plugin_Miririo.Message("公告");
		plugin.Exit(false);
		Assert.Equal(new[] { "initBanner()", "destroyBanner()", "ShowVideo()", "show_insert()", "Message(公告)", "ExitGame()" }, AndroidJavaObject.Calls);

		bool skipped = false;
		// The flag is cleared first, so reading true after the messages shows that they set it.
		SmallContinueScript._canShowContinue = false;
		SmallContinueScript.OnGameContinueSkipped += () => skipped = true;
		EngineHost.UnitySendMessage("Plugin_Miririo", "NotPay", "");
		EngineHost.UnitySendMessage("Plugin_Miririo", "IfFix", "1");
		EngineHost.UnitySendMessage("Plugin_Miririo", "onAdsPrepared", "1");
		EngineHost.UnitySendMessage("Plugin_Miririo", "GoStop", "");
		EngineHost.UnitySendMessage("Plugin_Miririo", "Reshow_insert", ServerStandIn.Url + "/setting/GameDataLoad.json");
		Assert.True(IAPpay.NotDo);
		Assert.Equal("1", Plugin_Miririo.fix);
		Assert.Equal("1", Plugin_Miririo.Prepared);
		Assert.True(SmallContinueScript._canShowContinue);
		Assert.True(skipped);
		Assert.Contains("Event(AD,_Reshow_insert)", Umeng.Analytics.Calls);

		// No trigger is expected right after the messages. Trigger a1 and the announcement's
		// texture are expected only after further frames.
		Assert.Empty(animator.Triggers);
		Assert.True(EngineHost.RunUntil(() => animator.Triggers.Contains("a1"), 300));
		Assert.NotNull(announcement.GetComponent<Renderer>().material.mainTexture);
	}

	[Fact] // rule: banner and ad readiness only when HW is 1; on channel wxgame the insert is the Tencent ad
	public void NoBannerWithoutHWAndTencentAdOnWxgame()
	{
		Scene.Reset();
		// HW is never set here, so the banner calls and onAdsPrepared are expected to do nothing.
		// show_insert on wxgame is expected to call ShowTencentAd alone.
		Plugin_Miririo plugin = PluginScene("wxgame");

		plugin.InitBanner();
		plugin.destroyBanner();
		plugin.show_insert();
		EngineHost.UnitySendMessage("Plugin_Miririo", "onAdsPrepared", "1");

		Assert.Equal(new[] { "ShowTencentAd()" }, AndroidJavaObject.Calls);
		Assert.False(Plugin_Miririo.BannerOK);
		Assert.Equal("", Plugin_Miririo.Prepared);
	}

	[Fact] // the debug panel
	public void DebugPanel()
	{
		Scene.Reset();
		DebugCanvas canvas = LoadingScene.Make();
		// The pid buttons read these keys. The two purchaseProduct calls differ only in the last
		// flag: True before SDKpay switches the mode to CarriersMode, False after.
		PlayerPrefs.SetString("IsSDKChannel", "1");
		PlayerPrefs.SetString("SDKPay", "0,1");
		AndroidJavaObject.Calls.Clear();

		canvas.pid01();
		canvas.SDKpay();
		canvas.pid02();
		Assert.Equal("CarriersMode", canvas.SDKPay.text);
		Assert.Equal(new[] { "purchaseProduct(,0,1,,0,True)", "purchaseProduct(,0,1,,0,False)" }, AndroidJavaObject.Calls);

		canvas.ShowShare();
		Assert.Equal("MD5:False", canvas.ResultText2.text);

		// Each LoadWords adds a dot up to three and then starts over, so five calls give 0, 1, 2,
		// 3 and 0 dots.
		Server_Miririo.IsOnline = true;
		var words = new System.Collections.Generic.List<string>();
		for (int i = 0; i < 5; i++) { canvas.LoadWords(); words.Add(canvas.WaitBlockerText.text); }
		Assert.Equal(new[] { "加载中", "加载中.", "加载中..", "加载中...", "加载中" }, words);

		// DeteleData is expected to remove stored keys, which is checked on IsSDKChannel.
		canvas.DeteleData();
		Assert.False(PlayerPrefs.HasKey("IsSDKChannel"));
	}

	[Fact] // FPS counters
	public void FpsTextsFollowFrameTimes()
	{
		Scene.Reset();
		try
		{
			// Engine time advances 1/20 s per frame here. The finally block puts back 1/30 so
			// later tests keep their timing.
			EngineHost.FrameStep = 1f / 20f;
			Scene.Part<Animator>("Running");
			Scene.Part<Animator>("Stopped").enabled = false;
			FPSDisplay display = Scene.Make<FPSDisplay>("FPSDisplay", f => f._fps = Scene.Part<Text>("FPS"));
			Text hud = Scene.Make<HUDFPS>("HUDFPS", h => h.gameObject.AddComponent<Text>()).GetComponent<Text>();
			// Sixty frames at 1/20 s give 3 s of engine time. Both counters are expected to read
			// 20 FPS: dark red on FPSDisplay, yellow on HUDFPS.
			EngineHost.Frames(60);

			string[] lines = display._fps.text.Split('\n');
			// The invariant culture keeps a comma decimal separator from breaking the parse, and
			// the match is to 2 decimal places.
			Assert.Equal(20f, float.Parse(lines[0], System.Globalization.CultureInfo.InvariantCulture), 2);
			Assert.Equal("2 1", lines[1]);
			Assert.Equal(new Color(0.5f, 0, 0, 1), display._fps.color);
			Assert.Equal("20.00 FPS", hud.text);
			Assert.Equal(Color.yellow, hud.material.color);
		}
		finally { EngineHost.FrameStep = 1f / 30f; }
	}
}
