// Stands in for the Unity engine's services: Time, PlayerPrefs (in memory), Application, Screen,
// SystemInfo, Input (state a host sets through EngineHost), Debug (to the console), SceneManager and
// Resources (scenes and art are not here: loads are recorded, art is a blank placeholder; it finds
// the objects not yet destroyed, textures among them), WWW and WWWForm (real HTTP in the
// background), Texture2D and RenderTexture (sizes and blank PNGs).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get; private set; }
		/// <summary>
		/// Unsmoothed here; Unity averages deltaTime over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get { return realtimeSinceStartup; } }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			deltaTime = step * timeScale;
			time += deltaTime;
			realtimeSinceStartup += step;
		}
		internal static void Reset()
		{
			timeScale = 1f; deltaTime = 0; unscaledDeltaTime = 0; time = 0; realtimeSinceStartup = 0; frameCount = 0;
		}
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return s_values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static void SetInt(string key, int value) { s_values[key] = value; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return s_values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static void SetFloat(string key, float value) { s_values[key] = value; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return s_values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetString(string key, string value) { s_values[key] = value; }
		public static bool HasKey(string key) { return s_values.ContainsKey(key); }
		public static void DeleteKey(string key) { s_values.Remove(key); }
		public static void DeleteAll() { s_values.Clear(); }
		/// <summary>
		/// Writes nothing, so values live only in memory; Unity's Save writes them to disk.
		/// </summary>
		public static void Save() { }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		static readonly string s_root = Path.Combine(Path.GetTempPath(), "unity-standin");
		public static string persistentDataPath { get { return Folder("persistent"); } }
		public static string dataPath { get { return Folder("data"); } }
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate = -1;
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }

		static string Folder(string name)
		{
			string p = Path.Combine(s_root, name);
			Directory.CreateDirectory(p);
			return p;
		}

		public static AsyncOperation LoadLevelAsync(int index) { EngineHost.ScenesRequested.Add(index.ToString()); return new AsyncOperation(); }
		public static AsyncOperation LoadLevelAsync(string name) { EngineHost.ScenesRequested.Add(name); return new AsyncOperation(); }
		public static void LoadLevel(int index) { EngineHost.ScenesRequested.Add(index.ToString()); }
		public static void LoadLevel(string name) { EngineHost.ScenesRequested.Add(name); }
		/// <summary>
		/// Only logs; Unity's Quit closes the player.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); }
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }

		/// <summary>No renderer here: writes a blank PNG of the screen's size. As in Unity, a relative name is taken from
		/// persistentDataPath on a mobile platform and from the working folder on desktop.</summary>
		public static void CaptureScreenshot(string filename)
		{
			if (isMobilePlatform) filename = Path.Combine(persistentDataPath, filename);
			var shot = new Texture2D(Screen.width, Screen.height);
			File.WriteAllBytes(filename, shot.EncodeToPNG());
			Object.Destroy(shot); // Unity keeps no texture of its own capture
		}
	}

	public static class Screen
	{
		public static int width = 1080;
		public static int height = 1920;
		public static float dpi = 320;
		public static bool fullScreen = true;
		public static int sleepTimeout;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Fixed for every run; Unity gives an identifier that differs between devices.
		/// </summary>
		public static string deviceUniqueIdentifier = "standin-device-0001";
		public static string deviceModel = "standin";
	}

	public enum KeyCode { None, F1 = 282, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, A = 97, D = 100, F = 102, S = 115, W = 119, Delete = 127, Menu = 319, Mouse0 = 323 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
		public int tapCount;
	}

	public static class Input
	{
		static bool s_held, s_down, s_up, s_nextDown, s_nextUp;
		static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>(), s_nextKeys = new HashSet<KeyCode>();
		public static Vector3 mousePosition;
		/// <summary>The touches of this frame; a host sets them.</summary>
		public static Touch[] touches = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static bool multiTouchEnabled = true;

		/// <summary>
		/// Only button 0 is tracked, so other buttons read false; Unity reports them too.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_up; }
		public static bool GetMouseButton(int button) { return button == 0 && s_held; }
		public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
		/// <summary>
		/// Reads the same set as GetKeyDown, so it is true in the frame a key is pressed; Unity's
		/// GetKeyUp is true in the frame it is released.
		/// </summary>
		public static bool GetKeyUp(KeyCode key) { return s_keysDown.Contains(key); }
		/// <summary>
		/// True only in the one frame after PressKey; Unity's GetKey stays true while the key is
		/// held.
		/// </summary>
		public static bool GetKey(KeyCode key) { return s_keysDown.Contains(key); }
		public static Touch GetTouch(int index) { return touches[index]; }

		internal static void Press(Vector3 position) { mousePosition = position; s_nextDown = true; }
		internal static void Release() { s_nextUp = true; }
		internal static void PressKey(KeyCode key) { s_nextKeys.Add(key); }

		// Called at the end of a frame: what was set for the next frame becomes current.
		internal static void EndFrame()
		{
			s_down = s_nextDown; s_up = s_nextUp;
			if (s_down) s_held = true;
			if (s_up) s_held = false;
			s_nextDown = s_nextUp = false;
			s_keysDown.Clear();
			s_keysDown.UnionWith(s_nextKeys);
			s_nextKeys.Clear();
		}
		internal static void Reset()
		{
			s_held = s_down = s_up = s_nextDown = s_nextUp = false;
			s_keysDown.Clear(); s_nextKeys.Clear();
			touches = new Touch[0];
			mousePosition = Vector3.zero;
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild = true;
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
	}

	public static class Resources
	{
		/// <summary>The game's art is not here: gives a blank placeholder object named after the path.</summary>
		public static Object Load(string path)
		{
			var g = new GameObject(path);
			g.SetActive(false);
			return g;
		}
		/// <summary>
		/// The placeholder is a GameObject, so a T such as Texture2D gives null here; Unity loads
		/// an asset of that type.
		/// </summary>
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }

		static readonly List<Texture> s_textures = new List<Texture>();
		internal static void Add(Texture texture) { s_textures.Add(texture); }

		/// <summary>Every object not yet destroyed, in a scene or not: game objects, their components and textures.</summary>
		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			s_textures.RemoveAll(t => t._destroyed);
			var all = new List<Object>(s_textures);
			foreach (GameObject g in EngineHost.AllObjects()) { all.Add(g); all.AddRange(g._components); }
			return all.OfType<T>().Where(o => o != null).ToArray();
		}
	}

	public class Texture : Object
	{
		public Texture() { Resources.Add(this); }
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public enum TextureFormat { Alpha8 = 1, ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>
		/// Format and mipChain are ignored, unlike in Unity.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

		/// <summary>Takes the PNG's size from its header; false for data that is not a PNG.</summary>
		public bool LoadImage(byte[] data)
		{
			// Only PNG is recognized: JPG data, which Unity's LoadImage decodes, gives false here.
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}
		/// <summary>
		/// No pixels are copied; Unity's ReadPixels reads from the active render target.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }

		/// <summary>A valid PNG of this size with blank (black) pixels.</summary>
		public byte[] EncodeToPNG()
		{
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var header = new MemoryStream();
			WriteInt(header, width); WriteInt(header, height);
			header.Write(new byte[] { 8, 2, 0, 0, 0 }, 0, 5);
			Chunk(png, "IHDR", header.ToArray());
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
			{
				byte[] row = new byte[1 + width * 3];
				for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
			}
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteInt(Stream s, int v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
		static void Chunk(Stream s, string type, byte[] data)
		{
			WriteInt(s, data.Length);
			byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
			s.Write(t, 0, 4);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte[] part in new[] { t, data })
				foreach (byte b in part)
				{
					crc ^= b;
					for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
				}
			WriteInt(s, (int)~crc);
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public void Release() { }
	}

	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { _fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	/// <summary>Real HTTP: GET, or POST of a form's fields, run in the background.</summary>
	public class WWW : IDisposable
	{
		static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		static int s_pending;
		internal static int Pending { get { return s_pending; } }

		readonly string _url;
		volatile bool _done;
		string _error;
		byte[] _bytes = new byte[0];

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			_url = url;
			Interlocked.Increment(ref s_pending);
			Task.Run(async () =>
			{
				try
				{
					HttpResponseMessage r = form == null
						? await s_client.GetAsync(url)
						: await s_client.PostAsync(url, new FormUrlEncodedContent(form._fields));
					_bytes = await r.Content.ReadAsByteArrayAsync();
					if (!r.IsSuccessStatusCode) _error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
				catch (Exception e) { _error = e.InnerException != null ? e.InnerException.Message : e.Message; }
				finally { Interlocked.Decrement(ref s_pending); _done = true; }
			});
		}

		public string url { get { return _url; } }
		public bool isDone { get { return _done; } }
		public string error { get { return _done ? _error : null; } }
		public byte[] bytes { get { return _done ? _bytes : new byte[0]; } }
		public string text { get { return _done ? System.Text.Encoding.UTF8.GetString(_bytes) : ""; } }
		/// <summary>
		/// Only 0 or 1; Unity reports the fraction downloaded.
		/// </summary>
		public float progress { get { return _done ? 1f : 0f; } }
		public Texture2D texture
		{
			get
			{
				var t = new Texture2D(8, 8);
				t.LoadImage(bytes);
				return t;
			}
		}
		public void Dispose() { }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(int sceneBuildIndex) { EngineHost.ScenesRequested.Add(sceneBuildIndex.ToString()); }
		public static void LoadScene(string sceneName) { EngineHost.ScenesRequested.Add(sceneName); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { LoadScene(sceneName); return new AsyncOperation(); }
	}
}
