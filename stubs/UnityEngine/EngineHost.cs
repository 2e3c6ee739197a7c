// Stands in for the Unity engine's player loop. EngineHost is NOT part of Unity's API: it is the
// small entry through which a host program or a test runs frames, sets the input state and sends
// messages by object name, as the engine and the Android side would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>Game seconds that one frame advances Time by (before timeScale).</summary>
		public static float FrameStep = 1f / 30f;

		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<(float at, Action action)> s_scheduled = new List<(float, Action)>();
		static readonly List<Invocation> s_invokes = new List<Invocation>();
		static bool s_endOfFrame;

		class Invocation { public MonoBehaviour target; public string method; public float at; public float rate; }

		/// <summary>The scenes asked for through SceneManager.LoadScene or Application.LoadLevelAsync, in order.</summary>
		public static readonly List<string> ScenesRequested = new List<string>();

		internal static void Register(GameObject g) { s_objects.Add(g); }
		internal static void Unregister(GameObject g) { s_objects.Remove(g); }
		internal static IEnumerable<GameObject> AllObjects() { return s_objects.ToArray().Where(g => !g._destroyed); }
		internal static void Schedule(float at, Action action) { s_scheduled.Add((at, action)); }

		/// <summary>Runs one frame: Start for new scripts, Update, invokes, coroutines, LateUpdate, OnGUI, end of frame.</summary>
		public static void Frame()
		{
			// While a request is out, a frame takes its real time, as in Unity, so game-time waits on the network last as long.
			if (WWW.Pending > 0) System.Threading.Thread.Sleep((int)(FrameStep * 1000));
			Time.Advance(FrameStep);
			foreach (MonoBehaviour m in Live())
				if (!m._started) m.RunStart();
			foreach (MonoBehaviour m in Live())
				if (m._started && Live(m)) m.InvokeNow("Update");
			foreach (var s in s_scheduled.Where(s => s.at <= Time.time).ToArray())
			{
				s_scheduled.Remove(s);
				s.action();
			}
			foreach (Invocation inv in s_invokes.Where(i => i.at <= Time.time).ToArray())
			{
				if (inv.rate > 0) inv.at += inv.rate; else s_invokes.Remove(inv);
				if (!inv.target._destroyed) inv.target.InvokeNow(inv.method);
			}
			ResumeCoroutines();
			foreach (MonoBehaviour m in Live())
				if (m._started && Live(m)) m.InvokeNow("LateUpdate");
			foreach (MonoBehaviour m in Live())
				if (m._started && Live(m)) m.InvokeNow("OnGUI");
			s_endOfFrame = true;
			ResumeCoroutines();
			s_endOfFrame = false;
			Input.EndFrame();
		}

		/// <summary>Runs the given number of frames.</summary>
		public static void Frames(int count)
		{
			for (int i = 0; i < count; i++) Frame();
		}

		/// <summary>Runs frames until the condition holds or maxFrames have run; returns the condition.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames = 3000)
		{
			for (int i = 0; i < maxFrames && !condition(); i++) Frame();
			return condition();
		}

		/// <summary>Sends a message to the active object of that name, as the Android side's UnitySendMessage does.</summary>
		public static void UnitySendMessage(string objectName, string methodName, string message)
		{
			GameObject g = GameObject.Find(objectName);
			if (g == null) Debug.LogError("UnitySendMessage: no object named " + objectName);
			else g.SendMessage(methodName, message, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>Holds the mouse button (touch) down from the next frame: it reads as pressed in that frame only.</summary>
		public static void PressMouse(Vector3 position) { Input.Press(position); }
		/// <summary>Releases the mouse button: it reads as released in the next frame only.</summary>
		public static void ReleaseMouse() { Input.Release(); }
		/// <summary>Reads the key as pressed in the next frame only.</summary>
		public static void PressKey(KeyCode key) { Input.PressKey(key); }

		/// <summary>Destroys every object and clears the engine's state (time, input, prefs, scenes), for a new test.</summary>
		public static void Reset()
		{
			foreach (GameObject g in s_objects.ToArray())
				if (g.transform.parent == null)
				{
					try { Object.DestroyNow(g); }
					catch (Exception e) { Debug.Log("EngineHost.Reset: " + e.Message); }
				}
			s_objects.Clear();
			s_coroutines.Clear();
			s_scheduled.Clear();
			s_invokes.Clear();
			ScenesRequested.Clear();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.DeleteAll();
		}

		static bool Live(MonoBehaviour m) { return !m._destroyed && m.enabled && m._gameObject != null && m._gameObject.activeInHierarchy; }
		static List<MonoBehaviour> Live()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject g in s_objects.ToArray())
				if (!g._destroyed && g.activeInHierarchy)
					foreach (Component c in g._components.ToArray())
						if (c is MonoBehaviour m && Live(m)) list.Add(m);
			return list;
		}

		// ---- coroutines
		internal static void AddCoroutine(Coroutine co) { s_coroutines.Add(co); }
		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which = null)
		{
			foreach (Coroutine co in s_coroutines.Where(c => c._owner == owner && (which == null || which(c))).ToArray())
			{
				co._done = true;
				s_coroutines.Remove(co);
			}
		}

		static void ResumeCoroutines()
		{
			foreach (Coroutine co in s_coroutines.ToArray())
				if (!co._done && Ready(co)) Step(co);
		}

		static bool Ready(Coroutine co)
		{
			object w = co._waitFor;
			if (w is WaitForEndOfFrame) return s_endOfFrame;
			if (s_endOfFrame) return false;
			if (w is WaitForSeconds) return Time.time >= co._resumeTime;
			if (w is Coroutine c) return c._done;
			if (w is WWW www) return www.isDone;
			return Time.frameCount >= co._resumeFrame;
		}

		// Runs the coroutine until its next yield (nested IEnumerators run inline, as Unity does).
		internal static void Step(Coroutine co)
		{
			while (co._stack.Count > 0)
			{
				if (co._done || (co._owner != null && co._owner._destroyed)) break;
				IEnumerator e = co._stack.Peek();
				if (!e.MoveNext()) { co._stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator inner && !(y is CustomYieldInstruction)) { co._stack.Push(inner); continue; }
				if (y is CustomYieldInstruction custom && custom.keepWaiting) { co._stack.Push(custom); }
				co._waitFor = y;
				co._resumeFrame = Time.frameCount + 1;
				if (y is WaitForSeconds ws) co._resumeTime = Time.time + ws._seconds;
				return;
			}
			co._done = true;
			s_coroutines.Remove(co);
		}

		// ---- Invoke by name
		internal static void AddInvoke(MonoBehaviour target, string method, float time, float rate)
		{
			s_invokes.Add(new Invocation { target = target, method = method, at = Time.time + time, rate = rate });
		}
		internal static void CancelInvokes(MonoBehaviour target, string method)
		{
			s_invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
		}
		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			return s_invokes.Any(i => i.target == (object)target && i.method == method);
		}
	}
}
