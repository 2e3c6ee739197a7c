/*
 * Tests of the loading scene. LoadingScene builds a Server_Miririo, a Plugin_Miririo and a
 * DebugCanvas with every UI part the canvas reads. Each test resets the scene and builds what it
 * needs. It then runs engine frames until a condition holds, and checks static fields of the game
 * classes, PlayerPrefs entries and the calls AndroidJavaObject recorded. The setup callback lets a
 * test change the server's address, version, channel or offline flag before the scene runs.
 */
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The loading scene as example/Program.cs builds it: Server_Miririo, Plugin_Miririo and DebugCanvas.
static class LoadingScene
{
	public static DebugCanvas Make(Action<Server_Miririo> setup = null, bool tencentButtons = true)
	{
		// The setup callback runs after ServerStandIn.PointAtStandIn, so whatever it assigns
		// overrides what that call set. The server and plugin are made before the canvas.
		Scene.Make<Server_Miririo>("Server_Miririo", s => { ServerStandIn.PointAtStandIn(s); setup?.Invoke(s); });
		Scene.Make<Plugin_Miririo>("Plugin_Miririo");
		return Canvas(tencentButtons);
	}

	public static DebugCanvas Canvas(bool tencentButtons = true)
	{
		// Fills every field this canvas is given before the callback returns. The plain
		// GameObjects carry no components, so tests only read their activeSelf. SDKPay starts as
		// SDKMode, which the debug panel test expects to flip to CarriersMode.
		return Scene.Make<DebugCanvas>("DebugCanvas", c =>
		{
			c.ResultText = Scene.Part<Text>("ResultText");
			c.ResultText2 = Scene.Part<Text>("ResultText2");
			c.ResultBuy = Scene.Part<Text>("ResultBuy");
			c.SDKPay = Scene.Part<Text>("SDKPay");
			c.SDKPay.text = "SDKMode";
			c.WaitBlockerTextButton = Scene.Part<Text>("WaitBlockerTextButton");
			c.WaitBlockerText = Scene.Part<Text>("WaitBlockerText");
			c.PanelTestButton = new GameObject("PanelTestButton");
			c.TencentButton = new GameObject("TencentButton");
			c.WaitBlocker = new GameObject("WaitBlocker");
			c.TouchToStartButton = new GameObject("TouchToStartButton");
			c.backgroud = Scene.Part<MeshRenderer>("backgroud").gameObject;
			c.LoginButton_1 = new GameObject("LoginButton_1");
			c.LoginButton_2 = new GameObject("LoginButton_2");
			c.LoginButton_3 = new GameObject("LoginButton_3");
			// False here is the one LoginButtonsFollowTheLoginFlags row that expects all four
			// buttons hidden, whatever the login flags are.
			c.isTencentButton = tencentButtons;
		});
	}

	/// <summary>Null when all four login buttons are hidden, true when all are shown (false when mixed).</summary>
	public static bool? LoginButtons(DebugCanvas c)
	{
		// Example: TencentButton shown and the three numbered buttons hidden gives false. Callers
		// compare against true or against (bool?)null, so a mixed state fails both ways.
		bool[] shown = { c.TencentButton.activeSelf, c.LoginButton_1.activeSelf, c.LoginButton_2.activeSelf, c.LoginButton_3.activeSelf };
		if (Array.TrueForAll(shown, b => b)) return true;
		if (Array.TrueForAll(shown, b => !b)) return null;
		return false;
	}

	/// <summary>An address on 127.0.0.1 where nothing listens: the server is down.</summary>
	public static string DeadUrl()
	{
		// Port 0 lets the system pick a free port. Stopping the listener frees it again, so a
		// connect there is refused unless something else takes the port in between.
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return "http://127.0.0.1:" + port;
	}
}

public class LoadingTests
{
	[Fact]
	public void LoadingFetchesTheSettings()
	{
		Scene.Reset();
		DebugCanvas canvas = LoadingScene.Make();
		Scene.Make<SplashScreenManager>();
		// RunUntil returning false fails the test. Waiting on both the stored UpdateCode and the
		// InitChannel call means the settings and the channel set-up are both done before anything
		// is checked.
		Assert.True(EngineHost.RunUntil(() => PlayerPrefs.GetString("UpdateCode") != "" && AndroidJavaObject.Calls.Contains("InitChannel(standin-key,standin-value)")));

		Assert.Equal(100, Server_Miririo.ServerProgress);
		Assert.False(Server_Miririo.LoadFailed);
		Assert.Equal("1", PlayerPrefs.GetString("isSDKNeed"));
		Assert.Equal("standin-key", PlayerPrefs.GetString("SDKKey"));
		Assert.Equal("001", PlayerPrefs.GetString("PID1paycode"));
		Assert.Equal("魔法球", PlayerPrefs.GetString("PID24des"));
		Assert.Equal("standin-ads", PlayerPrefs.GetString("officialADPlatform"));
		Assert.Equal("1", PlayerPrefs.GetString("HW"));
		Assert.Equal("1", PlayerPrefs.GetString("UpdateCode"));
		Assert.Equal("Progress:100%", canvas.ResultText.text);
		Assert.False(canvas.WaitBlocker.activeSelf);
		Assert.True(LoadingScene.LoginButtons(canvas));
		Assert.Contains("InitCarriers(standin-key,standin-value)", AndroidJavaObject.Calls);
		Assert.Contains("InitAd(standin-ads)", AndroidJavaObject.Calls);
	}

	// What the loading screen ends in when the settings cannot all be had.
	[Theory]
	[InlineData("server down", 10, true, 1, false)]
	[InlineData("no settings for the version", 10, true, 1, false)]
	[InlineData("no files for the channel", 90, false, 4, false)]
	[InlineData("server down, settings of an earlier run", 100, true, 1, true)]
	[InlineData("offline mode", 100, false, -1, true)]
	public void LoadingFailsOrFallsBack(string situation, int progress, bool failed, int failedNumber, bool loginButtons)
	{
		Scene.Reset();
		// The dead address is taken before the scene is built, so the two server-down rows and the
		// offline row all point serverlocal at a refused port.
		string dead = LoadingScene.DeadUrl();
		// Only the "earlier run" row matches. A stored UpdateCode of 1 is what turns a dead server
		// into progress 100 with login buttons shown, although LoadFailed is still true.
		if (situation.EndsWith("earlier run")) PlayerPrefs.SetString("UpdateCode", "1");
		DebugCanvas canvas = LoadingScene.Make(s =>
		{
			// StartsWith catches both server-down rows.
			if (situation.StartsWith("server down") || situation == "offline mode") s.serverlocal = dead + "/setting";
			// Version 9.9 makes the "no settings" row, which is expected to end like server down:
			// progress 10, failed, LoadFailedNumber 1.
			if (situation == "no settings for the version") s.Version = "9.9";
			// This row is expected to stop at 90 with LoadFailed false but LoadFailedNumber 4,
			// leaving isSDKNeed empty.
			if (situation == "no files for the channel") s.CurrentChannel = "nochannel";
			s.OffLineMode = situation == "offline mode";
		});
		// For the channel row the wait also needs UpdateCode to be set, so reaching progress 90
		// alone does not end it early.
		Assert.True(EngineHost.RunUntil(() => Server_Miririo.ServerProgress == progress && Server_Miririo.LoadFailedNumber == failedNumber
			&& (situation != "no files for the channel" || PlayerPrefs.GetString("UpdateCode") != ""), 600));
		// Twenty more frames before the checks make a state that held only for a moment fail the
		// asserts.
		EngineHost.Frames(20);

		Assert.Equal(progress, Server_Miririo.ServerProgress);
		Assert.Equal(failed, Server_Miririo.LoadFailed);
		Assert.Equal(failedNumber, Server_Miririo.LoadFailedNumber);
		// Rows with loginButtons true expect all four buttons shown. The others expect all four
		// hidden, never a mix, and WaitBlocker is always expected to be the opposite.
		Assert.Equal(loginButtons ? true : (bool?)null, LoadingScene.LoginButtons(canvas));
		Assert.Equal(!loginButtons, canvas.WaitBlocker.activeSelf);
		if (situation != "offline mode")
			Assert.Equal("网络出错，请联网重启T_T", canvas.WaitBlockerText.text);
		else
			Assert.DoesNotContain(AndroidJavaObject.Calls, c => c.StartsWith("FunctionL"));
		if (situation == "no files for the channel")
			Assert.Equal("", PlayerPrefs.GetString("isSDKNeed"));
	}

	// LoadTime marks a new day (Signed, DailyPopShow) once a day.
	[Theory]
	[InlineData("never", true)]
	[InlineData("yesterday", true)]
	[InlineData("today", false)]
	public void LoadTimeMarksANewDayOnce(string lastDay, bool newDay)
	{
		Scene.Reset();
		if (lastDay != "never")
			PlayerPrefs.SetString("TodayTime", DateTime.Now.AddDays(lastDay == "yesterday" ? -1 : 0).ToString("yyyy-MM-dd"));
		Server_Miririo server = Scene.Make<Server_Miririo>("Server_Miririo", ServerStandIn.PointAtStandIn);
		// Only LoadTime is started, through Scene.Call, without the rest of the loading flow. The
		// test waits for isOnlineTime before reading its results.
		server.StartCoroutine((System.Collections.IEnumerator)Scene.Call(server, "LoadTime"));
		Assert.True(EngineHost.RunUntil(() => Server_Miririo.isOnlineTime, 300));

		Assert.Equal(newDay, Server_Miririo.isNewDay);
		// After any row TodayTime holds today's date, so running LoadTime again the same day would
		// be the "today" row: no Signed and DailyPopShow 0.
		Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), PlayerPrefs.GetString("TodayTime"));
		Assert.Equal(newDay ? "1" : "", PlayerPrefs.GetString("Signed"));
		Assert.Equal(newDay ? 1 : 0, PlayerPrefs.GetInt("DailyPopShow"));
	}

	// Which login buttons DebugCanvas shows once loading is at 100, by the login flags.
	[Theory]
	[InlineData(false, false, false, false, true, true)]
	[InlineData(true, false, false, false, true, false)]
	[InlineData(false, true, false, false, true, false)]
	[InlineData(true, false, false, true, true, true)]
	[InlineData(false, true, true, false, true, true)]
	[InlineData(true, true, false, false, true, true)]
	[InlineData(false, false, true, false, true, true)]
	[InlineData(false, false, false, false, false, false)]
	public void LoginButtonsFollowTheLoginFlags(bool qq, bool wechat, bool diffQQ, bool diffWechat, bool tencentButtons, bool shown)
	{
		Scene.Reset();
		// The server is offline and no plugin object is made, so the login flags are set directly
		// as statics. Per the rows, qq or wechat alone hides the buttons, while no flag, both
		// flags, or any diff flag shows them.
		Scene.Make<Server_Miririo>("Server_Miririo", s => s.OffLineMode = true);
		Plugin_Miririo.isQQlogin = qq;
		Plugin_Miririo.iswechatlogin = wechat;
		Plugin_Miririo.isdiffQQlogin = diffQQ;
		Plugin_Miririo.isdiffwechatlogin = diffWechat;
		DebugCanvas canvas = LoadingScene.Canvas(tencentButtons);
		EngineHost.Frames(2);

		Assert.False(canvas.WaitBlocker.activeSelf);
		Assert.Equal(shown ? true : (bool?)null, LoadingScene.LoginButtons(canvas));
		Assert.False(canvas.TouchToStartButton.activeSelf);
		// isshowdiff is expected to be true exactly when either diff flag is set.
		Assert.Equal(diffQQ || diffWechat, DebugCanvas.isshowdiff);
	}

	[Fact]
	public void SplashFinishesAfterItsDelay()
	{
		Scene.Reset();
		Scene.Make<SplashScreenManager>();
		// With a 1/30 s step, as the FPS test restores, 85 frames are about 2.83 s. By then the
		// splash must not have finished or asked for a scene, and it must finish within the next
		// RunUntil limit.
		EngineHost.Frames(85);
		Assert.False(SplashScreenManager.isspalshfinished);
		Assert.Empty(EngineHost.ScenesRequested);

		Assert.True(EngineHost.RunUntil(() => SplashScreenManager.isspalshfinished, 10));
		Assert.Equal(new[] { "1" }, EngineHost.ScenesRequested);
	}
}
