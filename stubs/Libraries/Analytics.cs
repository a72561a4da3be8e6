// Stands in for the analytics SDK: logged event names are kept and printed.
using System.Collections.Generic;

namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
		public static readonly List<string> Events = new List<string>();

		public static void LogEvent(string name)
		{
			Events.Add(name);
			UnityEngine.Debug.Log("Analytics event: " + name);
		}
	}
}
