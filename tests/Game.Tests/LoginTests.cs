/*
 * Login and logout tests. Each builds the offline loading scene and drives a login or logout
 * through DebugCanvas, ResultScript or Lk. The Android side's answers are fed to Plugin_Miririo
 * through EngineHost.UnitySendMessage. The checks read the stored TencentUserID, the static login
 * flags, the scenes requested and the recorded Android calls.
 */
using UnityEngine;
using Xunit;

public class LoginTests
{
	[Fact] // visitor login from the loading screen
	public void VisitorLogsIn()
	{
		Scene.Reset();
		DebugCanvas canvas = LoadingScene.Make(s => s.OffLineMode = true);
		Assert.True(EngineHost.RunUntil(() => canvas.LoginButton_1.activeSelf, 10));

		// Pressing twice is deliberate: exactly one TencentLogin(0) call and one request for scene
		// 1 show that the second press is ignored.
		canvas.Login_Visitor();
		canvas.Login_Visitor();

		Assert.Equal("player", PlayerPrefs.GetString("TencentUserID"));
		Assert.Equal(new[] { "1" }, EngineHost.ScenesRequested);
		Assert.True(DebugCanvas.isbuttonpress);
		Assert.Single(AndroidJavaObject.Calls, "TencentLogin(0)");
	}

	// WeChat/QQ login goes to the Android side, whose answers arrive through UnitySendMessage.
	[Theory]
	[InlineData("Login_WeChat", "TencentLogin(1)", "2", "wechat")]
	[InlineData("Login_QQ", "TencentLogin(2)", "1", "qq")]
	[InlineData("Login_WeChat", "TencentLogin(1)", "5", "diffwechat")]
	[InlineData("Login_QQ", "TencentLogin(2)", "6", "diffqq")]
	public void TencentLoginAnswers(string button, string sent, string result, string loggedIn)
	{
		Scene.Reset();
		DebugCanvas canvas = LoadingScene.Make(s => s.OffLineMode = true);
		EngineHost.Frame();

		// The row names the button method, and Scene.Call invokes it by that name.
		Scene.Call(canvas, button);
		Assert.Contains(sent, AndroidJavaObject.Calls);
		Assert.True(DebugCanvas.isbuttonpress);
		EngineHost.UnitySendMessage("Plugin_Miririo", "TencentAcount", "id42");
		// Result 1 sets isQQlogin, 2 iswechatlogin, 5 isdiffwechatlogin and 6 isdiffQQlogin. Only
		// that one flag may end up set, and isbuttonpress is cleared.
		EngineHost.UnitySendMessage("Plugin_Miririo", "TencentResult", result);

		Assert.Equal("id42", PlayerPrefs.GetString("TencentUserID"));
		Assert.False(DebugCanvas.isbuttonpress);
		Assert.Equal(loggedIn == "wechat", Plugin_Miririo.iswechatlogin);
		Assert.Equal(loggedIn == "qq", Plugin_Miririo.isQQlogin);
		Assert.Equal(loggedIn == "diffwechat", Plugin_Miririo.isdiffwechatlogin);
		Assert.Equal(loggedIn == "diffqq", Plugin_Miririo.isdiffQQlogin);
		// A diff login loads no scene and asks the Android side for showDiffLogin instead.
		if (loggedIn.StartsWith("diff"))
		{
			Assert.Empty(EngineHost.ScenesRequested);
			Assert.Contains("showDiffLogin()", AndroidJavaObject.Calls);
		}
		else
			Assert.Equal(new[] { "1" }, EngineHost.ScenesRequested);
	}

	[Fact] // logging out, from the loading screen and from the results
	public void LoggingOut()
	{
		Scene.Reset();
		DebugCanvas canvas = LoadingScene.Make(s => s.OffLineMode = true);
		EngineHost.Frame();
		// The flag is set after the first frame, so it is still true when Loginout runs and must
		// clear it.
		Plugin_Miririo.iswechatlogin = true;

		canvas.Loginout();
		Assert.Equal(0, Server_Miririo.ServerProgress);
		Assert.False(Plugin_Miririo.iswechatlogin);
		Assert.True(DebugCanvas.tencentbuttonlock);
		Assert.Contains("TencentLoginOut()", AndroidJavaObject.Calls);

		UserInfo.vcoter = "visitor";
		// ResultScript needs its private _canvas filled before LoginOut. That logout requests
		// scene 0, not 1, clears vcoter and sets splash.
		ResultScript results = Scene.Make<ResultScript>("ResultScript", r => Scene.Set(r, "_canvas", Scene.Part<UnityEngine.UI.Canvas>("Canvas")));
		results.LoginOut();
		Assert.Equal(new[] { "0" }, EngineHost.ScenesRequested);
		Assert.Equal("", UserInfo.vcoter);
		Assert.True(ResultScript.splash);
	}

	[Fact] // Lk answers a pending diff login (ShowYi) and sends Escape on to ExitGame while lk is set
	public void LkDiffLoginAndEscape()
	{
		Scene.Reset();
		LoadingScene.Make(s => s.OffLineMode = true);
		// ShowYi arrives before Lk exists. After one frame with Lk, the test expects the diff
		// login flag set, yz empty and showDiffLogin called.
		EngineHost.UnitySendMessage("Plugin_Miririo", "ShowYi", "1");
		Scene.Make<Lk>();
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Frame();

		Assert.True(Plugin_Miririo.isdiffwechatlogin);
		Assert.Equal("", Plugin_Miririo.yz);
		Assert.Contains("showDiffLogin()", AndroidJavaObject.Calls);
		Assert.DoesNotContain("ExitGame()", AndroidJavaObject.Calls);

		// With lk false, the first Escape must not reach ExitGame. With lk set, the same key must
		// reach it.
		Lk.lk = true;
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Frame();
		Assert.Contains("ExitGame()", AndroidJavaObject.Calls);
	}
}
