// Stand-in for Unity's UnityEngine.Analytics: custom events are only logged.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok = 0 }

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName)
		{
			Debug.Log("Analytics " + customEventName);
			// Always Ok here; Unity can also return error results.
			return AnalyticsResult.Ok;
		}
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Debug.Log("Analytics " + customEventName + " " + string.Join(",", eventData));
			return AnalyticsResult.Ok;
		}
	}
}
