// Stand-in for the analytics service (a service, not rebuilt): each event is kept here, not sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static readonly List<KeyValuePair<string, object>> Events = new List<KeyValuePair<string, object>>();

		public static void CustomEvent(string eventName, object value)
		{
			Events.Add(new KeyValuePair<string, object>(eventName, value));
		}
	}
}
