// Stands in for the Umeng analytics SDK (Umeng.Analytics, Umeng.GA).
// Nothing is sent anywhere: each call is recorded in Analytics.Calls as "Method(arg1,arg2)"
// and written to the console.
using System;
using System.Collections.Generic;

namespace Umeng
{
	public static class Analytics
	{
		// Every call to Analytics and GA, in order, e.g. "Event(id,label)", "Event(id,{label=price})", "StartLevel(level)".
		public static readonly List<string> Calls = new List<string>();

		internal static void Record(string method, params string[] args)
		{
			string call = method + "(" + string.Join(",", args) + ")";
			Calls.Add(call);
			Console.WriteLine("[Umeng] " + call);
		}

		public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
		{
			Record("StartWithAppKeyAndChannelId", appKey, channelId);
		}

		public static void SetLogEnabled(bool value)
		{
			Record("SetLogEnabled", value ? "true" : "false");
		}

		public static void Event(string eventId)
		{
			Record("Event", eventId);
		}

		public static void Event(string eventId, string label)
		{
			Record("Event", eventId, label);
		}

		public static void Event(string eventId, Dictionary<string, string> attributes)
		{
			List<string> pairs = new List<string>();
			foreach (KeyValuePair<string, string> pair in attributes)
				pairs.Add(pair.Key + "=" + pair.Value);
			Record("Event", eventId, "{" + string.Join(",", pairs) + "}");
		}

		public static void onPause()
		{
			Record("onPause");
		}

		public static void onResume()
		{
			Record("onResume");
		}

		public static void onKillProcess()
		{
			Record("onKillProcess");
		}
	}

	public static class GA
	{
		public static void StartLevel(string level)
		{
			Analytics.Record("StartLevel", level);
		}

		public static void FinishLevel(string level)
		{
			Analytics.Record("FinishLevel", level);
		}

		public static void FailLevel(string level)
		{
			Analytics.Record("FailLevel", level);
		}
	}
}
