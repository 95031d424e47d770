// Stand-in for Unity Analytics: records and logs each event.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        /// <summary>The events sent, for the host to read.</summary>
        public static readonly List<string> Events = new List<string>();

        public static AnalyticsResult CustomEvent(string customEventName)
        {
            return CustomEvent(customEventName, new Dictionary<string, object>());
        }

        /// <summary>
        /// This stub always answers Ok and sends nothing, unlike Unity Analytics, which can return
        /// failure results.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Events.Add(customEventName);
            var data = new List<string>();
            if (eventData != null) foreach (var pair in eventData) data.Add(pair.Key + "=" + pair.Value);
            Debug.Log("Analytics: " + customEventName + (data.Count > 0 ? " {" + string.Join(", ", data) + "}" : ""));
            return AnalyticsResult.Ok;
        }
    }
}
