// Test helper: does the host's part as a scene would (objects created inactive, serialized fields
// set, then activated) and puts the engine stand-in and the game's static state back between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

static class Scene
{
	const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
	static List<(FieldInfo field, object value)> s_statics;

	/// <summary>Destroys every object, clears the stand-ins' records and puts every static field of the game back as it started.</summary>
	public static void Reset()
	{
		EngineHost.Reset();
		AndroidJavaObject.Calls.Clear();
		Umeng.Analytics.Calls.Clear();
		Social.Reports.Clear();
		if (s_statics == null)
			s_statics = typeof(Server_Miririo).Assembly.GetTypes()
				.Where(t => !t.ContainsGenericParameters)
				.SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly))
				.Where(f => !f.IsLiteral && !f.IsInitOnly)
				.Select(f => (f, Copy(f.GetValue(null))))
				.ToList();
		foreach (var (field, value) in s_statics) field.SetValue(null, Copy(value));
	}

	static object Copy(object value)
	{
		if (value is Array a) return a.Clone();
		if (value is ArrayList l) return l.Clone();
		if (value is ICollection && value.GetType().IsGenericType) return Activator.CreateInstance(value.GetType(), value);
		return value;
	}

	/// <summary>Creates an inactive object with the component, lets setup set its fields, then activates it (Awake, OnEnable).</summary>
	public static T Make<T>(string name = null, Action<T> setup = null, Transform parent = null) where T : Component
	{
		var go = new GameObject(name ?? typeof(T).Name);
		go.SetActive(false);
		if (parent != null) go.transform.SetParent(parent, false);
		T c = go.AddComponent<T>();
		setup?.Invoke(c);
		go.SetActive(true);
		return c;
	}

	/// <summary>A plain child object holding the component, for serialized references.</summary>
	public static T Part<T>(string name = null, Transform parent = null) where T : Component
	{
		var go = new GameObject(name ?? typeof(T).Name);
		if (parent != null) go.transform.SetParent(parent, false);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	public static void Set(object target, string field, object value) { FindField(target.GetType(), field).SetValue(target, value); }
	public static object Get(object target, string field) { return FindField(target.GetType(), field).GetValue(target); }
	public static void SetStatic(Type type, string field, object value) { FindField(type, field).SetValue(null, value); }
	public static object GetStatic(Type type, string field) { return FindField(type, field).GetValue(null); }

	public static object Call(object target, string method, params object[] args)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethods(All | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
			if (m != null)
			{
				try { return m.Invoke(target, args); }
				catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			}
		}
		throw new MissingMethodException(target.GetType().Name, method);
	}

	static FieldInfo FindField(Type type, string name)
	{
		for (Type t = type; t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, All | BindingFlags.DeclaredOnly);
			if (f != null) return f;
		}
		throw new MissingFieldException(type.Name, name);
	}
}
