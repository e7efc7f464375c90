// Stand-in for UnityEngine.Analytics.Analytics: an event is printed, not sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			string data = eventData == null ? "" : string.Join(", ", eventData.Select(pair => pair.Key + "=" + pair.Value));
			Console.WriteLine("[Analytics] " + customEventName + " {" + data + "}");
			// Always Ok here; Unity can return other results, such as TooManyItems.
			return AnalyticsResult.Ok;
		}
	}
}
