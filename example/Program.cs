// The example host: does Unity's part for the game's first (loading) scene and no more. It creates
// the scene's objects with their real classes, each inactive, sets their serialized fields, then
// activates it; runs frames until loading ends, printing what the loading screen shows; then presses
// the visitor login and prints the scene asked for and the calls made to the Android side.
//
//   dotnet run --project example [SERVER]   (SERVER, or $GAME_SERVER, default http://127.0.0.1:8080)
using System;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
	static int Main(string[] args)
	{
		string server = (args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER")) ?? "http://127.0.0.1:8080";
		server = server.TrimEnd('/');

		Make<Server_Miririo>("Server_Miririo", s =>
		{
			s.Version = "1.0";
			s.CurrentChannel = "official";
			s.serverlocal = server + "/setting";
			s.time = server + "/time";
			s.exchange = server + "/exchange";
			s.UpLoadSocreWeb = server + "/UpLoadSocreWeb?";
			s.LogShow = true;
		});
		Make<Plugin_Miririo>("Plugin_Miririo", null);
		DebugCanvas canvas = Make<DebugCanvas>("DebugCanvas", c =>
		{
			c.ResultText = Part<Text>("ResultText");
			c.ResultText2 = Part<Text>("ResultText2");
			c.ResultBuy = Part<Text>("ResultBuy");
			c.SDKPay = Part<Text>("SDKPay");
			c.WaitBlockerTextButton = Part<Text>("WaitBlockerTextButton");
			c.WaitBlockerText = Part<Text>("WaitBlockerText");
			c.PanelTestButton = new GameObject("PanelTestButton");
			c.TencentButton = new GameObject("TencentButton");
			c.WaitBlocker = new GameObject("WaitBlocker");
			c.TouchToStartButton = new GameObject("TouchToStartButton");
			c.backgroud = Part<MeshRenderer>("backgroud").gameObject;
			c.LoginButton_1 = new GameObject("LoginButton_1");
			c.LoginButton_2 = new GameObject("LoginButton_2");
			c.LoginButton_3 = new GameObject("LoginButton_3");
			c.isTencentButton = true;
		});
		Make<Lk>("Lk", null);
		Make<UmengManager>("UmengManager", null);
		Make<SplashScreenManager>("SplashScreenManager", null);

		Console.WriteLine("Loading from " + server);
		string shown = null;
		int ended = -1;
		for (int frame = 0; frame < 3000 && (ended < 0 || frame < ended + 30); frame++)
		{
			EngineHost.Frame();
			string now = "[" + canvas.ResultText.text + "] [" + canvas.WaitBlockerTextButton.text + "] [" + canvas.WaitBlockerText.text + "]"
				+ (canvas.ResultText2.text != "" ? " [" + canvas.ResultText2.text + "]" : "");
			if (now != shown) Console.WriteLine("screen: " + (shown = now));
			// Runs on a second (the status text changes every half second), and past the splash's delay.
			if (ended < 0 && (Server_Miririo.LoadFailed || (Server_Miririo.ServerProgress == 100 && frame > 100))) ended = frame;
		}

		Console.WriteLine("login buttons shown: TencentButton=" + canvas.TencentButton.activeSelf
			+ " LoginButton_1=" + canvas.LoginButton_1.activeSelf + " LoginButton_2=" + canvas.LoginButton_2.activeSelf
			+ " LoginButton_3=" + canvas.LoginButton_3.activeSelf);
		if (Server_Miririo.LoadFailed)
		{
			Console.WriteLine("loading failed: " + canvas.WaitBlockerText.text);
			return 1;
		}

		Console.WriteLine("pressing the visitor login");
		canvas.Login_Visitor();
		EngineHost.Frame();
		Console.WriteLine("scenes asked for: " + string.Join(", ", EngineHost.ScenesRequested));
		Console.WriteLine("Android calls: " + string.Join(" | ", AndroidJavaObject.Calls));
		return 0;
	}

	// As a scene would: the object starts inactive, its fields are set, then it is activated.
	static T Make<T>(string name, Action<T> setup) where T : Component
	{
		var go = new GameObject(name);
		go.SetActive(false);
		T c = go.AddComponent<T>();
		setup?.Invoke(c);
		go.SetActive(true);
		return c;
	}

	static T Part<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}
}
