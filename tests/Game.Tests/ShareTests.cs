// Screenshot and share.
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests that screenshots from the game screen, the share panel and the debug canvas are written to
/// disk, handed to the Java share call and free their textures.
/// </summary>
public class ShareTests
{
	/// <summary>Makes the component with every empty GameObject or engine-component field pointing at a plain part, as the scene wires it.</summary>
	static T Wired<T>(System.Action<T> setup = null) where T : Component
	{
		// Wiring happens inside the Make setup, before activation, so Awake and OnEnable already
		// see the parts. Only fields declared on T and still null are filled. Fields of the game's
		// own component types stay null.
		return Scene.Make<T>(typeof(T).Name, c =>
		{
			foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
			{
				if (f.GetValue(c) != null) continue;
				if (f.FieldType == typeof(GameObject)) f.SetValue(c, new GameObject(f.Name));
				else if (f.FieldType == typeof(Transform)) f.SetValue(c, new GameObject(f.Name).transform);
				else if (f.FieldType.Assembly == typeof(GameObject).Assembly && typeof(Component).IsAssignableFrom(f.FieldType))
					f.SetValue(c, new GameObject(f.Name).AddComponent(f.FieldType));
			}
			// Runs after wiring, so it can use the wired parts, as the ResultScript test does with
			// _sharePanle.
			setup?.Invoke(c);
		});
	}

	static void AssertSharedPng(string file, bool timeline)
	{
		string path = Application.persistentDataPath + "/" + file;
		// The share call is recorded with the full path and the timeline flag. The file's first
		// four bytes must match the expected header.
		Assert.Contains("SharePicture(" + path + "," + timeline + ")", AndroidJavaObject.Calls);
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(path)[..4]);
	}

	[Fact]
	public void ScreenshotsAreWrittenAndShared()
	{
		Scene.Reset();
		// Old files are deleted first, so each header check reads output from this run.
		foreach (string f in new[] { "screen.png", "Share.png", "screencapture.png" })
			File.Delete(Path.Combine(Application.persistentDataPath, f));
		Scene.Make<Server_Miririo>("Server_Miririo", s => s.OffLineMode = true);
		Scene.Make<Plugin_Miririo>("Plugin_Miririo");
		Rig.Sound();
		Wired<ShareHome>();
		Wired<ResultScript>(r => ((GameObject)Scene.Get(r, "_sharePanle")).AddComponent<CanvasGroup>());
		var shot = Wired<ScreenshotScript>();
		var debug = Wired<DebugCanvas>();
		EngineHost.Frame();
		// The number of textures is counted before any capture, to compare with the count at the
		// end.
		int textures = Resources.FindObjectsOfTypeAll<Texture2D>().Length;

		shot.MakeScreenshot();
		EngineHost.Frames(3);
		AssertSharedPng("screen.png", true);

		shot.ifTimeLineF();
		shot.Share_Start();
		EngineHost.Frames(3);
		AssertSharedPng("Share.png", false);

		debug.ScreenShare();
		EngineHost.Frames(3);
		AssertSharedPng("screencapture.png", true);
		Assert.Equal(textures, Resources.FindObjectsOfTypeAll<Texture2D>().Length); // each capture frees its texture
	}
}
