// Stands in for the game's Android side, reached through Unity's AndroidJavaClass/AndroidJavaObject.
// Every Call/CallStatic is recorded in Calls as "method(arg1,arg2,...)" and written to the console.
// The billing side answers purchaseProduct as unpaid: it sends BuyFail, as its UnitySendMessage would.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		/// <summary>Not Unity's API: every call made to the Android side, in order, for tests to read.</summary>
		public static readonly List<string> Calls = new List<string>();

		readonly string _className;
		public AndroidJavaObject(string className) { _className = className; }

		public void Call(string methodName, params object[] args)
		{
			Record(methodName, args);
			if (methodName == "purchaseProduct")
				foreach (GameObject g in EngineHost.AllObjects().ToArray())
					if (g.activeInHierarchy && g.GetComponents<MonoBehaviour>().Any(m => m.HasMethod("BuyFail")))
						g.SendMessage("BuyFail", "", SendMessageOptions.DontRequireReceiver);
		}
		public T Call<T>(string methodName, params object[] args) { Record(methodName, args); return default(T); }
		public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args)
		{
			Record(methodName, args);
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(_className) : default(T);
		}
		public void Dispose() { }

		static void Record(string methodName, object[] args)
		{
			string call = methodName + "(" + string.Join(",", args.Select(a => Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture))) + ")";
			Calls.Add(call);
			Console.WriteLine("[Android] " + call);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
