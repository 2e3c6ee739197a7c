// Stands in for the Unity engine: its object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform), the lifecycle messages and coroutines. No rendering or physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	public class Object
	{
		static int s_nextId;
		readonly int _id = ++s_nextId;
		string _name = "";
		internal bool _destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }
		public int GetInstanceID() { return _id; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
		public override int GetHashCode() { return _id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// ---- Instantiate: clones a GameObject (or a component's GameObject) with its hierarchy.
		public static Object Instantiate(Object original) { return Clone(original, null); }
		public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Clone(original, null);
			Transform t = copy is GameObject g ? g.transform : (copy as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return copy;
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{ return (T)Instantiate((Object)original, position, rotation); }

		static Object Clone(Object original, Transform parent)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			// A GameObject or component is rebuilt as a tree, but any other Object is copied here
			// with MemberwiseClone. That copy is shallow and keeps the original's _id, so it has
			// the same GetInstanceID and hash code, while Unity gives every clone a new instance
			// ID.
			if (source == null) return (Object)original.MemberwiseClone();
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(source, map);
			copy.name = source.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			if (parent != null) copy.transform.SetParent(parent, false);
			copy.ActivateTree(copy.activeInHierarchy);
			return original is Component ? (Object)map[original] : copy;
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			copy._activeSelf = source._activeSelf;
			copy.tag = source.tag;
			copy.layer = source.layer;
			map[source] = copy;
			map[source.transform] = copy.transform;
			source.transform.CopyTo(copy.transform);
			foreach (Component c in source._components)
			{
				if (c is Transform) continue;
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc._gameObject = copy;
				copy._components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform._children.ToArray())
			{
				GameObject cg = CloneTree(child.gameObject, map);
				cg.transform._parent = copy.transform;
				copy.transform._children.Add(cg.transform);
			}
			return copy;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			if (from is Behaviour b) ((Behaviour)to)._enabled = b._enabled;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(from);
					if (v != null && map.TryGetValue(v, out object mapped)) v = mapped;
					else if (v is Array)
					{
						var arr = (Array)((Array)v).Clone();
						for (int i = 0; i < arr.Length; i++)
						{
							object e = arr.GetValue(i);
							if (e != null && map.TryGetValue(e, out object me)) arr.SetValue(me, i);
						}
						v = arr;
					}
					f.SetValue(to, v);
				}
		}

		// ---- Destroy: runs OnDisable/OnDestroy; afterwards the object equals null.
		public static void Destroy(Object obj) { DestroyNow(obj); }
		/// <summary>
		/// In this stub, Destroy runs OnDisable/OnDestroy and makes the object equal null at once,
		/// whether it is called with no delay or a delay of zero or less. Unity's Destroy waits
		/// until the end of the current frame.
		/// </summary>
		public static void Destroy(Object obj, float t)
		{
			if (t <= 0) DestroyNow(obj);
			else EngineHost.Schedule(Time.time + t, () => DestroyNow(obj));
		}
		public static void DestroyImmediate(Object obj) { DestroyNow(obj); }
		/// <summary>
		/// Does nothing in this stub, while Unity keeps the target alive when a new scene is
		/// loaded.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject g) g.DestroyTree();
			else if (obj is Component c) c.DestroyComponent();
			else obj._destroyed = true;
		}

		// ---- Finding: components of active objects.
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject g in EngineHost.AllObjects())
			{
				if (!g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) found.Add(g);
				foreach (Component c in g._components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		Transform _transform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			_transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			_transform._gameObject = this;
			_components.Add(_transform);
			EngineHost.Register(this);
			foreach (Type t in components)
				if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy
		{
			get { return _activeSelf && !_destroyed && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			if (activeInHierarchy != was) ActivateTree(!was, true);
		}

		// Runs Awake/OnEnable (or OnDisable and stopping coroutines) down the hierarchy after its active state
		// changed; children inactive themselves are passed over, and the walk stops where a script changed it back.
		internal void ActivateTree(bool active, bool changedHere = false)
		{
			if (!_activeSelf && !changedHere) return;
			foreach (Component c in _components.ToArray())
				if (c is MonoBehaviour m && activeInHierarchy == active)
				{
					if (active) m.Activate();
					else m.Deactivate();
				}
			foreach (Transform child in _transform._children.ToArray())
				if (activeInHierarchy == active) child.gameObject.ActivateTree(active);
		}

		internal void DestroyTree()
		{
			if (_destroyed) return;
			foreach (Transform child in _transform._children.ToArray())
				child.gameObject.DestroyTree();
			bool active = activeInHierarchy;
			foreach (Component c in _components.ToArray())
				if (c is MonoBehaviour m) m.Destroyed(active);
			foreach (Component c in _components) c._destroyed = true;
			_destroyed = true;
			if (_transform._parent != null) _transform._parent._children.Remove(_transform);
			EngineHost.Unregister(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform))
			{
				if (_transform is RectTransform) return _transform;
				var rt = new RectTransform();
				_transform.CopyTo(rt);
				rt._gameObject = this;
				rt._parent = _transform._parent;
				rt._children.AddRange(_transform._children);
				foreach (Transform child in rt._children) child._parent = rt;
				if (rt._parent != null) rt._parent._children[rt._parent._children.IndexOf(_transform)] = rt;
				_components[_components.IndexOf(_transform)] = rt;
				_transform = rt;
				return rt;
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (r != null && GetComponent(r) == null) AddComponent(r);
			var c = (Component)Activator.CreateInstance(type, true);
			c._gameObject = this;
			_components.Add(c);
			if (c is MonoBehaviour m && activeInHierarchy) m.Activate();
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in _components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return _components.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			CollectChildren(list, includeInactive);
			return list.ToArray();
		}
		void CollectChildren<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			list.AddRange(_components.OfType<T>());
			foreach (Transform child in _transform._children)
				child.gameObject.CollectChildren(list, includeInactive);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = _transform; t != null; t = t._parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null && !c.Equals(null)) return c;
			}
			return default(T);
		}

		public bool CompareTag(string t) { return tag == t; }

		// Calls the named method, private or not, on every MonoBehaviour of this object.
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in _components.ToArray())
				if (c is MonoBehaviour m && !m._destroyed)
					received |= m.CallMessage(methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// Matches only the whole name of an active object here, while Unity's GameObject.Find also
		/// reads a name containing '/' as a path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			return EngineHost.AllObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		}
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return EngineHost.AllObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
	}

	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject != null ? _gameObject.transform : null; } }
		public override string name
		{
			get { return _gameObject != null ? _gameObject.name : base.name; }
			set { if (_gameObject != null) _gameObject.name = value; else base.name = value; }
		}
		public string tag
		{
			get { return _gameObject.tag; }
			set { _gameObject.tag = value; }
		}

		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return _gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }
		public bool CompareTag(string t) { return _gameObject.CompareTag(t); }
		public void SendMessage(string methodName) { _gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { _gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { _gameObject.SendMessage(methodName, value, options); }

		internal void DestroyComponent()
		{
			if (_destroyed) return;
			if (this is MonoBehaviour m) m.Destroyed(_gameObject != null && _gameObject.activeInHierarchy);
			_destroyed = true;
			if (_gameObject != null) _gameObject._components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour m) m.EnabledChanged(value);
			}
		}
		public bool isActiveAndEnabled { get { return _enabled && _gameObject != null && _gameObject.activeInHierarchy; } }
	}

	public class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal MonoBehaviour _owner;
		internal IEnumerator _routine;
		internal string _methodName;
		internal bool _done;
		internal object _waitFor;
		internal int _resumeFrame;
		internal float _resumeTime;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken, _started, _onEnableCalled;

		public bool useGUILayout = true;

		public static void print(object message) { Debug.Log(message); }

		// ---- lifecycle, driven by GameObject and EngineHost
		internal void Activate()
		{
			if (_destroyed) return;
			if (!_awoken) { _awoken = true; Call("Awake"); }
			if (enabled && !_onEnableCalled && !_destroyed && _gameObject.activeInHierarchy) { _onEnableCalled = true; Call("OnEnable"); }
		}
		internal void Deactivate()
		{
			EngineHost.StopCoroutines(this);
			if (_onEnableCalled) { _onEnableCalled = false; Call("OnDisable"); }
		}
		internal void EnabledChanged(bool value)
		{
			if (_gameObject == null || !_gameObject.activeInHierarchy || !_awoken) return;
			if (value && !_onEnableCalled) { _onEnableCalled = true; Call("OnEnable"); }
			else if (!value && _onEnableCalled) { _onEnableCalled = false; Call("OnDisable"); }
		}
		internal void Destroyed(bool active)
		{
			if (active && _onEnableCalled) { _onEnableCalled = false; Call("OnDisable"); }
			if (_awoken) Call("OnDestroy");
			EngineHost.StopCoroutines(this);
			EngineHost.CancelInvokes(this, null);
		}
		internal void RunStart()
		{
			_started = true;
			object r = Call("Start");
			if (r is IEnumerator e) StartCoroutine(e);
		}

		static readonly Dictionary<(Type, string), MethodInfo[]> s_methods = new Dictionary<(Type, string), MethodInfo[]>();
		internal static MethodInfo[] FindMethods(Type type, string name)
		{
			lock (s_methods)
			{
				if (!s_methods.TryGetValue((type, name), out MethodInfo[] found))
				{
					var list = new List<MethodInfo>();
					for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
						foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							if (mi.Name == name && !list.Any(x => x.GetBaseDefinition() == mi.GetBaseDefinition()))
								list.Add(mi);
					s_methods[(type, name)] = found = list.ToArray();
				}
				return found;
			}
		}
		internal bool HasMethod(string name) { return FindMethods(GetType(), name).Length > 0; }

		object Call(string name)
		{
			MethodInfo mi = FindMethods(GetType(), name).FirstOrDefault(m => m.GetParameters().Length == 0);
			return mi == null ? null : Invoke(mi, null);
		}

		internal bool CallMessage(string name, object value)
		{
			MethodInfo[] all = FindMethods(GetType(), name);
			MethodInfo mi = all.FirstOrDefault(m => m.GetParameters().Length == 1 && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
				?? all.FirstOrDefault(m => m.GetParameters().Length == 0);
			if (mi == null) return false;
			object r = Invoke(mi, mi.GetParameters().Length == 1 ? new[] { value } : null);
			if (r is IEnumerator e) StartCoroutine(e);
			return true;
		}

		static object Invoke(MethodInfo mi, object[] args, object target)
		{
			try { return mi.Invoke(target, args); }
			catch (TargetInvocationException ex) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); throw; }
		}
		object Invoke(MethodInfo mi, object[] args) { return Invoke(mi, args, this); }

		// ---- coroutines
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			if (_gameObject != null && !_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { _owner = this, _routine = routine };
			co._stack.Push(routine);
			EngineHost.AddCoroutine(co);
			EngineHost.Step(co);
			return co;
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo mi = FindMethods(GetType(), methodName).FirstOrDefault(m => typeof(IEnumerator).IsAssignableFrom(m.ReturnType));
			if (mi == null) return null;
			var e = (IEnumerator)Invoke(mi, mi.GetParameters().Length == 1 ? new[] { value } : null);
			Coroutine co = StartCoroutine(e);
			if (co != null) co._methodName = methodName;
			return co;
		}
		public void StopCoroutine(IEnumerator routine) { EngineHost.StopCoroutines(this, c => c._routine == routine); }
		public void StopCoroutine(Coroutine routine) { EngineHost.StopCoroutines(this, c => c == routine); }
		public void StopCoroutine(string methodName) { EngineHost.StopCoroutines(this, c => c._methodName == methodName); }
		public void StopAllCoroutines() { EngineHost.StopCoroutines(this); }

		// ---- Invoke by name
		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineHost.AddInvoke(this, methodName, time, repeatRate);
		}
		public void CancelInvoke() { EngineHost.CancelInvokes(this, null); }
		public void CancelInvoke(string methodName) { EngineHost.CancelInvokes(this, methodName); }
		public bool IsInvoking(string methodName) { return EngineHost.IsInvoking(this, methodName); }
		internal void InvokeNow(string methodName) { Call(methodName); }
	}

	public class YieldInstruction { }
	public class CustomYieldInstruction : IEnumerator
	{
		public virtual bool keepWaiting { get { return false; } }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;
		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Every operation reports done, with progress 1, at once in this stub, while Unity reports
		/// the real state of the load.
		/// </summary>
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public bool allowSceneActivation = true;
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.All)]
	public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public readonly float min, max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}
}
